/*
 * Runs the new-player tutorial as a state machine. JudgeGuide starts it, and each GuidePetN
 * coroutine moves the invisible TargetBtn over the real button the player must press. The same
 * coroutine shrinks a mask onto that spot, shows the hand and click hint, and sets the dialog
 * text. Pressing TargetBtn makes TargetBtnClick call that screen's own handler, picked by state,
 * and start the next coroutine, which moves state on. Step 4 waits for DialogBtn instead, and
 * GuidePet9 hands input back.
 */
using UnityEngine;
using System.Collections;

public class UIGuideControl : MonoBehaviour {
	public static UIGuideControl instance ;
	public GameObject GuidePanel ;
	public tk2dUIItem TargetBtn  ;
	private Vector3 TargetBtnPos ;
	public Transform clickHint ;
	public Transform MaskTrans ;
	private Vector3 TargetMaskPos ;
	public tk2dSlicedSprite BG ;
	/// <summary>
	/// White with 0.7 alpha; steps set w to 0 to hide the background at once before fading it back
	/// to 0.7.
	/// </summary>
	private Vector4 BGColor =new Vector4(1,1,1,0.7f)	 ;
	/// <summary>
	/// Selects which real handler a TargetBtn press is forwarded to. Values 0 to 8 have branches,
	/// and 4 waits for the dialog button.
	/// </summary>
	public int state = 0 ;
	public GameObject persion ;
	public GameObject DialogPanel ;
	private TextMesh DialogText ;
	private Transform DialogArrow ;
	public tk2dUIItem DialogBtn ;
	/// <summary>
	/// Static, so other code can check it; it is true from JudgeGuide until GuidePet9 finishes.
	/// </summary>
	public static bool isGuide = false ;
	public Transform Hand ;
	// Use this for initialization
	void Awake () {
		instance = this ;
	}
	void OnEnable(){
		DialogBtn.OnClick += DialogBtnClick ;
		TargetBtn.OnDown += TargetBtnClick ;
		
	}
	void OnDisable(){
		DialogBtn.OnClick -= DialogBtnClick ;
		TargetBtn.OnDown -= TargetBtnClick ;
	}
	
	public void JudgeGuide(){
		// Child lookups and the z depths of the target button and mask are captured only here, so
		// the step coroutines depend on JudgeGuide having run. Later steps change only x and y.
		if (AccountInformation.GetInstance().isNewPlayer_ui == 1){
			DialogText = DialogPanel.transform.FindChild("word").GetComponent<TextMesh>();
			DialogArrow = DialogPanel.transform.FindChild("Arrow");
			MaskTrans = transform.FindChild("Guide/Mask");
			TargetBtnPos.z = TargetBtn.transform.position.z ;
			TargetMaskPos.z = MaskTrans.position.z ;
			state = 0 ;
			isGuide = true ;
			GuidePanel.SetActive(true);
			Debug.Log("OpenPromotion");
			// Started by name, as are all the steps, so arguments such as GuidePet3's delay are
			// passed as an object.
			StartCoroutine("GuidePet0");
		}
	}

	void DialogBtnClick(){
		// Only state 4 reacts, which is the pause after hatching where GuidePet4 has enabled the
		// dialog button's collider.
		if(state == 4)
			StartCoroutine("GuidePet5");
	}
	/// <summary>
	/// Reacts on press. Each branch runs the real screen's handler first, then starts the step
	/// coroutine that relocates the guide.
	/// </summary>
	void TargetBtnClick(){
		if (state == 0)
		{
			MainSenceManager.instance.PetBtnClick () ;
			StartCoroutine("GuidePet1");
		}else if(state ==1){
			CharacterSenceManager.instance.EggBtnClick () ;
			
			// With no eggs, GuidePet2 leads to the buy step. Otherwise state jumps from 1 to 2
			// here and GuidePet3 raises it to 3, so the buy step is skipped and the next press
			// hatches.
			if (EggManager.instance.EggToltalNum <=0)
			{
				StartCoroutine("GuidePet2");
			}else{
				state ++ ;
				StartCoroutine("GuidePet3",0.3f);
			}
		}else if (state ==2){
			EggInfoManager.instance.BuyEggBtnClick(EggInfoManager.instance.BuyEggBtns[0]) ;
			// Passing 2 makes GuidePet3 wait 0.3 s, relocate, then wait 1.7 s before showing the
			// hatch hint.
			StartCoroutine("GuidePet3",2);
		}else if (state == 3){
			EggInfoManager.instance.FinishHatchEggBtnClick() ;
			StartCoroutine("GuidePet4");
			
		}else if (state == 5){
			PetAttribute.instance.UpGradeBtnClick() ;
			StartCoroutine("GuidePet6");
		}else if (state == 6){
			UISceneManager. Instance.BackBtnClick() ;
			StartCoroutine("GuidePet7");
		}else if (state == 7){
			MainSenceManager.instance.NormalModeBtnClick() ;
			StartCoroutine("GuidePet8");
		}
		else if (state == 8){
			RoomControl.instance.MatchPlayerBtnClick() ;
			StartCoroutine("GuidePet9");
		}
	}
	
