/*
 * Builds and drives a grid of exhaust-effect buttons in a costume screen. There is one button per
 * loaded effect entry, plus a default button at index 0, so a button's index doubles as its
 * ExhaustAccessoryID value. Start spawns the buttons from a pool, dims effects absent from the
 * save dictionary, and restores the effect stored in GlobalData for the displayed character. A
 * click previews the effect and opens an info panel, whose unlock callback marks the effect owned.
 * Two cursors are kept apart: one follows the previewed button, the other moves only onto the
 * default or an owned effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : MonoBehaviour {

	/// <summary>
	/// The prefab used to create the effect item buttons.
	/// </summary>
	public tk2dUIItem EffectPrefab;
    private tk2dUIItem[] EffectArr;

	/// <summary>
	/// Only sizes the array allocated in Awake; Start replaces that array with one sized from the
	/// effect data.
	/// </summary>
	public int EffectNum = 11;		//体验类数量

	private int _currentEffectNum = 0;
	/// <summary>
	/// 当前选择特效
	/// </summary> 
	private int currentEffectNum
	{
		get{
			return _currentEffectNum;
		}
		set{
			if(value >= 0  && value < EffectArr.Length)
			{
				SwitchEffects(value);       //当前选择item

				_currentEffectNum = value;

                // && binds tighter than ||, so this reads: default button, or an ID whose save
                // value is 1.
                if (_currentEffectNum == 0 || _currentEffectNum > 0 && costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)_currentEffectNum) && costumeEffectSaveData[(ExhaustAccessoryID)_currentEffectNum] == 1)
                {
                    ownEffectNum = _currentEffectNum; //记录保留的item

                    GlobalData.EffectIDs[CharacterShow.instance.CurShowEleNum] = ownEffectNum;
                    if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
                    {
                        GlobalData.EffectID = ownEffectNum;
                    }

                }
			}
		}
	}
	private int _ownEffectNum = 0;
	/// <summary>
	/// 记录当前特效
	/// </summary>
	private int ownEffectNum{
		get{
			return _ownEffectNum;
		}
		set{
			_ownEffectNum = value;
			
			ShowOwnEffect(_ownEffectNum);
		}

	}

    public Transform EffectBtnCursor;  //选中特效图形标记
    public Transform EffectBtnBGCursor;

    /// <summary>
    /// Save state per effect, where 1 means owned. It is the same dictionary object held by
    /// LoadingSaveData, so writes here change the loaded save data.
    /// </summary>
    private Dictionary<ExhaustAccessoryID, int> costumeEffectSaveData;
    private Dictionary<ExhaustAccessoryID, CostumeExhaustData> costumeEffectData;

    /// <summary>
    /// Half-alpha tint for locked effect images.
    /// </summary>
    Vector4 lockColor = new Vector4(1.0f, 1.0f, 1.0f, 0.5f);

    public ParticleSystem UnlockParticlePre;
    private ParticleSystem UnlockParticleObj;

    public static EffectsManager instance;


	// Use this for initialization
    void Awake()
    {
        EffectsManager.instance = this;
        ObjectPoolExtensions.CreatePool<tk2dUIItem>(EffectPrefab);
        ObjectPoolExtensions.CreatePool<ParticleSystem>(UnlockParticlePre);
        EffectArr = new tk2dUIItem[EffectNum];
    }

    public void ShowInfo()
    {
        EffectButtonClick(EffectArr[currentEffectNum]);
    }

    void Start()
    {

        costumeEffectSaveData = LoadingSaveData.GetInstance().costumeExhaustSaveData;

        costumeEffectData = Singleton<LoadingResources>.Instance.costumeExhaustData;
        // Index 0 is the default effect with no data entry, hence Count + 1.
        EffectArr = new tk2dUIItem[costumeEffectData.Count + 1];

        EffectArr[0] = transform.FindChild("Effect_0").GetComponent<tk2dUIItem>();

        for (int GridNum = 1; GridNum < EffectArr.Length; GridNum++)
        {
            EffectArr[GridNum] = ObjectPoolExtensions.Spawn<tk2dUIItem>(EffectPrefab);
            EffectArr[GridNum].transform.SetParent(transform);
            EffectArr[GridNum].name = "Effect_" + GridNum;
            // Grid layout: column = GridNum % lineCellNum, row = GridNum / lineCellNum (integer
            // division). With a line width of 4, button 6 lands in column 2, row 1.
            EffectArr[GridNum].transform.localPosition = ClothesSceneManager.ClothesPreInitPos 
                + GridNum % ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.x * Vector3.right 
                + GridNum / ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.y * Vector3.up;

            EffectArr[GridNum].transform.FindChild("Img").GetComponent<tk2dSprite>().SetSprite("Effect_" + GridNum); 
            // Data is looked up by casting the button index, so effect keys must run 1..Count
            // without gaps or this throws KeyNotFoundException.
            EffectArr[GridNum].transform.FindChild("Name").GetComponent<TextMesh>().text = costumeEffectData[(ExhaustAccessoryID)GridNum].name;
            // Lock appearance here depends only on whether the key is present.
            if (!costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)GridNum))
            {
                EffectArr[GridNum].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = true;
                EffectArr[GridNum].transform.FindChild("Img").GetComponent<tk2dSprite>().color = lockColor;
            }
        }

        for (int i = 0; i < EffectArr.Length; i++)
        {
            EffectArr[i].OnDownUIItem += EffectButtonClick;
        }

        CharacterShow.CurShowNumEvent += ChangeCharacter;
        int EffectID = GlobalData.EffectIDs[CharacterShow.instance.CurShowEleNum];

        // fit=false restores cursors and GlobalData without sending the effect to CharacterShow.
        ChanageEffect(EffectID, true, false);
	}

    void OnDestroy()
    {
        for (int i = 0; i < EffectArr.Length; i++)
        {
            EffectArr[i].OnDownUIItem -= EffectButtonClick;
        }

        CharacterShow.CurShowNumEvent -= ChangeCharacter;
    }

    /// <summary>
    /// Handler for CharacterShow.CurShowNumEvent; reapplies the newly displayed character's stored
    /// effect to the cursors and GlobalData.
    /// </summary>
    void ChangeCharacter(int CurrentShowNum)
    {
        currentEffectNum = GlobalData.EffectIDs[CharacterShow.instance.CurShowEleNum];
    }


	/// <summary>
	/// Handles the click event for an effect item button.
	/// </summary>
	/// <param name="button">Button.</param>
	private void EffectButtonClick( tk2dUIItem button)
	{
        UISoundMgr.instance.PlayerBtnSound();

		// Linear search for the clicked button's index; break stops after the match.
		for(int i=0;i<EffectArr.Length;i++)
		{
			if(button == EffectArr[i])
			{
                ChanageEffect(i, true);

                // The default button has no data of its own, so its panel borrows the TW1 entry's
                // type and price, uses the first effect sprite and leaves the description fields
                // empty.
                if (i == 0)
                {
                    ClothesSceneManager.instance.ShowClothesInfo(
                        costumeEffectData[ExhaustAccessoryID.TW1].GetType,
                        costumeEffectData[ExhaustAccessoryID.TW1].currencyType,
                        costumeEffectData[ExhaustAccessoryID.TW1].currencyNumber,
                        "Effect_" + 1, "默认特效",
                        string.Empty,
                        string.Empty,
                        UnLockEffect,
                        i);
                }
                else if (costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)i) && costumeEffectSaveData[(ExhaustAccessoryID)i] == 1)
                {
                    ClothesSceneManager.instance.ShowClothesInfo(
                        costumeEffectData[(ExhaustAccessoryID)i].GetType,
                        costumeEffectData[(ExhaustAccessoryID)i].currencyType,
                        costumeEffectData[(ExhaustAccessoryID)i].currencyNumber,
                        "Effect_" + i,
                        costumeEffectData[(ExhaustAccessoryID)i].name,
                        costumeEffectData[(ExhaustAccessoryID)i].introduce,
                        costumeEffectData[(ExhaustAccessoryID)i].attributeTypeStr,
                        UnLockEffect,
                        i);
                }
                else
                {
                    // Unowned effect: same panel as the owned branch, plus a trailing true
                    // argument.
                    ClothesSceneManager.instance.ShowClothesInfo(
                        costumeEffectData[(ExhaustAccessoryID)i].GetType,
                        costumeEffectData[(ExhaustAccessoryID)i].currencyType,
                        costumeEffectData[(ExhaustAccessoryID)i].currencyNumber,
                        "Effect_" + i,
                        costumeEffectData[(ExhaustAccessoryID)i].name,
                        costumeEffectData[(ExhaustAccessoryID)i].introduce,
                        costumeEffectData[(ExhaustAccessoryID)i].attributeTypeStr,
                        UnLockEffect,
                        i, true);
                }
				
                break;
			}
		}
	}

    /// <summary>
    /// Info-panel callback taking a button index, which equals the effect ID. It marks the effect
    /// owned (adding or overwriting with 1) and reports it through CostumeDeal with category 3, the
    /// number ChanageEffect passes to SaveChange. It then logs a purchase of 1 at the effect's
    /// price and reselects the effect, which now also moves the kept cursor. Finally it clears the
    /// lock look and plays particles.
    /// </summary>
    public void UnLockEffect(int index)
    {
        if (costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)index))
        {
            costumeEffectSaveData[(ExhaustAccessoryID)index] = 1;
        }
        else
        {
            costumeEffectSaveData.Add((ExhaustAccessoryID)index, 1);
        }
        LoadingSaveData.GetInstance().CostumeDeal(3, index);
        MonoSingleton<TJSDK>.Instance.Collector.OnPurchase(((ExhaustAccessoryID)index).ToString(), 1, costumeEffectData[(ExhaustAccessoryID)index].currencyNumber);
        ChanageEffect(index, true, false);

        EffectArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;
        EffectArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;

        UnLockEffects(index);
    }

    void UnLockEffects(int index)
    {
        // Only the latest particle object is held in the field; each is offset 0.1 along -z on the
        // button and destroyed after 2 seconds.
        UnlockParticleObj = ObjectPoolExtensions.Spawn(UnlockParticlePre);
        UnlockParticleObj.transform.SetParent(EffectArr[index].transform);
        UnlockParticleObj.transform.localPosition = Vector3.back * 0.1f;
        Destroy(UnlockParticleObj.gameObject, 2);
    }

    /// <summary>
    /// 更换特效
    /// </summary>
    /// <param name="id"></param>
    /// <param name="save"></param>
    /// <param name="fit">是否更新角色显示</param>
    void ChanageEffect(int id, bool save, bool fit = true)
    {
        if (fit)
        {
            CharacterShow.instance.ChangeEffects(id);

            if (costumeEffectSaveData.ContainsKey((ExhaustAccessoryID)id) && costumeEffectSaveData[(ExhaustAccessoryID)id] == 1)
            {
                CharacterShow.instance.SaveChange(3, id);
            }

            SwitchEffects(id);
        }
        if (save)
        {
            currentEffectNum = id;
        }
    }

    private void SwitchEffects(int NextEffectNum)  //当前选择特效
    {
        // Parents the preview cursor to the button at z -0.01, then shows that button's sprite
        // name in the clothes preview.
        EffectBtnBGCursor.SetParent(EffectArr[NextEffectNum].transform);
        EffectBtnBGCursor.localPosition = new Vector3(0, 0, -0.01f);

        ClothesSceneManager.instance.ShowClothSprite(EffectArr[NextEffectNum].transform.FindChild("Img").GetComponent<tk2dSprite>().CurrentSprite.name);
    }

    private void ShowOwnEffect(int index)  //确认特效
    {
        EffectBtnCursor.SetParent(EffectArr[index].transform);
        // Corner position; its z of -0.02 is lower than the preview cursor's -0.01.
        EffectBtnCursor.localPosition = new Vector3(0.284f, -0.285f, -0.02f);
    }
}
