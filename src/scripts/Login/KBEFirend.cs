/*
 * Receives friend-related server events through the KBEngine event system and passes their
 * payloads to the static FriendSystem; incoming notes go to ChatSystem instead. InstallEvents must
 * run before the server sends these events, because each handler is bound only through its
 * method-name string. Init resets FriendSystem and is also called from KBEMgr when the connection
 * drops. Of the handlers that carry an error code, only the list-add handler checks it before
 * forwarding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;
 
public class KBEFriend : KBEBase
{
	public KBEFriend()
    {
    }
	 
	public override void InstallEvents()
    {	
		// Each registration binds an event name to the public method of the same name on this
		// object, so renaming a handler means changing its string as well.
		KBEngine.Event.registerOut("onFriendRecvBeAddResp", this, "onFriendRecvBeAddResp");
        KBEngine.Event.registerOut("onFriendAcceptResp", this, "onFriendAcceptResp");
        KBEngine.Event.registerOut("onFriendListResp", this, "onFriendListResp");
        KBEngine.Event.registerOut("onFriendDelResp", this, "onFriendDelResp");
        KBEngine.Event.registerOut("onFriendListRemoveResp", this, "onFriendListRemoveResp");
        KBEngine.Event.registerOut("onFriendListAddResp", this, "onFriendListAddResp");
        KBEngine.Event.registerOut("onFriendStatus", this, "onFriendStatus");

		KBEngine.Event.registerOut("onFriendSendNoteResp", this, "onFriendSendNoteResp");
		KBEngine.Event.registerOut("onFriendRecvNoteResp", this, "onFriendRecvNoteResp");
		KBEngine.Event.registerOut("onFriendResearchReqResp", this, "onFriendResearchReqResp");
    }

	public void Init()
	{
		FriendSystem.Init();
	}

	public void onFriendRecvBeAddResp(List<object> resp)
	{
		// Each element goes to FriendSystem.OnApplyFriendReq separately and in list order; an
		// empty list does nothing.
		for(int i = 0; i < resp.Count; i ++)
		{
			FriendSystem.OnApplyFriendReq(resp[i]);
		}
	}

	public void onFriendAcceptResp(Int64 dbid, Int32 error)
	{
	}

	public void onFriendListResp(List<object> friends, Int32 error)
	{
		for(int i = 0; i < friends.Count; i ++)
		{
		}
		FriendSystem.onFriendListResp(friends);
	}

	public void onFriendDelResp(Int64 dbid, Int32 error)
	{
		Debug.Log("onFriendDelResp error : " + error);
	}

	public void onFriendListRemoveResp(Int64 dbid)
	{
		Debug.Log("Account.onFriendListRemoveResp dbid:" + dbid);
		FriendSystem.onFriendListRemoveResp(dbid);
	}

	public void onFriendListAddResp(List<object> friends, Int32 error)
	{
		Debug.Log("Account.onFriendListAddResp error : " + error);
		// Zero means success, and only then is the added list forwarded; any other code is only
		// logged.
		if(error == 0)
		{
			FriendSystem.onFriendListAddResp(friends);
		}
		else
		{
			Debug.Log("Account.onFriendListAddResp error : " + error);
		}
	}

	public void onFriendStatus(Int64 dbid, Int32 state)
	{
		Debug.Log("onFriendStatus dbid : " + dbid + ", state : " + state);
		FriendSystem.onFriendStatus(dbid, state);
	}

	public void onFriendRecvNoteResp(Dictionary<string, object> note)
	{
		// The note is serialized to JSON only for the log line; ChatSystem receives the original
		// dictionary.
		Debug.Log("onFriendRecvNoteResp note : " + Json.Serialize(note));
		ChatSystem.onReceiveMessageFromFriend(note);
	}

	public void onFriendSendNoteResp(Int32 error)
	{
		Debug.Log("onFriendSendNoteResp error : " + error);
	}

	public void onFriendResearchReqResp(List<object> items)
	{
		Debug.Log("Account::onFriendResearchReqResp count : " + items.Count);
        // The search results are passed on as received, so an empty result list still triggers the
        // search callback.
        FriendSystem.TriggerOnSearchFriend(items);
	}
}
