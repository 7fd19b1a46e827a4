/*
 * Runs the PVP room as a state machine whose states drive the buttons, hints, top bar, countdown
 * text and scene changes. Each assignment to the RoomState property calls ChangeRoomState, which
 * also forwards the state to RoomPlayerManager. A normal room goes readyMatch, then isMatching on
 * the match button, then completeMatch when PVPSystem.CompleteMatch fires. Two seconds later it
 * moves to countDown and 0.1 s after that to loading, which starts loading the game scene.
 * Cancelling plays a 50-frame sweep, then returns to readyMatch (normal) or empty (ladder).
 * Character taps go out as ":/CC_" chat messages and come back through RoomChatBubble into
 * ReceiveCharacterClick.
 */
using UnityEngine;
using System.Collections;

public class RoomControl : MonoBehaviour {

	public PVPMODE pvpMode;
	/// <summary>
	/// Writing this field directly skips ChangeRoomState; only the RoomState property triggers the
	/// UI and player updates.
	/// </summary>
	public ROOMSTATE roomState;
	public ROOMSTATE RoomState{
		get{
			return roomState;
		}
		set{
			roomState = value;
			ChangeRoomState(roomState);
		}
	}

	//button
	private tk2dSprite BtnSprite;
	private tk2dSprite BtnTextSprite;

	public bool isRoomOwner;
	public CountDownEffect countDownEffectPre;

	public tk2dUIItem matchPlayerBtn;
	public tk2dUIItem changeMapBtn;
	public tk2dUIItem inviteFriendBtn;
	public tk2dUIItem cancelMatchBtn;
	public GameObject waitRoomOwnerMatchHint;
	public GameObject RoomOwnerBtnContent;

	public bool isChangeMap;

	//倒计时
	public TextMesh countDownText;

	/// <summary>
	/// Set in Awake, so the most recently awoken RoomControl is the one other scripts reach.
	/// </summary>
	public static RoomControl instance;

