/*
 * Spawns and drives the two character previews of the character screen and keeps two indices:
 * CurShowEleNum, the character currently shown, and SelectCharacterNum, the one the player has
 * picked. Setting CurShowEleNum swaps the preview effects, reloads that role's save and resource
 * data and raises CurShowNumEvent. Setting SelectCharacterNum copies the role's level and costume
 * IDs into GlobalData and raises SelectCharacterNumEvent, which ScrollViewSlide_zh listens to.
 * Indices are zero-based while BaseCharacterID and GlobalData.CharacterTypeNum are one-based, so
 * index 0 maps to ID 1. Costume changes are applied to the preview and sent to the server through
 * KBEMgr, and the unlock panel opens and closes with scale tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class CharacterShow : MonoBehaviour
{
    public delegate void CharacterShowEvent(int index);
    public static event CharacterShowEvent CurShowNumEvent;
    public static event CharacterShowEvent SelectCharacterNumEvent;

    public int selectCharacterNum;
    /// <summary>
    /// Setting this index pushes the picked character into GlobalData: CharacterTypeNum becomes
    /// index + 1, the level comes from the save data, and the cloth, hat, face and effect IDs come
    /// from the per-character arrays, which must hold an entry for the index.
    /// </summary>
    public int SelectCharacterNum
    {
        
        get
        {
            return selectCharacterNum;
        }

        set
        {
            selectCharacterNum = value;
            GlobalData.CharacterTypeNum = selectCharacterNum + 1;
			GlobalData.CharacterLevel = LoadingSaveData.GetInstance().roleDynamicData[(BaseCharacterID)(selectCharacterNum + 1)].level;
			GlobalData.ClothID = GlobalData.ClothIDs[selectCharacterNum];
			GlobalData.HatID = GlobalData.HatIDs[selectCharacterNum];
			GlobalData.FaceID = GlobalData.FaceIDs[selectCharacterNum];
			GlobalData.EffectID = GlobalData.EffectIDs[selectCharacterNum];
            TriggerSelectCharacterNumEvent(selectCharacterNum);
        }
    }

    private int curShowEleNum;
    public int CurShowEleNum
    {
        get
        {
            return curShowEleNum;
        }
        set
        {
            // Effects are switched only when the index changes, but FreshInfo and the event run on
            // every set, even for the same value. CharacterObj must already exist, which is why
            // InitInfo calls CreateCharacter first.
            if (curShowEleNum != value)
            {
                if (CharacterObj[curShowEleNum] != null)
                {
                    CharacterObj[curShowEleNum].ShowEffect(false);
                }
                if (CharacterObj[value] != null)
                {
                    CharacterObj[value].ShowEffect(true);
                }
            }

            curShowEleNum = value;
            FreshInfo();
            TriggerCurrentShowNum(curShowEleNum);
        }
    }

    /// <summary>
    /// The static raisers check for null, so firing with no subscribers does nothing.
    /// </summary>
    public static void TriggerCurrentShowNum(int index)
    {
        if (CurShowNumEvent != null)
        {
            CurShowNumEvent(index);
        }
    }

    public static void TriggerSelectCharacterNumEvent(int index)
    {
        if (SelectCharacterNumEvent != null)
        {
            SelectCharacterNumEvent(index);
        }
    }

    public static CharacterShow instance;
	public CharacterAnimationControl CharacterPrefab;
    /// <summary>
    /// Two previews, created in CreateCharacter and indexed by the zero-based character index.
    /// </summary>
    private CharacterAnimationControl[] CharacterObj;
	public Transform CharacterTrans;
    private Vector3 CharacterPreLocalScale = new Vector3(0.8f, 0.8f, 0.01f);

    public RoleAttribute RoleAttributes;
    public List<RoleDataManager> RoleDatas;
    public Dictionary<BaseCharacterID, List<string>> roleIntroduceData;
    private Vector4 RoleNameTextColor;
    private Vector4 RoleIntroductionTextColor;
    private Vector4 RoleIntroductionBGColor;
    private float RoleIntroductionColorA;

	public ParticleSystem CharacterGradeUpPre;
	private ParticleSystem CharacterGradeUpObj;

	public Transform BuyPanel;
	public Transform UnlockPanel;
	public tk2dUIItem closeUnlockPanelBtn;

    // Use this for initialization
    private void Awake()
    {
        instance = this;

		ScreenAdaptation ();

		// Pools for the preview prefab and the level-up particle are created here, before any
		// Spawn call in this class.
		CharacterPrefab.CreatePool();
		CharacterGradeUpPre.CreatePool ();
    }

    void OnEnable()
    {
        closeUnlockPanelBtn.OnClick += CloseUnlockPanel;
    }

    void OnDisable()
    {
        closeUnlockPanelBtn.OnClick -= CloseUnlockPanel;
    }

    // Use this for initialization
    void Start()
    {
        InitInfo();
    }

	private void ScreenAdaptation()
	{
		float offsetScale = UISceneManager.screenOffsetScale;
		// A positive screen offset shifts the whole view left; a negative one shrinks it and
		// enlarges and moves the selection area instead. Example: an offset of -0.4 lowers the
		// scale by 0.04, moves CharacterSelect 0.1 right and grows it by 0.1, and moves SelectHead
		// 0.12 down.
		if(offsetScale > 0)
		{
			transform.localPosition += Vector3.left * 0.35f * offsetScale;
		}
		else if(offsetScale < 0)
		{
			offsetScale = -offsetScale;
			transform.localScale -= Vector3.one * 0.1f * offsetScale;
			transform.FindChild ("CharacterSelect").localPosition += Vector3.right * 0.25f * offsetScale;
			transform.FindChild ("CharacterSelect").localScale += Vector3.one * 0.25f * offsetScale;
			transform.FindChild ("SelectHead").localPosition += Vector3.down * 0.3f * offsetScale;
		}
	}

    void InitInfo()
    {
        roleIntroduceData = LoadingResources.Instance.roleIntroduceData;
        CreateCharacter();

        // GlobalData.CharacterTypeNum is one-based, so a value of 1 shows index 0.
        CurShowEleNum = GlobalData.CharacterTypeNum - 1;
        FreshInfo();
    }

    void FreshInfo()
    {
        // Data is looked up with CurShowEleNum + 1 as the BaseCharacterID.
        RoleAttributes = LoadingSaveData.GetInstance().roleDynamicData[(BaseCharacterID)(CurShowEleNum + 1)];
        RoleDatas = LoadingResources.Instance.roleSaveData[(BaseCharacterID)(CurShowEleNum + 1)].roleData;

        CharacterAttribute_UI.instance.nameSprite.SetSprite("CharacterName_" + CurShowEleNum);

        string roleIntroduction = roleIntroduceData[(BaseCharacterID)(CurShowEleNum + 1)][1];
    }

    public void JugeSelectCharacter(int SelectCharacterIndex)
    {
		// The picked index is set only if the shown character is unlocked in the save data; a
		// locked character leaves SelectCharacterNum and GlobalData as they were.
		if(LoadingSaveData.GetInstance().roleDynamicData[(BaseCharacterID)(CurShowEleNum + 1)].isUnlock)
		{
			SelectCharacterNum = CurShowEleNum;
		}
    }

    void CreateCharacter()
    {
        // Two previews; ScrollViewSlide_zh builds two head buttons and reaches these previews
        // through GetCharacterAni with the same index, so the counts must match.
        CharacterObj = new CharacterAnimationControl[2];
        for (int i = 0; i < CharacterObj.Length; i++)
        {
			CharacterObj[i] = CharacterPrefab.Spawn ();
			CharacterObj[i].GetComponent<CharacterAnimationControl>().characterType = CharacterAnimationControl.CharacterType.click;
            CharacterObj[i].SetCharacterNum(i + 1);
            // ScrollViewSlide_zh looks up this Element_ name under its Content to scale the
            // previews.
            CharacterObj[i].name = "Element_" + i;
            CharacterObj[i].transform.parent = CharacterTrans;
            // Previews sit one ElementOffsetPos.x apart, e.g. at 0 and 2.5 with the default
            // offset, which matches the carousel's snap step.
            CharacterObj[i].transform.localPosition = new Vector3(GetComponent<ScrollViewSlide_zh>().ElementOffsetPos.x * i, 0, 0);
            CharacterObj[i].transform.localScale = CharacterPreLocalScale;
            CharacterObj[i].transform.FindChild("Shadow").renderer.enabled = true;
        }
        StartCoroutine(FreshCloth());
    }

    /// <summary>
    /// Waits one frame after spawning or resetting before applying each character's costume IDs
    /// from GlobalData.
    /// </summary>
    IEnumerator FreshCloth()
    {
        yield return 1;
        for (int i = 0; i < CharacterObj.Length; i++)
        {
            CharacterObj[i].InitCharacter(i + 1, GlobalData.ClothIDs[i], GlobalData.FaceIDs[i], GlobalData.HatIDs[i], GlobalData.EffectIDs[i]);
        }
    }

    public void ResetAnimation()
    {
        for (int i = 0; i < CharacterObj.Length; i++)
        {
            CharacterObj[i].ChangeAnimation(0, false, 1);
        }
        StartCoroutine(FreshCloth());
    }

    public void ChangeClothes(int index)
    {
		CharacterObj [CurShowEleNum].ChangeClothes (index);
    }

    public void ChangeHats(int index)
    {
		CharacterObj[CurShowEleNum].ChangeHats(index);
    }

    public void ChangeFaces(int index)
    {
        CharacterObj[CurShowEleNum].ChangeFaces(index);
    }

    public void ChangeEffects(int index)
    {
        CharacterObj[CurShowEleNum].ChangeEffects(index);
    }

    //////////////发送服务器修改信息了
    public void SaveChange(int costumeType, int index)
    {
        CommitServerData(costumeType, index);
    }

	/// <summary>
	/// costumeType picks the slot: 0 head, 1 face, 2 cloth, 3 exhaust; any other value changes
	/// nothing but still sends the attribute. The whole attribute dictionary is sent for the shown
	/// character's zero-based index.
	/// </summary>
	protected void CommitServerData(int costumeType, int index)
	{
		RoleAttribute tempRoleAtt = LoadingSaveData.GetInstance().roleDynamicData[(BaseCharacterID)(CurShowEleNum + 1)];
		switch(costumeType)
		{
		case 2:
			tempRoleAtt.currentCloth = (ClothID)index;
			break;
		case 0:
			tempRoleAtt.currentHead = (HeadAccessoryID)index;
			break;
		case 1:
			tempRoleAtt.currentFace = (FaceAccessoryID)index;
			break;
		case 3:
			tempRoleAtt.currentExhaust = (ExhaustAccessoryID)index;
			break;
		}

		KBEMgr.Instance.reqUpdateCharacterInfo(CurShowEleNum, tempRoleAtt.ConvertToSavedDictionary(), null);
	}

	public void CharacterGradeUpEffect(int index)
	{
		CharacterGradeUpObj = CharacterGradeUpPre.Spawn ();
		// Parented to the preview so it follows it; the y offset works out to -1.0.
		CharacterGradeUpObj.transform.SetParent (CharacterObj [index].transform);
		CharacterGradeUpObj.transform.localPosition = new Vector3 (-0.4f, -0.1f - 0.9f, 0.1f);
		UISoundMgr.instance.PlayerUpGradeSound ();
	}

    public void OpenUnlockPanel()
	{
		BuyPanel.gameObject.SetActive(false);
		// Raising refuseExitScene also stops ScrollViewSlide_zh from taking drag input while the
		// panel is open.
		UISceneManager.refuseExitScene = true;
		UnlockPanel.FindChild ("HeadSprite").GetComponent<tk2dSprite> ().SetSprite ("CharacterHead_" + CurShowEleNum);
        UnlockPanel.FindChild("NameSprite").GetComponent<tk2dSprite>().SetSprite("CharacterName_" + CurShowEleNum);
        UnlockPanel.gameObject.SetActive(true);
		// Starts at 0.2 scale and tweens to full size with an OutBack ease over 0.35 seconds.
		UnlockPanel.localScale = new Vector3 (0.2f, 0.2f, 1.0f);
		Util_zh.DoTweenHandle (mITweenType.ScaleTo, Ease.OutBack, 0.35f, Vector3.one, UnlockPanel.gameObject, false, 0f);
    }

    public void CloseUnlockPanel()
    {
		UISceneManager.refuseExitScene = false;
		Hashtable correctionAnimation = new Hashtable ();
		correctionAnimation.Add("easeType", iTween.EaseType.easeInBack);
		correctionAnimation.Add("time",0.2f);
		correctionAnimation.Add("scale",new Vector3(0.2f, 0.2f, 1.0f));
		// iTween calls HideUnlockPanel by name on this object once the shrink finishes, so that
		// method name must not change.
		correctionAnimation.Add("oncomplete", "HideUnlockPanel");
		correctionAnimation.Add("oncompletetarget", gameObject);
		
		iTween.ScaleTo(UnlockPanel.gameObject, correctionAnimation);
    }

	void HideUnlockPanel()
	{
		UnlockPanel.gameObject.SetActive(false);
	}

    public CharacterAnimationControl GetCharacterAni(int index) 
    {
        return CharacterObj[index];
    }
}
