/*
 * Drives the PVP loading screen. It loads the target scene asynchronously with activation held
 * back and advances a displayed percentage by one step per frame toward the real progress. Every
 * half second it reports this player's percentage to the server as a room event, plus the
 * percentage of each robot when this client owns the room. The scene is activated only after
 * PVPSystem raises PVPLoadFinish. Start reads the owner flag and robot data from
 * PVPLoadCreateCharacter.instance, which that script sets in its Awake.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class PVPLoading_zh : MonoBehaviour {
   
    private AsyncOperation async = null;

    private int progress = 0;
    private int displayProgress = 0;
    private int unrealProgress = 0;
    private long dbidOfme;

    private bool isMaster;

    List<long> robotDBID = new List<long>();

    Vector3[] playerProgress = new Vector3[4];

    void OnEnable()
    {
        PVPSystem.PVPLoadFinish += this.PVPLoadFinish;
    }

    void OnDisable()
    {
        PVPSystem.PVPLoadFinish -= this.PVPLoadFinish;
    }

	void Start () 
	{
        dbidOfme = KBEMgr.Instance.GetDBID();
        if (GlobalData.TargetLoadLevelName == "GameScene")
        {
            if (GlobalData.gameModeType != GameModeType.None)
            {
                TemporaryData.GetInstance().GetBouns();
            }
            KBEngine.Event.registerOut("onLeaveRoom", this, "onLeaveRoom");
        }

        StartCoroutine(loadScene());

        GlobalData.network.Clear();

        isMaster = PVPLoadCreateCharacter.instance.GetRoomOwner();

        // Only the room owner reports robot progress; other clients keep an empty list.
        if(isMaster)
            robotDBID = PVPLoadCreateCharacter.instance.GetRobotDBID();

        StartCoroutine(SendProgressToSvr());
	}

    void OnDestroy()
    {
        KBEngine.Event.deregisterOut(this);
    }

	/// <summary>
    /// 玩家退出
    /// </summary>
    /// <param name="plot"></param>
    public void onLeaveRoom(uint plot)
    {
        // Slots of leaving players are collected in GlobalData.network without duplicates. Start
        // clears that list when loading begins.
        if(!GlobalData.network.Contains((int)plot))
            GlobalData.network.Add((int)plot);
    }

    IEnumerator loadScene()
    {
        if (GlobalData.TargetLoadLevelName != null)
        {
            async = Application.LoadLevelAsync(GlobalData.TargetLoadLevelName);
            async.allowSceneActivation = false;
            // While activation is held back, Unity's load progress stops at 0.9, so the loop exits
            // there and the displayed value is then run up to 100.
            while (async.progress < 0.9f)
            {
                progress = (int)(async.progress * 100);
                while (displayProgress < progress)
                {
                    displayProgress++;
                    yield return new WaitForEndOfFrame();
                }
                yield return null;
            }
            progress = 100;
            while (displayProgress < progress)
            {
                displayProgress++;
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            //测试loading界面代码
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator SendProgressToSvr()
    {
        yield return new WaitForSeconds(0.1f);
        while (displayProgress <= 100)
        {
            // The payload is "dbid,percent", the same comma-separated form that GetPlayerProgress
            // parses. Reports go out every 0.5 seconds until a report of 100 has been sent, then
            // the loop stops.
            MonoSingleton<KBEMgr>.Instance.reqTriggerRoomEvent(9, -1, 0, dbidOfme + "," + displayProgress, -1);
            for (int i = 0; i < robotDBID.Count;i++ )
            {
                MonoSingleton<KBEMgr>.Instance.reqTriggerRoomEvent(9, 0, 0, robotDBID[i] + "," + displayProgress, -1);
            }
                

            if (displayProgress == 100) break;
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void PVPLoadFinish()
    {
        StartCoroutine(WaitForSceneActivation());
    }

    IEnumerator WaitForSceneActivation()
    {
        yield return new WaitForSeconds(0.6f);
        async.allowSceneActivation = true;
    }

    
}
