/*
 * Runs the main menu screen: it hooks each menu button to a handler that switches UI scenes or
 * opens panels, shows the player's PVP credit rank, and displays the selected character and the
 * current pet. Awake registers the static instance, prepares the character pool and shifts
 * elements for the screen offset. Start then shows the credit, spawns the character and, after a
 * short delay, may open the promotion panel. FreshCharacter and CheckPet are the public ways to
 * refresh the shown character and swap the pet. Taps on the pet run a jump or car animation,
 * guarded by isPetJumping.
 */
using UnityEngine;
using System.Collections;

public class MainSenceManager : MonoBehaviour 
{
	public CharacterAnimationControl CharacterPre;						//主页角色
	/// <summary>
	/// Pooled instance spawned from CharacterPre by CreateCharacter. It stays null until that
	/// coroutine has run, so FreshCharacter and GetCharacter depend on it having started.
	/// </summary>
	private CharacterAnimationControl CharacterTmp;
	/// <summary>
	/// Currently shown pet. CheckPet destroys the previous one before making the next, so this code
	/// keeps at most one under PetTrans.
	/// </summary>
	private MountScriptLWF curPetAni;
	public Transform CharacterTrans;									//角色信息
	public Transform PetTrans;
	public tk2dTextMesh PetLevelText;
	public tk2dTextMesh CharacterLevelText;
	
	public tk2dUIItem LevelModeBtn;										//按钮
	public tk2dUIItem NormalModeBtn;
	public tk2dUIItem LadderModeBtn;
	public tk2dUIItem ChallengeModeBtn;
	public tk2dUIItem TaskBtn;
	public tk2dUIItem PetBtn;
	public tk2dUIItem PetBigBtn;
	public tk2dUIItem CharacterBtn;
	public tk2dUIItem ClothesBtn;
	public tk2dUIItem RankBtn;
	public tk2dUIItem MailBtn;
	public tk2dUIItem FriendBtn;
	public tk2dUIItem PromotionBtn;
	public tk2dUIItem ChatBtn;
	public Transform StartBtns;
	public tk2dUIItem SettingBtn;

	public tk2dTextMesh pvpCreditText;									//段位显示
	public tk2dSprite pvpCreditLevelSprite;
	public tk2dSprite pvpCreditLevelNameSprite;
	public tk2dSprite pvpCreditLevelNumSprite;
	
	public Transform LevelHintPanel;
	public tk2dUIItem LevelHintConfirmBtn;
	public tk2dUIItem LevelHintCancelBtn;
	
	/// <summary>
	/// Stays true for the whole of PlayJump, so taps that arrive during the animation are ignored.
	/// </summary>
	private bool isPetJumping=false;
	/// <summary>
	/// Counts car taps, and its parity picks stop or attack in PlayJump.
	/// </summary>
	private int CarStateNum;
	
	/// <summary>
	/// Static, so it outlives this component: the promotion panel opens automatically at most once,
	/// even if this manager is created again.
	/// </summary>
	private static bool isOpen;
	
	public static MainSenceManager instance;
	
	void Awake()
	{
		instance = this;
		
		// Done in Awake so it comes before the Spawn call that Start makes through
		// CreateCharacter.
		CharacterPre.CreatePool();
		ScreenAdaptation();
	}

