/*
 * Handles the server's costume list by logging it as JSON, then loading costume save data when the
 * list is empty or passing the list to SetCostume otherwise.
 */
using UnityEngine;
using KBEngine;
using System.Collections.Generic;
using MiniJSON;
using SLua;

[CustomLuaClass]
public class KBECostume : KBEBase
{
	public KBECostume ()
	{
		;
	}
	
	override public void InstallEvents()
	{
		KBEngine.Event.registerOut("onCostumeList", this, "onCostumeList");
	}
	
	public void onCostumeList(List<object> costumes)
	{
		Debug.Log("onCostumeList : " + Json.Serialize(costumes));
		if(costumes.Count == 0)
		{
			LoadingSaveData.GetInstance().LoadingCostumsSaveData();
		}else
		{
			LoadingSaveData.GetInstance().SetCostume(costumes);
		}
	}
}
