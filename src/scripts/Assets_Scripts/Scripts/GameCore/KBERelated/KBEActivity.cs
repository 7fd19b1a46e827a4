/*
 * Receives activity events from KBEngine: it passes the activity list to PrmDataSystem and logs
 * update results.
 */
using UnityEngine;
using KBEngine;
using System.Collections.Generic;
using MiniJSON;
using SLua;

[CustomLuaClass]
public class KBEActivity : KBEBase
{
	public KBEActivity ()
		: base()
	{
		;
	}
	
	override public void InstallEvents()
	{
		// The third argument names the handler method on this object, so it must match the method
		// names below.
		KBEngine.Event.registerOut("onActivityInfoReq", this, "onActivityInfoReq");
		KBEngine.Event.registerOut("onUpdateActivityData", this, "onUpdateActivityData");
	}
	
	public void onActivityInfoReq(List<object> activitys)
	{
		Debug.Log("activity count " + activitys.Count);
		PrmDataSystem.onActivityInfoReq(activitys);
	}

	
	public void onUpdateActivityData(long activityID, int errorcode)
	{
		Debug.Log("activityID " + activityID + ", errorcode : " + errorcode);
	}
}
