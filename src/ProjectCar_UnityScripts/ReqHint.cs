/*
 * A request bar for friend requests or game invites. It slides in on Start, and either accept or
 * refuse sends the matching response for dbID. The bar then slides out and is destroyed after 0.5
 * s, the length of the slide.
 */
using UnityEngine;
using DG.Tweening;

public class ReqHint : MonoBehaviour {
	public TextMesh msgText;
	public tk2dUIItem acceptBtn, refuseBtn;
	public ReqHintManager.ReqType reqType;
	string _reqerName;
	public long dbID;
	public string reqerName {
		get {
			return _reqerName;
		}
		// The text depends on reqType, so reqType must be set before this name.
		set {
			_reqerName = value;
			if(reqType == ReqHintManager.ReqType.AddFriend) {
				msgText.text = "<color=#FF6347>" + _reqerName + "</color> 请求添加好友";
			}else if(reqType == ReqHintManager.ReqType.InviteFriend) {
				msgText.text = "<color=#FF6347>" + _reqerName + "</color> 邀请您一起游戏";
			}
		}
	}
	
	void OnEnable () {
		acceptBtn.OnClick += AcceptBtnClick;
		refuseBtn.OnClick += RefuseBtnClick;
	}
	void OnDisable () {
		acceptBtn.OnClick -= AcceptBtnClick;
		refuseBtn.OnClick -= RefuseBtnClick;
	}
	
	void Start () {
		UISoundMgr.instance.PlayNewHintSound ();
		ShowReqBar(true);
	}
	
	void ShowReqBar(bool isShow){
		float distance = 3.6f;
		float time = 0.5f;
		if(isShow) {
			Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutExpo, time, Vector3.left * distance, gameObject, false);
		}else {
			Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutExpo, time, Vector3.right * distance, gameObject, false);
			ReycleSelf();
		}
	}
	
	void ReycleSelf() {
		Destroy(gameObject, 0.5f);
	}
	
	/// <summary>
	/// Accepting sends 1 for a friend request and 2 for an invite.
	/// </summary>
	void AcceptBtnClick() {
		UISoundMgr.instance.PlayerBtnSound();
		if(reqType == ReqHintManager.ReqType.AddFriend) {
			FriendApplyManager.instance.ResponseAddFriendReq(dbID, 1);
		}else if(reqType == ReqHintManager.ReqType.InviteFriend) {
			FriendManager.instance.ReqAcceptFriendInvite(dbID, 2);
		}
		ShowReqBar(false);
	}
	
	void RefuseBtnClick() {
		UISoundMgr.instance.PlayerBtnSound();
		if(reqType == ReqHintManager.ReqType.AddFriend) {
			FriendApplyManager.instance.ResponseAddFriendReq(dbID, 0);
		}else if(reqType == ReqHintManager.ReqType.InviteFriend) {
			// Refusing an invite sends code 3 only when ManualManager.IsSubtractManual(3) returns
			// true; the bar closes either way.
			if(ManualManager.Instance.IsSubtractManual(3)) {
				FriendManager.instance.ReqAcceptFriendInvite(dbID, 3);
			}
		}
		ShowReqBar(false);
	}
}
