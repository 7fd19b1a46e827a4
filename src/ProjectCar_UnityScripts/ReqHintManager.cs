/*
 * Spawns pooled request bars for friend requests and game invites, stacking each new bar 1 unit
 * above the last one while that bar is active.
 */
using UnityEngine;

public class ReqHintManager : MonoBehaviour {
	public ReqHint reqPre;
	private ReqHint tempReq;
	private float ReqPosY;
	
	private Vector3 createPos;
	public static ReqHintManager instance;
	
	public enum ReqType {
		AddFriend,
		InviteFriend
	}
	void Awake() {
		instance = this;
		reqPre.CreatePool();
		createPos = new Vector3(1.8f, -1.5f, -2f);
	}
	
	public void AddFriendReq(string reqerName, long dbID) {
		// The position is read from the previous bar before tempReq is replaced. With no bar
		// active the first starts at -1.5, and later ones go to -0.5, 0.5 and so on.
		if(tempReq == null || !tempReq.gameObject.activeSelf) {
			ReqPosY = -1.5f;
		}else {
			ReqPosY = tempReq.transform.localPosition.y + 1f;
		}
		tempReq = reqPre.Spawn();
		tempReq.transform.SetParent(transform);
		// reqType is set before reqerName because the name setter picks its text by type.
		tempReq.reqType = ReqType.AddFriend;
		tempReq.reqerName = reqerName;
		tempReq.dbID = dbID;
		createPos.y = ReqPosY;
		tempReq.transform.localPosition = createPos;
	}
	
	public void InviteFriendReq(string reqerName, long dbid) {
		if(tempReq == null || !tempReq.gameObject.activeSelf) {
			ReqPosY = -1.5f;
		}else {
			ReqPosY = tempReq.transform.localPosition.y + 1f;
		}
		tempReq = reqPre.Spawn();
		tempReq.transform.SetParent(transform);
		tempReq.reqType = ReqType.InviteFriend;
		tempReq.reqerName = reqerName;
		tempReq.dbID = dbid;
		createPos.y = ReqPosY;
		tempReq.transform.localPosition = createPos;
	}
}