	/// <summary>
	/// With pos 0 the character stands left and both sprites are mirrored by a negative X scale;
	/// any other value puts them on the right. hasPerson affects only the character, and the dialog
	/// is always shown.
	/// </summary>
	void ShowDialog(int  pos = 0,bool hasPerson = true){
		if (pos == 0){
			persion.transform.localPosition = new Vector3(-3.5f,-0.8f,0) ;
			persion.GetComponent<tk2dSprite>().scale = new Vector3(-1,1,1) ;
			DialogPanel.transform.localPosition = new Vector3(-1.6f,1.3f,0) ;
			DialogPanel.GetComponent<tk2dSprite>().scale = new Vector3(-1,1,1) ;
		}else{
			persion.transform.localPosition = new Vector3(3.5f,-0.8f,0) ;
			persion.GetComponent<tk2dSprite>().scale = new Vector3(1,1,1) ;
			DialogPanel.transform.localPosition = new Vector3(1.6f,1.3f,0) ;
			DialogPanel.GetComponent<tk2dSprite>().scale = new Vector3(1,1,1) ;
		}
		persion.SetActive(hasPerson) ;
		DialogPanel.SetActive(true) ;
	}
	


	
	void HideDialog(){
		persion.SetActive(false) ;
		DialogPanel.SetActive(false) ;
	}
	
