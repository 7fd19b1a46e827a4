/*
 * Builds and drives the grid of face buttons in the costume screen. Button indices and
 * FaceAccessoryID values differ here. Buttons 1..N take the face data keys in dictionary order,
 * recorded in faceIDs. Button 0 stands for the displayed character's base face, whose ID is
 * derived from the character's enum name. Selection runs through ChanageFace with a face ID, which
 * updates the character, the bonuses held in TemporaryData and currentFaceNum; that setter moves
 * the cursors and writes GlobalData. A click opens an info panel whose unlock callback marks the
 * face owned in the shared save dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class FacesManager : MonoBehaviour
{
	/// <summary>
	/// The prefab used to create the face item buttons.
	/// </summary>
	public tk2dUIItem FacePrefab;
    private tk2dUIItem[] FaceArr;

	private int _currentFaceNum = 0;
	/// <summary>
	/// 当前选择脸部
	/// </summary> 
	private int currentFaceNum
	{
		get{
			return _currentFaceNum;
		}
		set{
			if(value >= 0 && value < FaceArr.Length)
			{
				SwitchFaces(value);       //当前选择item
								
				_currentFaceNum = value;
                // faceIDs[n - 1] is the face on button n; the check on 0 comes first, so button 0
                // never reads faceIDs[-1].
                if (_currentFaceNum == 0 || costumeFaceSaveData.ContainsKey(faceIDs[_currentFaceNum - 1]) && costumeFaceSaveData[faceIDs[_currentFaceNum - 1]] == 1)
                {
					ownFaceNum = _currentFaceNum; //记录保留的item

                    if (_currentFaceNum > 0)
                    {
                        GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum] = (int)faceIDs[_currentFaceNum - 1];
                        if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
                        {
                            GlobalData.FaceID = (int)faceIDs[_currentFaceNum - 1];
                        }
                    }
                    else
                    {
                        GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum] = GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1);
                        if (CharacterShow.instance.CurShowEleNum == CharacterShow.instance.SelectCharacterNum)
                        {
                            GlobalData.FaceID = GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1);
                        }
                    }
				}
			}
		}
	}
	private int _ownFaceNum = 0;
	/// <summary>
	/// 记录当前脸部
	/// </summary>
	private int ownFaceNum{
		get{
			return _ownFaceNum;
		}
		set{
			_ownFaceNum = value;

			ShowOwnFace(_ownFaceNum);
		}

	}

	public Transform FaceBtnCursor;  //选中脸部图形标记
    public Transform FaceBtnBGCursor;
	/// <summary>
	/// Sprite number for the info-panel image, indexed by button. Button sprites use the index
	/// directly, so the two differ wherever an entry differs from its position, as entry 5 does.
	/// </summary>
	private int[] FaceNameNum = { 0,1,2,3,4,2,6,7,8,9,10,11,12};   //脸部图片序号

    private Dictionary<FaceAccessoryID, int> costumeFaceSaveData;
    private Dictionary<FaceAccessoryID, CostumeFaceData> costumeFaceData;

    Vector4 lockColor = new Vector4(1.0f, 1.0f, 1.0f, 0.5f);

    public ParticleSystem UnlockParticlePre;
    private ParticleSystem UnlockParticleObj;

    /// <summary>
    /// faceIDs[k] is the face on button k + 1; Start refills it, replacing any value set in the
    /// inspector.
    /// </summary>
    public FaceAccessoryID[] faceIDs;
    public static FacesManager instance;

	// Use this for initialization
    void Awake()
    {
        FacesManager.instance = this;
        ObjectPoolExtensions.CreatePool<tk2dUIItem>(FacePrefab);
        ObjectPoolExtensions.CreatePool<ParticleSystem>(UnlockParticlePre);
    }

    public void ShowInfo()
    {
        FaceButtonClick(FaceArr[currentFaceNum]);
    }

    void Start()
    {
        costumeFaceSaveData = LoadingSaveData.GetInstance().costumeFaceSaveData;

        costumeFaceData = Singleton<LoadingResources>.Instance.costumeFaceData;
        FaceArr = new tk2dUIItem[costumeFaceData.Count + 1];

        FaceArr[0] = transform.FindChild("Face_0").GetComponent<tk2dUIItem>();
        faceIDs = new FaceAccessoryID[costumeFaceData.Count];
        int index = 1;
        // Enumeration order of the dictionary keys decides which face sits on each button.
        foreach (FaceAccessoryID id in costumeFaceData.Keys)
        {
            FaceArr[index] = ObjectPoolExtensions.Spawn(FacePrefab);
            FaceArr[index].transform.SetParent(transform);
            FaceArr[index].name = "Face_" + index;

            FaceArr[index].transform.localPosition = ClothesSceneManager.ClothesPreInitPos 
                + index % ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.x * Vector3.right 
                + index / ClothesSceneManager.lineCellNum * ClothesSceneManager.ClothesPreOffset.y * Vector3.up;

            // Button sprites are named by button index, not by face ID.
            FaceArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().SetSprite("HeadWear_" + index);
            FaceArr[index].transform.FindChild("Name").GetComponent<TextMesh>().text = costumeFaceData[id].name;
            faceIDs[index - 1] = id;
            
            if (!costumeFaceSaveData.ContainsKey(id))
            {
                FaceArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = true;
                FaceArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = lockColor;
            }

            index++;
        }

        for (int i = 0; i < FaceArr.Length; i++)
        {
            FaceArr[i].OnDownUIItem += FaceButtonClick;
        }

        CharacterShow.CurShowNumEvent += ChangeCharacter;

        int FaceID = GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum];
        // A stored 0 means no face has been chosen yet, so the character's base face is used
        // instead.
        if (FaceID == 0)
        {
            FaceID = GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1);
        }

        ChanageFace(FaceID, true, false);
	}

    /// <summary>
    /// Builds a role's base face ID by name: the BaseCharacterID member's name plus "Base" must
    /// name a FaceAccessoryID member, or Enum.Parse throws ArgumentException. Callers pass
    /// CurShowEleNum + 1, so displayed character 0 is role 1.
    /// </summary>
    private int GetRoleFacesID(int roleID)
    {
        BaseCharacterID eraChrID = (BaseCharacterID)roleID;
        return (int)Enum.Parse(typeof(FaceAccessoryID), eraChrID.ToString() + "Base");
    }

    void OnDestroy()
    {
        for (int i = 0; i < FaceArr.Length; i++)
        {
            FaceArr[i].OnDownUIItem -= FaceButtonClick;
        }

        CharacterShow.CurShowNumEvent -= ChangeCharacter;
    }

    /// <summary>
    /// Reapplies the newly displayed character's stored face with fit=false; a stored 0 reaches
    /// ChanageFace and selects button 0.
    /// </summary>
    void ChangeCharacter(int CurrentShowNum)
    {
        int FaceID = GlobalData.FaceIDs[CharacterShow.instance.CurShowEleNum];
        ChanageFace(FaceID, true, false);
    }


	/// <summary>
	/// Handles the click event for a face item button.
	/// </summary>
	/// <param name="button">Button.</param>
	private void FaceButtonClick( tk2dUIItem button)
	{
        UISoundMgr.instance.PlayerBtnSound();

		for(int i=0;i<FaceArr.Length;i++)
		{
			if(button == FaceArr[i])
			{
                if (i == 0)
                {
                    // Only displayed characters 0 and 1 turn button 0 into their base face; any
                    // other character selects ID 0.
                    if (CharacterShow.instance.CurShowEleNum < 2)
                    {
                        ChanageFace(GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1), true);
                    }
                    else
                    {
                        ChanageFace(0, true);
                    }

                    // Button 0's panel borrows the first listed face's type and price, with sprite
                    // FaceNameNum[1].
                    ClothesSceneManager.instance.ShowClothesInfo(
                        costumeFaceData[faceIDs[0]].GetType,
                        costumeFaceData[faceIDs[0]].currencyType,
                        costumeFaceData[faceIDs[0]].currencyNumber,
                        "HeadWear_" + FaceNameNum[1],
                        "默认脸部",
                        string.Empty,
                        string.Empty,
                        UnLockFace,
                        i);
                }
                else
                {
                    ChanageFace((int)faceIDs[i - 1], true);

                    if (costumeFaceSaveData.ContainsKey(faceIDs[i - 1]) && costumeFaceSaveData[faceIDs[i - 1]] == 1)
                    {
                        ClothesSceneManager.instance.ShowClothesInfo(
                            costumeFaceData[faceIDs[i - 1]].GetType,
                            costumeFaceData[faceIDs[i - 1]].currencyType,
                            costumeFaceData[faceIDs[i - 1]].currencyNumber,
                            "HeadWear_" + FaceNameNum[i],
                            costumeFaceData[faceIDs[i - 1]].name,
                            costumeFaceData[faceIDs[i - 1]].introduce,
                            costumeFaceData[faceIDs[i - 1]].attributeTypeStr,
                            UnLockFace,
                            i);
                    }
                    else
                    {
                        // Unowned face: same panel as the owned branch, plus a trailing true
                        // argument.
                        ClothesSceneManager.instance.ShowClothesInfo(
                            costumeFaceData[faceIDs[i - 1]].GetType,
                            costumeFaceData[faceIDs[i - 1]].currencyType,
                            costumeFaceData[faceIDs[i - 1]].currencyNumber,
                            "HeadWear_" + FaceNameNum[i],
                            costumeFaceData[faceIDs[i - 1]].name,
                            costumeFaceData[faceIDs[i - 1]].introduce,
                            costumeFaceData[faceIDs[i - 1]].attributeTypeStr,
                            UnLockFace,
                            i, true);
                    }
                }
                break;
			}
		}
	}

    /// <summary>
    /// index is a button index and must be at least 1, since the face is faceIDs[index - 1]. The
    /// method marks the face owned, reports it with category 1 (matching SaveChange(1, ...)) and
    /// logs the purchase. It then reselects the face without refitting the character, clears the
    /// lock look and plays particles.
    /// </summary>
    public void UnLockFace(int index)
    {
        if (costumeFaceSaveData.ContainsKey(faceIDs[index - 1]))
        {
            costumeFaceSaveData[faceIDs[index - 1]] = 1;
        }
        else
        {
            costumeFaceSaveData.Add(faceIDs[index - 1], 1);
        }
        LoadingSaveData.GetInstance().CostumeDeal(1, (int)faceIDs[index - 1]);
        MonoSingleton<TJSDK>.Instance.Collector.OnPurchase(faceIDs[index - 1].ToString(), 1, costumeFaceData[faceIDs[index - 1]].currencyNumber);
        ChanageFace((int)faceIDs[index - 1], true, false);

        FaceArr[index].transform.FindChild("Lock").GetComponent<tk2dSprite>().renderer.enabled = false;
        FaceArr[index].transform.FindChild("Img").GetComponent<tk2dSprite>().color = Vector4.one;

        UnLockEffect(index);
    }

    void UnLockEffect(int index)
    {
        // Particle spawned on the button, offset 0.1 along -z, destroyed after 2 seconds; the
        // field keeps only the latest one.
        UnlockParticleObj = ObjectPoolExtensions.Spawn(UnlockParticlePre);
        UnlockParticleObj.transform.SetParent(FaceArr[index].transform);
        UnlockParticleObj.transform.localPosition = Vector3.back * 0.1f;
        Destroy(UnlockParticleObj.gameObject, 2);
    }

    /// <summary>
    /// Maps a face ID to its button index (array position + 1), or -1 if absent. The loop does not
    /// stop early, so a duplicated ID resolves to its last position. With faceIDs {A, B, C}, the
    /// value of B returns 2.
    /// </summary>
    int GetIdsIndex(int value)
    {
        int returnIndex = -1;
        for (int i = 0; i < faceIDs.Length; i++)
        {
            if ((int)faceIDs[i] == value)
            {
                returnIndex = i + 1;
            }
        }
        return returnIndex;
    }

    /// <summary>
    /// 更换脸部
    /// </summary>
    /// <param name="id"></param>
    /// <param name="save"></param>
    /// <param name="fit">是否更新角色显示</param>
    void ChanageFace(int id, bool save, bool fit = true)
    {
        if (fit)
        {
            CharacterShow.instance.ChangeFaces(id);

            if (id == GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1) || costumeFaceSaveData.ContainsKey((FaceAccessoryID)id) && costumeFaceSaveData[(FaceAccessoryID)id] == 1)
            {
                CharacterShow.instance.SaveChange(1, id);
            }

            if (id == GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1) || id == 0)
            {
                SwitchFaces(0);
            }
            else
            {
                SwitchFaces(id);
            }
        }
        if (save)
        {
			 TemporaryData.GetInstance ().DecBouns(typeof(FacesManager));
            if (id == GetRoleFacesID(CharacterShow.instance.CurShowEleNum + 1) || id == 0)
            {
                currentFaceNum = 0;
            }
			else
            {
				// attributeType[i] and attribute[i] are read together, so attribute must be at
				// least as long as attributeType.
				for(int i=0,length=costumeFaceData[(FaceAccessoryID)id].attributeType.Count; i<length; i++)
				{
					TemporaryData.GetInstance().AddBouns(costumeFaceData[(FaceAccessoryID)id].attributeType[i], typeof(FacesManager), costumeFaceData[(FaceAccessoryID)id].attribute[i]);
				}

                // A face ID with no button gives -1, which the setter's range check ignores.
                currentFaceNum = GetIdsIndex(id);
				
			}
        }
    }

    private void SwitchFaces(int NextFaceNum)  //当前选择脸部
    {
        // Accepts a face ID or a button index: a value that is a face data key is converted to its
        // button index, and anything else is used as an index directly.
        if (costumeFaceData.ContainsKey((FaceAccessoryID)NextFaceNum))
        {
            NextFaceNum = GetIdsIndex(NextFaceNum);
        }
        FaceBtnBGCursor.SetParent(FaceArr[NextFaceNum].transform);
        FaceBtnBGCursor.localPosition = new Vector3(0, 0, -0.01f);

        ClothesSceneManager.instance.ShowClothSprite(FaceArr[NextFaceNum].transform.FindChild("Img").GetComponent<tk2dSprite>().CurrentSprite.name);
    }

    private void ShowOwnFace(int index)  //确认脸部
    {
        FaceBtnCursor.SetParent(FaceArr[index].transform);
        // Kept cursor sits at the button's corner with z -0.02, below the preview cursor's -0.01.
        FaceBtnCursor.localPosition = new Vector3(0.284f, -0.285f, -0.02f);
    }
}