	void ScreenAdaptation()
	{
		// A positive value spreads the ladder and challenge buttons apart, a negative value moves
		// the side elements, and at 0 nothing moves.
		float offset = UISceneManager.screenOffsetScale;
		if(offset > 0)
		{
			LadderModeBtn.transform.localPosition += Vector3.left * 0.1F * offset;
			ChallengeModeBtn.transform.localPosition += Vector3.right * 0.1F * offset;
		}
		else if(offset < 0)
		{
			// Negated so the moves below scale with the magnitude. For example, offset -0.5 lifts
			// ClothesBtn 0.03, PetBtn 0.06 and TaskBtn 0.09 units, which staggers them.
			offset = -offset;
			CharacterBtn.transform.parent.localPosition += Vector3.up * 0.05F * offset;
			PetTrans.transform.localPosition += Vector3.left * 0.2F * offset;
			pvpCreditLevelSprite.transform.parent.localPosition += Vector3.right * 0.1F * offset;
			
			ClothesBtn.transform.localPosition += Vector3.up * 0.06F * offset;
			PetBtn.transform.localPosition += Vector3.up * 0.12F * offset;
			TaskBtn.transform.localPosition += Vector3.up * 0.18F * offset;
			MailBtn.transform.parent.localPosition += Vector3.up * 0.1F * offset;
		}
	}

	void OnEnable()
	{
		// Each subscription here has a matching removal in OnDisable. A new button needs both, or
		// re-enabling the screen would add the handler a second time.
		LevelModeBtn.OnClick += LevelModeBtnClick;
		LevelHintConfirmBtn.OnClick += LevelHintConfirmBtnClick;
		LevelHintCancelBtn.OnClick += LevelHintCancelBtnClick;
		NormalModeBtn.OnClick += NormalModeBtnClick;
		LadderModeBtn.OnClick += LadderModeBtnClick;
		ChallengeModeBtn.OnClick += ChallengeModeBtnClick;
		TaskBtn.OnClick += TaskBtnClick;
		PetBtn.OnClick += PetBtnClick;
		PetBigBtn.OnClick += PetBigBtnClick;
		CharacterBtn.OnClick += CharacterBtnClick;
		ClothesBtn.OnClick += ClothesBtnClick;
		RankBtn.OnClick += RankBtnClick;
		MailBtn.OnClick += MailBtnClick;
		FriendBtn.OnClick += FriendBtnClick;
		PromotionBtn.OnClick += PromotionBtnClick;
		ChatBtn.OnClick += ChatBtnClick;
		SettingBtn.OnClick += SettingBtnClick;
	}
	
	void OnDisable()
	{
		LevelModeBtn.OnClick -= LevelModeBtnClick;
		LevelHintConfirmBtn.OnClick -= LevelHintConfirmBtnClick;
		LevelHintCancelBtn.OnClick -= LevelHintCancelBtnClick;
		NormalModeBtn.OnClick -= NormalModeBtnClick;
		LadderModeBtn.OnClick -= LadderModeBtnClick;
		ChallengeModeBtn.OnClick -= ChallengeModeBtnClick;
		TaskBtn.OnClick -= TaskBtnClick;
		PetBtn.OnClick -= PetBtnClick;
		PetBigBtn.OnClick -= PetBigBtnClick;
		CharacterBtn.OnClick -= CharacterBtnClick;
		ClothesBtn.OnClick -= ClothesBtnClick;
		RankBtn.OnClick -= RankBtnClick;
		MailBtn.OnClick -= MailBtnClick;
		FriendBtn.OnClick -= FriendBtnClick;
		PromotionBtn.OnClick -= PromotionBtnClick;
		ChatBtn.OnClick -= ChatBtnClick;
		SettingBtn.OnClick -= SettingBtnClick;
	}
	
	void Start()
	{
		ShowPvpCredit();
		// Started by name, so the same string can stop them.
		StartCoroutine("CreateCharacter");	
		StartCoroutine("ForOpenPromotion");	
	}
	
	IEnumerator ForOpenPromotion()
	{
		yield return new WaitForSeconds(0.1F);
		// Opens only for players whose isNewPlayer_ui is not 1, and only the first time, because
		// isOpen is static.
		if(AccountInformation.GetInstance().isNewPlayer_ui != 1 && !isOpen)
		{
			isOpen = true;
			PromotionBtnClick();
		}
	}
	