	/// <summary>
	/// Callers pass TargetMaskPos itself, so the mask lands on the target at once. The visible
	/// effect is the scale shrinking from 8 to targetScale over 0.4 s with OutCirc.
	/// </summary>
	void MaskMove(Vector3 targetPos, Vector3 targetScale){
		
		MaskTrans.gameObject.SetActive(true) ;
		MaskTrans.position = new Vector3(TargetMaskPos.x,TargetMaskPos.y,MaskTrans.position.z) ;
		MaskTrans.localScale =new Vector3 (8,8,0.05f) ;
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutCirc,0.4f,targetPos,MaskTrans.gameObject);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutCirc,0.4f,targetScale,MaskTrans.gameObject);
		
	}
	/// <summary>
	/// Switches to scene 0 if needed and blocks input and scene exit for the whole tutorial. After
	/// 0.6 s the background fades in, the target is put over the pet button, and after another 0.3
	/// s the target and hint become live.
	/// </summary>
	IEnumerator GuidePet0(){
		if(UISceneManager.Instance.CurrentSenceNum != 0)
			UISceneManager.Instance.SwitchSence(0);
		UISceneManager.Instance.refuseInputPanel.SetActive(true);
		UISceneManager.refuseExitScene = true;
		yield return new WaitForSeconds(0.6f) ;
		Util_zh.AlphaTo(BG.gameObject,0,0.7f,0.3f);
		
		TargetBtnPos.x = MainSenceManager.instance.PetBtn.transform.position.x ;
		TargetBtnPos.y = MainSenceManager.instance.PetBtn.transform.position.y ;
		TargetBtn.transform.position = TargetBtnPos ;
		
		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		
		MaskMove(TargetMaskPos,new Vector3(1.2f,1.2f,0.05f)) ;
		yield return new WaitForSeconds(0.3f) ;
		TargetBtn.enabled = true ;
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
		ShowDialog() ;
		DialogText.text = "坐骑是战斗中重要的伙伴，点击\n坐骑按钮进入到坐骑界面看看吧" ;
		// The back button stays disabled until GuidePet6 turns it on as a target.
		UpBarManager.instance.BackBtn.enabled = false ;
	}
	
	
	
	
	/// <summary>
	/// Shows the pattern most steps follow: advance state, hide the dialog, hand, hint and mask,
	/// clear the background alpha, wait, relocate, fade in, then enable the target 0.3 s after the
	/// mask starts.
	/// </summary>
	IEnumerator GuidePet1(){
		HideDialog() ;
		state ++ ;
		TargetBtn.enabled = false ;
		
		Hand.renderer.enabled = false ;
		clickHint.gameObject.SetActive(false);
		MaskTrans.gameObject.SetActive(false) ;
		
		BGColor.w = 0 ;
		BG.color = BGColor ;
		yield return new WaitForSeconds(0.3f) ;
		
		// The egg panel button's position is read only after the 0.3 s wait, not at once.
		TargetBtnPos.x = CharacterSenceManager.instance.EggPanelBtn.transform.position.x ;
		TargetBtnPos.y = CharacterSenceManager.instance.EggPanelBtn.transform.position.y ;
		TargetBtn.transform.position = TargetBtnPos ;
		yield return new WaitForSeconds(0.4f) ;
		Util_zh.AlphaTo(BG.gameObject,0,0.7f,0.3f);
		ShowDialog(1) ;
		DialogText.text = "马厩里还没有坐骑，\n我们先去买一个坐骑蛋吧" ;

		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		MaskMove(TargetMaskPos,new Vector3(1.5f,1.5f,0.05f)) ;
		
		yield return new WaitForSeconds(0.3f) ;
		TargetBtn.enabled = true ;
		
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
	}
	
	IEnumerator GuidePet2(){
		state ++ ;
		HideDialog() ;
		TargetBtn.enabled = false ;
		
		Hand.renderer.enabled = false ;
		clickHint.gameObject.SetActive(false);
		MaskTrans.gameObject.SetActive(false) ;
		HideDialog() ;
		BGColor.w = 0 ;
		BG.color = BGColor ;
		yield return new WaitForSeconds(0.3f) ;
		
		// Points at the first buy button, the same one state 2 forwards to BuyEggBtnClick.
		TargetBtnPos.x = EggInfoManager.instance.BuyEggBtns [0]. transform.position.x ;
		TargetBtnPos.y = EggInfoManager.instance.BuyEggBtns[0]. transform.position.y ;
		TargetBtn.transform.position = TargetBtnPos ;
		yield return new WaitForSeconds(0.4f) ;
		Util_zh.AlphaTo(BG.gameObject,0,0.7f,0.3f);
		ShowDialog(1) ;
		DialogText.text = "每个坐骑蛋都可能开出不同的坐骑，\n就买这个最便宜的试试运气吧" ;
				
		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		MaskMove(TargetMaskPos,new Vector3(2,1.2f,0.05f)) ;
		
		yield return new WaitForSeconds(0.3f) ;
		TargetBtn.enabled = true ;
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
		
	}
	/// <summary>
	/// A time below 0.5 waits that long and then relocates. Otherwise it waits 0.3 s, relocates,
	/// and waits time minus 0.3, so 2 gives 0.3 + 1.7 s.
	/// </summary>
	IEnumerator GuidePet3(float time){
		state ++ ;
		HideDialog() ;
		TargetBtn.enabled = false ;
		
		Hand.renderer.enabled = false ;
		clickHint.gameObject.SetActive(false);
		MaskTrans.gameObject.SetActive(false) ;
		
		BGColor.w = 0 ;
		BG.color = BGColor ;
		if(time < 0.5f){
			yield return new WaitForSeconds(time) ;
			TargetBtnPos.x = EggInfoManager.instance.FinishHatchEggBtn.transform.position.x ;
			TargetBtnPos.y = EggInfoManager.instance.FinishHatchEggBtn.transform.position.y ;
			TargetBtn.transform.position = TargetBtnPos ;
		}else{
			yield return new WaitForSeconds(0.3f) ;
			TargetBtnPos.x = EggInfoManager.instance.FinishHatchEggBtn.transform.position.x ;
			TargetBtnPos.y = EggInfoManager.instance.FinishHatchEggBtn.transform.position.y ;
			TargetBtn.transform.position = TargetBtnPos ;
			yield return new WaitForSeconds(time -0.3f) ;
		}
		Util_zh.AlphaTo(BG.gameObject,0,0.7f,0.3f);
		ShowDialog(1) ;
		DialogText.text = "坐骑蛋需要一定时间才能孵化，\n不过可以花费一定金币立即孵化" ;
				
		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		MaskMove(TargetMaskPos,new Vector3(2,1.2f,0.05f)) ;
		yield return new WaitForSeconds(0.3f) ;
		TargetBtn.enabled = true ;
		
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
	}
	/// <summary>
	/// The new-player flag is cleared at the start of this step, so a later JudgeGuide call does
	/// not restart the tutorial even if the remaining steps never run.
	/// </summary>
	IEnumerator GuidePet4(){
		state ++ ;
		AccountInformation.GetInstance().isNewPlayer_ui = 0 ;
		AccountInformation.GetInstance().SomeDataDeal() ;
		
		HideDialog() ;
		TargetBtn.enabled = false ;
		
		Hand.renderer.enabled = false ;
		clickHint.gameObject.SetActive(false);
		MaskTrans.gameObject.SetActive(false) ;
		
		BGColor.w = 0 ;
		BG.color = BGColor ;
		DialogBtn.collider.enabled = true;
		// After 8.7 s the pet is selected through PitchOnBtnClick and the dialog appears. With
		// state at 4, only DialogBtn moves on from here.
		yield return new WaitForSeconds(8.7f) ;
		Util_zh.AlphaTo(BG.gameObject,0,0.7f,0.3f);
		PetAttribute.instance.PitchOnBtnClick() ;
		ShowDialog(1) ;
		DialogText.text = "哇，这真是一个不错的坐骑";
	}
	IEnumerator GuidePet5(){
		state ++ ;
		HideDialog() ;
		// The dialog collider is turned off again so further dialog clicks do nothing. The new
		// text is set while the dialog is hidden and appears 0.3 s later on the left.
		DialogBtn.collider.enabled = false;
		DialogArrow.renderer.enabled = false ;
		DialogText.text = "不过还不够强大，给坐骑升级\n让它更加强大吧";
		TargetBtnPos.x = PetAttribute.instance.AttriUpGradeBtn. transform.position.x ;
		TargetBtnPos.y = PetAttribute.instance.AttriUpGradeBtn. transform.position.y ;
		TargetBtn.transform.position = TargetBtnPos ;
		
				
		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		MaskMove(TargetMaskPos,new Vector3(2,1.2f,0.05f)) ;
		yield return new WaitForSeconds(0.3f) ;
		ShowDialog() ;
		TargetBtn.enabled = true ;
		
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
		
	}
	IEnumerator GuidePet6(){
		state ++ ;

		DialogBtn.collider.enabled = false;
		DialogArrow.renderer.enabled = false ;
		HideDialog() ;
		DialogText.text = "现在我们回到主界面看看吧";
		// The back button is turned on again here because it is the target of this step.
		UpBarManager.instance.BackBtn.enabled = true ;
		TargetBtnPos.x = UpBarManager.instance.BackBtn.transform.position.x ;
		TargetBtnPos.y = UpBarManager.instance.BackBtn.transform.position.y ;
		TargetBtn.transform.position = TargetBtnPos ;		
				
		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		MaskMove(TargetMaskPos,new Vector3(2,1.2f,0.05f)) ;
		yield return new WaitForSeconds(0.3f) ;
		TargetBtn.enabled = true ;
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
		ShowDialog(1) ;
	}
	
	IEnumerator GuidePet7(){
		state ++ ;
		HideDialog() ;
		DialogBtn.collider.enabled = false;
		DialogArrow.renderer.enabled = false ;
		DialogText.text = "点击好友赛\n开始你的第一场实战吧！";
		// The mask is hidden for 0.3 s while the scene changes; MaskMove turns it back on.
		MaskTrans.gameObject.SetActive(false) ;
		yield return new WaitForSeconds(0.3f) ;
		MaskTrans.gameObject.SetActive(true) ;
		TargetBtnPos.x = MainSenceManager.instance.NormalModeBtn.transform.position.x ;
		TargetBtnPos.y = MainSenceManager.instance.NormalModeBtn.transform.position.y ;
		TargetBtn.transform.position = TargetBtnPos ;		
				
		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		MaskMove(TargetMaskPos,new Vector3(2,1.2f,0.05f)) ;
		yield return new WaitForSeconds(0.3f) ;
		TargetBtn.enabled = true ;
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
		ShowDialog(1) ;
	}
	IEnumerator GuidePet8(){
		state ++ ;
		HideDialog() ;
		DialogBtn.collider.enabled = false;
		DialogArrow.renderer.enabled = false ;
		DialogText.text = "点击对战\n匹配你的对手吧！";
		MaskTrans.gameObject.SetActive(false) ;
		yield return new WaitForSeconds(0.3f) ;
		MaskTrans.gameObject.SetActive(true) ;
		TargetBtnPos.x = RoomControl.instance.matchPlayerBtn.transform.position.x ;
		TargetBtnPos.y = RoomControl.instance.matchPlayerBtn.transform.position.y ;
		TargetBtn.transform.position = TargetBtnPos ;		
				
		TargetMaskPos.x = TargetBtnPos.x ;
		TargetMaskPos.y = TargetBtnPos.y ;
		MaskMove(TargetMaskPos,new Vector3(2,1.2f,0.05f)) ;
		yield return new WaitForSeconds(0.3f) ;
		TargetBtn.enabled = true ;
		Hand.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, Hand.position.z) ;
		clickHint.position = new Vector3(TargetBtnPos.x, TargetBtnPos.y, clickHint.position.z) ;
		Hand.renderer.enabled = true ;
		clickHint.gameObject.SetActive(true);
		ShowDialog(1) ;
	}

	/// <summary>
	/// Yielding a plain value waits one frame. Then the panel, input blocker and scene-exit lock
	/// are cleared and isGuide is reset. state stays at 9, which no branch handles.
	/// </summary>
	IEnumerator GuidePet9(){
		
		yield return 1 ;
		HideDialog() ;
		GuidePanel.SetActive(false);
		UISceneManager.Instance.refuseInputPanel.SetActive(false);
		UISceneManager.refuseExitScene = false;
		isGuide = false ;
	}
}