	void Awake () {
		instance = this;
		countDownEffectPre.CreatePool();
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable so a disabled room stops reacting to clicks and to
	/// the static CompleteMatch event.
	/// </summary>
	void OnEnable() {
		matchPlayerBtn.OnClick += MatchPlayerBtnClick;
		changeMapBtn.OnClick += ChangeMapBtnClick;
		inviteFriendBtn.OnClick += InviteFriendBtnClick;
		cancelMatchBtn.OnClick += CancelMatchBtnClick;

		PVPSystem.CompleteMatch += CompleteMatch;
	}

	void OnDisable() {
		matchPlayerBtn.OnClick -= MatchPlayerBtnClick;
		changeMapBtn.OnClick -= ChangeMapBtnClick;
		inviteFriendBtn.OnClick -= InviteFriendBtnClick;
		cancelMatchBtn.OnClick -= CancelMatchBtnClick;

		PVPSystem.CompleteMatch -= CompleteMatch;
	}

	void ScreenAdaptation(){
		float offsetScale = UISceneManager.screenOffsetScale;
		// Subtracting shrinks the scale by 0.1 * offsetScale again on every call.
		transform.localScale -= Vector3.one * 0.1f * offsetScale;
	}

	void ChangeRoomState(ROOMSTATE state){
		Debug.Log("ChangeRoomState : "+state.ToString());
		RoomPlayerManager.instance.ChangeRoomState(RoomState);
		if (state == ROOMSTATE.empty) {
			// The scene may be exited in this state; isMatching sets the flag to true to block
			// leaving.
			UISceneManager.refuseExitScene = false;
			RoomOwnerBtnContent.SetActive(isRoomOwner);
			waitRoomOwnerMatchHint.gameObject.SetActive(!isRoomOwner);
			
			cancelMatchBtn.gameObject.SetActive(false);
			if(pvpMode == PVPMODE.normal && !isRoomOwner){
				UpBarManager.instance.BackBtn.gameObject.SetActive(false);
				UpBarManager.instance.ShowSceneName("");
			}
			if(pvpMode == PVPMODE.normal){
				CountdownEvent(false);
			}
		} 
		else if (state == ROOMSTATE.readyMatch) {
			UISceneManager.refuseExitScene = false;
			RoomOwnerBtnContent.SetActive(isRoomOwner);
			waitRoomOwnerMatchHint.gameObject.SetActive(!isRoomOwner);
			cancelMatchBtn.gameObject.SetActive(false);

			EnterMatchState(false);

			// Non-owners lose the back button and scene title unless the current scene number is
			// 7.
			if(!isRoomOwner && UISceneManager.Instance.CurrentSenceNum != 7){
				UpBarManager.instance.BackBtn.gameObject.SetActive(false);
				UpBarManager.instance.ShowSceneName("");
			}
			if(pvpMode == PVPMODE.normal){
				CountdownEvent(false);
			}
		} 
		else if (state == ROOMSTATE.isMatching) {
			UISceneManager.refuseExitScene = true;
			RoomOwnerBtnContent.SetActive(false);
			waitRoomOwnerMatchHint.gameObject.SetActive(false);
			
			if(pvpMode == PVPMODE.normal && !isRoomOwner){
				cancelMatchBtn.gameObject.SetActive(false);
			}
			else{
				cancelMatchBtn.gameObject.SetActive(true);
			}
			
			if(pvpMode == PVPMODE.normal){
				CountdownEvent(true);
			}
			EnterMatchState(true);
		}
		else if (state == ROOMSTATE.completeMatch) {
			cancelMatchBtn.gameObject.SetActive(false);
			UISoundMgr.instance.PlayMatchSuccessSound();

			// The string overload only stops coroutines started by name, which matches the
			// StartCoroutine("waitForCancelMatch") call, so a cancel in progress is stopped once
			// the match is found.
			StopCoroutine("waitForCancelMatch");
			StartCoroutine(ChangeToCountDown());

			// Ladder matches charge the fee in the currency chosen by feeType: 0 through
			// ManualManager, 1 Gold, 2 Diamonds; any other value charges nothing.
			if(pvpMode == PVPMODE.ladder){
				// pay pvp fee
				if(PVPOptionMgr.instance.feeType == 0){
					ManualManager.Instance.SubtractManual(PVPOptionMgr.instance.feeValue);
				}
				else if(PVPOptionMgr.instance.feeType == 1){
					AccountInformation.GetInstance().Gold = -PVPOptionMgr.instance.feeValue;
				}
				else if(PVPOptionMgr.instance.feeType == 2){
					AccountInformation.GetInstance().Diamonds = -PVPOptionMgr.instance.feeValue;
				}
			}
			else{
				CountdownEvent(false);
			}
		}
		else if (state == ROOMSTATE.countDown){
			StartCoroutine("ForStartGame");
		}
		else if (state == ROOMSTATE.loading) {

		} 
	}

	// PVP Scene -> Room Scene
	public void EnterNormalRoom(bool isOwner){
		isRoomOwner = isOwner;
		pvpMode = PVPMODE.normal;
		RoomState = ROOMSTATE.readyMatch;
	}

	public void EnterLadderRoom(){
		isRoomOwner = false;
		pvpMode = PVPMODE.ladder;
		
		RoomState = ROOMSTATE.isMatching;
	}

	public void ExitRoom(){
		RoomState = ROOMSTATE.empty;
		KBEMgr.Instance.reqEnterScene(0, -1);	
	}

	void CompleteMatch(){
		RoomState = ROOMSTATE.completeMatch;
		// Runs after the state change in every mode, so a ladder match with feeType 0 calls
		// SubtractManual twice.
		ManualManager.Instance.SubtractManual(3);
	}

	IEnumerator ChangeToCountDown(){
		yield return new WaitForSeconds(2f);
		RoomState = ROOMSTATE.countDown;
	}

	// Button callback
	public void MatchPlayerBtnClick(){
		RoomState = ROOMSTATE.isMatching;
		FriendManager.instance.ReqMatchPlayer(KBEMgr.Instance.PVPSystem.MasterDBID,0);
	}
	void CancelMatchBtnClick(){
		StartCoroutine("waitForCancelMatch");
	}
	IEnumerator waitForCancelMatch(){
		UIHintManager.instance.CreateHint("正在取消匹配……");
		cancelMatchBtn.enabled = false;
		// The clipped overlay sprite is shown full-size, then swept away while the cancel is
		// pending.
		tk2dClippedSprite cdSprite = cancelMatchBtn.transform.FindChild("CDSprite").GetComponent<tk2dClippedSprite>();
		cdSprite.ClipRect = new Rect(0f,0f,1f,1f);
		cdSprite.renderer.enabled = true;
			 
		Rect InitClipRect = new Rect(0f,0f,1f,1f);
		// Each frame moves the clip rect left by 0.02, so after 50 frames x reaches -1 and the
		// overlay has fully slid out.
		for(int i=0; i<50; i++){
			InitClipRect.x -= 0.02f;
			cdSprite.ClipRect = InitClipRect;
			yield return 1;
		}
		cdSprite.renderer.enabled = false;

		// change to readyMatch
		if(pvpMode == PVPMODE.normal){
			RoomState = ROOMSTATE.readyMatch;
			// The second argument is 1 here and 0 when matching starts in MatchPlayerBtnClick.
			FriendManager.instance.ReqMatchPlayer(KBEMgr.Instance.PVPSystem.MasterDBID,1);
		}
		else if(pvpMode == PVPMODE.ladder){
			RoomState = ROOMSTATE.empty;
			UISceneManager.Instance.BackBtnClick();
			EnterMatchState(false);
			KBEMgr.Instance.reqLeavePvpTeam();
		}
		// The button stays disabled for the whole sweep, so repeated taps cannot start another
		// cancel.
		cancelMatchBtn.enabled = true;
	}

	void ChangeMapBtnClick(){
		if (!isChangeMap) {
			UIHintManager.instance.CreateHint ("尚未开启此功能！");
		} else {
			UIHintManager.instance.CreateHint("功能正在建设中……");
		}
	}
	void InviteFriendBtnClick(){
		FriendPanelControl.instance.SetPanel((int)FRIENDPANEL.FRIEND_INVITE, true);
		FriendManager.instance.IsInviting = true;
	}
	public void RefuseExitHint(){
		if (RoomState == ROOMSTATE.isMatching) {
			UIHintManager.instance.CreateHint ("正在匹配，无法退出房间！", new Vector3(0f, 0.5f, -1f), Space.World);
		} else if (RoomState == ROOMSTATE.completeMatch || RoomState == ROOMSTATE.countDown || RoomState == ROOMSTATE.loading) {
			UIHintManager.instance.CreateHint ("比赛即将开始，无法退出房间！", new Vector3(0f, 0.5f, -1f), Space.World);
		}
	}
	void CountdownStateExitHint(){
		UIHintManager.instance.CreateHint ("正在倒计时，无法取消准备！", new Vector3(0f, 0.5f, -1f), Space.World);
	}

	void EnterMatchState(bool isEnter){
		Transform currencyBarTransform = UpBarManager.instance.currencyBar;
		Transform chatPanelTransform = ChatMsgPanel.instance.transform;

        // The back button shows only in a normal room that is not matching; ladder rooms never
        // show it here.
        UpBarManager.instance.BackBtn.gameObject.SetActive(!isEnter && pvpMode == PVPMODE.normal);
		if(isEnter){
			currencyBarTransform.localPosition = new Vector3(currencyBarTransform.localPosition.x, 1, currencyBarTransform.localPosition.z);
			chatPanelTransform.localPosition = Vector3.left * 5f;
			UpBarManager.instance.ShowSceneName("正在匹配玩家……");
		}
		else{
			currencyBarTransform.localPosition = new Vector3(currencyBarTransform.localPosition.x, -0.3f, currencyBarTransform.localPosition.z);
			chatPanelTransform.localPosition = Vector3.zero;
			if(pvpMode == PVPMODE.normal){
				UpBarManager.instance.ShowSceneName("好友战");
			}
		}
	}

	//倒计时
	public void CountdownEvent(bool isCount){
		countDownText.renderer.enabled = isCount;
		if (isCount) {
			StartCoroutine("Countdown");
		} else {
			StopCoroutine("Countdown");
		}
	}
	IEnumerator Countdown(){
		// Eleven iterations show 10 down to 0 seconds, one per second; the last text stays after
		// the coroutine ends.
		for(int i = 0; i<11 ; i++){
			countDownText.text = string.Format("预计匹配时间：{0}秒", 10-i);
			yield return new WaitForSeconds(1f);
		}
	}
	IEnumerator ForStartGame(){
		yield return new WaitForSeconds(0.1f);
		StartGame();
	}
	void StartGame(){
		RoomState = ROOMSTATE.loading;
		if(pvpMode == PVPMODE.normal){
			// The game mode is stored in GlobalData before the load, so the next scene can see
			// which mode to run.
			GlobalData.gameModeType = GameModeType.PVPNormal;
		}
		else if(pvpMode == PVPMODE.ladder){
			GlobalData.gameModeType = GameModeType.PVPLadder;
		}
		GlobalData.LoadLevel("PVPLoadingScene", "GameScene");
	}

	//	trigger character click
	public void TriggerCharacterClick(int receiver, int animIndex, int tapIndex){
		// Single-digit arguments make an 8-character tag, e.g. 2, 3, 1 gives ":/CC_231", which
		// RoomChatBubble reads one digit at a time.
		ChatControl.instance.CharacterClickSend(":/CC_"+receiver+animIndex+tapIndex);
	}
	//  character click response
	public void ReceiveCharacterClick(int receiver, int animIndex, int tapIndex){
		// receiver is used as the index of the room player whose character plays the animation.
		RoomPlayerManager.instance.GetRoomPlayerObj(receiver).roleObj.ChangeAnimation(animIndex, true, tapIndex);
	}
}