	void ShowPvpCredit()
	{
		int pvpCredit = KBEMgr.Instance.GetPvpCredit();
		// The dan and the level within it both come from the raw credit. Sprite names are built
		// from them: dan 2, level 3 gives levelSprite_2, levelText_2 and levelNum_2_3.
		int pvpCreditDan = AccountInformation.GetPvpCreditDan(pvpCredit);
		int pvpCreditDanLevel = AccountInformation.GetPvpCreditDanLevel(pvpCredit);
		pvpCreditText.text = pvpCredit.ToString();
		pvpCreditLevelSprite.SetSprite("levelSprite_" + pvpCreditDan);
		pvpCreditLevelNameSprite.SetSprite("levelText_" + pvpCreditDan);
		// Dans below 5 have a numbered sub-level sprite. For dan 5 and above the number sprite is
		// hidden instead.
		if(pvpCreditDan < 5)
		{
			pvpCreditLevelNumSprite.SetSprite("levelNum_" + pvpCreditDan + "_" + pvpCreditDanLevel);
		}
		else
		{
			pvpCreditLevelNumSprite.renderer.enabled = false;
		}
	}
	
	IEnumerator CreateCharacter()
	{
		// Spawned at Vector3.forward and parented under CharacterTrans. freshCharacter later
		// overrides its local position and scale.
		CharacterTmp = CharacterPre.Spawn(Vector3.forward);
		CharacterTmp.transform.parent = CharacterTrans;	
		CharacterTmp.GetComponent<CharacterAnimationControl>().characterType = CharacterAnimationControl.CharacterType.click;
		CharacterTmp.transform.FindChild("Shadow").renderer.enabled = true;
		// Waits one frame before FreshCharacter applies the level text, placement and appearance.
		yield return 1;
		FreshCharacter();
	}
	
	public CharacterAnimationControl GetCharacter()
	{
		return CharacterTmp;
	}
	
	IEnumerator freshCharacter()
	{
		// The cast binds before the addition, so the key is the enum value one above
		// SelectCharacterNum. For example, selection 0 reads entry 1.
		CharacterLevelText.text = "l " + LoadingSaveData.GetInstance().roleDynamicData[(BaseCharacterID)CharacterShow.instance.SelectCharacterNum + 1].level;
		PetLevelText.text = "l " + PetAttribute.instance.PetLevel;
		CharacterTmp.transform.parent = CharacterTrans;
		CharacterTmp.transform.localPosition = new Vector3(0.3F,-1.15F,-0.03F);		
		CharacterTmp.transform.localScale = new Vector3(0.8F,0.8F,0.01F);
		// The transform is set first. Appearance is applied one frame later from the GlobalData
		// character, cloth, face, hat and effect IDs.
		yield return 1;
		CharacterTmp.SetCharacterNum(GlobalData.CharacterTypeNum);
		CharacterTmp.InitCharacter(GlobalData.CharacterTypeNum,GlobalData.ClothID,GlobalData.FaceID,GlobalData.HatID,GlobalData.EffectID);
	}

	public void FreshCharacter()
	{
		// Requires CharacterTmp to have been assigned by CreateCharacter.
		StartCoroutine("freshCharacter");
	}
	
	public void CheckPet(int index)
	{
		PetLevelText.text = "l " + PetAttribute.instance.PetLevel;
		if(curPetAni != null)
		{
			Destroy(curPetAni.gameObject);
		}
		// index picks the prefab from petAniPres and must be within its range.
		curPetAni = Instantiate(PetAnimationControl.instance.petAniPres[index]) as MountScriptLWF;
		curPetAni.transform.SetParent(PetTrans);
		// Placed at z 1 first. checkPetTrans moves it to z -0.01 and sets its final scale one
		// frame later.
		curPetAni.transform.localPosition = new Vector3(-0.9F, 0.7F, 1F);
		curPetAni.GetComponent<MountScriptLWF>().lwfSpriteOffset = Vector3.zero;
		StartCoroutine("checkPetTrans");
	}
	
