/*
 * Handles the server's finished-missions event. An empty list loads first-checkpoint data;
 * otherwise the list sets checkpoint progress in LoadingSaveData.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
 
public class KBEMission : KBEBase
{
	public KBEMission()
    {
    }
	 
	public override void InstallEvents()
    {
		KBEngine.Event.registerOut("onFinishedMissions", this, "onFinishedMissions");
    }
	
	//已经完成的任务列表
	public void onFinishedMissions(List<object> missions)
    {
		if(missions.Count == 0)
		{
			LoadingSaveData.GetInstance().LoadingFristCheckPointDynamicData();
		}
		else
		{
			LoadingSaveData.GetInstance().SetCheckLevel(missions);
		}
    }

}