	IEnumerator checkPetTrans()
	{
		yield return 1;
		curPetAni.transform.localPosition = new Vector3(-0.9F,0.7F,-0.01F);		//调整位置
		curPetAni.transform.localScale = new Vector3(0.011F,0.011F,0.00001F);
		// The shadow values are in the pet's local space, which is scaled by 0.011, hence the
		// large numbers: 77 × 0.011 is about 0.85 units.
		curPetAni.transform.FindChild("Shadow").localPosition = new Vector3(87.0F,-142.0F,0F);
		curPetAni.transform.FindChild("Shadow").localScale = new Vector3(77F,77F,1F);
			// Type 7 uses the Car animations and starts in CarAttack. Every other type starts
			// running.
			if(PetManager.instance.GetCurPet().PetType == 7)
			{
				curPetAni.GetComponent<MountScriptLWF>().CarAttack();
			}
			else
			{
				curPetAni.GetComponent<MountScriptLWF>().PlayRun();
			}
		curPetAni.GetComponent<LWFPlayerAnimatedSprite>().SetTickRate(0.02F);
	}
	
	public void PetButtonClick()
	{
		// No pet is shown yet, so there is nothing to animate.
		if (curPetAni == null) 
		{
			return;	
		}
		
		if(isPetJumping == false)
		{
			StartCoroutine(PlayJump());
		}
	}
	
	IEnumerator PlayJump()
	{
		isPetJumping = true;
		if(PetManager.instance.GetCurPet().PetType == 7)
		{
			// Alternates on each tap. Since the car starts attacking, tap 0 stops it, tap 1
			// resumes, and so on.
			if(CarStateNum % 2 == 0)
			{
				curPetAni.GetComponent<MountScriptLWF>().CarStopAttack();
			}
			else
			{
				curPetAni.GetComponent<MountScriptLWF>().CarAttack();
			}
			CarStateNum ++;
			yield return new WaitForSeconds(0.5F);
		}
		else
		{
			// The jump hold time depends on pet type before PlayEndJump: 0.25 s for type 2, 0.35 s
			// for type 6 and 0.4 s otherwise.
			float time = 0.4F;
			if(PetManager.instance.GetCurPet().PetType ==2) 
				time = 0.25F;
			else if(PetManager.instance.GetCurPet().PetType == 6) 
				time = 0.35F;
			curPetAni.GetComponent<MountScriptLWF>().PlayJump();
			yield return new WaitForSeconds(time);
			curPetAni.GetComponent<MountScriptLWF>().PlayEndJump();
		}
		// Extra 0.5 s lockout after each tap. A type 2 pet accepts a new tap after 0.75 s, and the
		// car after 1 s.
		yield return new WaitForSeconds(0.5F);
		isPetJumping = false;
	}
	
	//各按钮响应
	public void LevelModeBtnClick()
	{
		// Fades the mask in and scales Panel from 0.2 up to full size with an OutBack ease as the
		// hint is activated.
		Util_zh.AlphaTo(LevelHintPanel.FindChild("MaskBG").gameObject,0F,0.6F,0.3F);
		LevelHintPanel.FindChild("Panel").localScale = Vector3.one * 0.2F;
		Util_zh.DoTweenHandle(mITweenType.ScaleTo,DG.Tweening.Ease.OutBack,0.3F,Vector3.one,LevelHintPanel.FindChild("Panel").gameObject);
		LevelHintPanel.gameObject.SetActive(true);
	}
	
	void LevelHintConfirmBtnClick()
	{
		// Starting is gated on IsSubtractManual(3): only then are 3 deducted and level mode set
		// up. Otherwise nothing happens and the hint stays open.
		if(ManualManager.Instance.IsSubtractManual(3))		
		{
			ManualManager.Instance.SubtractManual(3);						
			GlobalData.stageID = MapTheme.Forest;
			GlobalData.gameModeType = GameModeType.Level;
			// Fixed setup: Forest theme, maps 1 to 5, common difficulty and the first level. The
			// loading scene then leads into GameScene.
			GlobalData.level_Maps = new int[5] {1,2,3,4,5};
			
			GlobalData.levelDifficulty = LevelModeDifficultyType.Common;
			GlobalData.levelIndex = 1;
			
			GlobalData.competitionModeType = CompetitionModeType.Ranking;
			GlobalData.LoadLevel("PVELoadingScene","GameScene");
		}			
	}
	
	void LevelHintCancelBtnClick()
	{
		StartCoroutine("HideLevelHint");
	}
	
	IEnumerator HideLevelHint()
	{
		Util_zh.AlphaTo(LevelHintPanel.FindChild("MaskBG").gameObject,0.6F,0F,0.2F);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo,DG.Tweening.Ease.InBack,0.2F,Vector3.one * 0.2F,LevelHintPanel.FindChild("Panel").gameObject);
		// Waits for the 0.2 s closing tweens to finish before deactivating, otherwise they would
		// be cut off.
		yield return new WaitForSeconds(0.2F);
		LevelHintPanel.gameObject.SetActive(false);
	}
	
	public void NormalModeBtnClick()
	{
		if(ManualManager.Instance.IsSubtractManual(3))
		{   
			UISceneManager.Instance.SwitchSence(7);
			UpBarManager.instance.ShowSceneName("好友战");
			RoomPlayerManager.instance.ReqEnterRoom(PVPMODE.normal,true,1);
		}
	}
	
	void LadderModeBtnClick()
	{
		PVPOptionMgr.instance.OpenPanel();
	}
	
	void ChallengeModeBtnClick()
	{
		UIHintManager.instance.CreateHint("此模式尚未开启！");
	}
	
	void TaskBtnClick()
	{
		UISceneManager.Instance.SwitchSence(2);
		TaskSenceManager.instance.TaskBtnHeadClick(0);
	}
	
	public void PetBtnClick()
	{
		UISceneManager.Instance.SwitchSence(1);
		// SwitchSence must run first, because the panel switch reads the CharacterSenceManager of
		// the scene CurrentSenceNum now points to. PetBtn selects panel 3, CharacterBtn 1 and
		// ClothesBtn 2.
		UISceneManager.Instance.Sences[UISceneManager.Instance.CurrentSenceNum].GetComponent<CharacterSenceManager>().SwitchPanel(3);
	}
	
	public void PetBigBtnClick()
	{
		PetButtonClick();
	}
	
	public void CharacterBtnClick()
	{
		UISceneManager.Instance.SwitchSence(1);
		UISceneManager.Instance.Sences[UISceneManager.Instance.CurrentSenceNum].GetComponent<CharacterSenceManager>().SwitchPanel(1);
	}
	
	void ClothesBtnClick()
	{
		UISceneManager.Instance.SwitchSence(1);
		UISceneManager.Instance.Sences[UISceneManager.Instance.CurrentSenceNum].GetComponent<CharacterSenceManager>().SwitchPanel(2);
	}
	
	void SettingBtnClick()
	{
		UISceneManager.Instance.SwitchSence(3);
	}
	
	void RankBtnClick()
	{
		UISceneManager.Instance.SwitchSence(8);
		RankManager.instance.ReqFreshData();
	}
	
	void MailBtnClick()
	{
		MailManager.instance.OpenMailPanel();
	}

	void FriendBtnClick()
	{
		FriendPanelControl.instance.OpenPanel();		
	}
	
	public void PromotionBtnClick()
	{
		Debug.Log("OpenPromotion");
		PromotionManager.instance.OpenPanel();	
	}
		
	void NoticeBtnClick()
	{
		NoticeManager.instance.OpenPanel();	
	}
	
	public void ChatBtnClick()
	{
		ChatPanelManager.instance.GetComponent<PanelOnOffMove>().ShowPanel(true);
	}
}
