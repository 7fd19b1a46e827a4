/*
 * Acts as the single hub for one KBEngine account session. It lazily creates the per-feature event
 * handlers, registers their events, and forwards UI requests to the Account entity. Setup must run
 * first: it creates the tomato helper and calls InstallEvents, which registers every handler plus
 * the disconnect callback. Server requests and property getters all go through Player, which is
 * cached until a disconnect clears it, so requests without a player are dropped and getters return
 * null or -1. It also extrapolates a server clock and watches connectivity through Update and a
 * retry coroutine. After a 60-second outage, or after a long pause, it sends the game back to
 * LoginScene.
 */
using UnityEngine;
using System.Collections;
using KBEngine;
using System;
using System.Collections.Generic;
using LORVOTEC = TJSDK;
public class KBEMgr : MonoSingleton<KBEMgr>
{
	private KBEngine.Account mPlayer;
	
	protected KBECharacter mCharacterSystem;
	/// <summary>
	/// Each feature handler is created on first access by the null-coalescing getter and then
	/// reused; InstallEvents is normally the first place that touches them.
	/// </summary>
	public KBECharacter CharacterSystem {  get {return mCharacterSystem ?? (mCharacterSystem = new KBECharacter());}}

	protected KBECostume mCostumeSystem;
	public KBECostume CostumeSystem {  get {return mCostumeSystem ?? (mCostumeSystem = new KBECostume());}}

	protected KBEFriend mFriendSystem;
	public KBEFriend FriendSystem {  get {return mFriendSystem ?? (mFriendSystem = new KBEFriend());}}
	
	protected KBEMission mMissionSystem;
	public KBEMission MissionSystem {  get {return mMissionSystem ?? (mMissionSystem = new KBEMission());}}

	protected KBEMount mMountSystem;
	public KBEMount MountSystem {  get {return mMountSystem ?? (mMountSystem = new KBEMount());}}

	protected KBEPlayer mPlayerSystem;
	public KBEPlayer PlayerSystem {  get {return mPlayerSystem ?? (mPlayerSystem = new KBEPlayer());}}
	
	protected KBEPVP mPVPSystem;
	public KBEPVP PVPSystem {  get {return mPVPSystem ?? (mPVPSystem = new KBEPVP());}}
	 
	protected KBERank mRankSystem;
	public KBERank RankSystem {  get {return mRankSystem ?? (mRankSystem = new KBERank());}}

    protected KBEMail mMailSystem;
    public KBEMail MailSystem { get { return mMailSystem ?? (mMailSystem = new KBEMail()); } }

	protected KBEActivity mActivitySystem;
	public KBEActivity ActivitySystem { get { return mActivitySystem ?? (mActivitySystem = new KBEActivity()); } }

	public KBEngine.Account Player
	{
		get
		{
			// The lookup is cached once it succeeds. While the app has no player, or the player is
			// not an Account, every access repeats the lookup. onDisableConnect clears the cache.
			if (mPlayer == null)
				mPlayer = KBEngineApp.app.player() as KBEngine.Account;

			return mPlayer;
		}
	}

	public TomatoTools tomato;
	
	/// <summary>
	/// PassTime holds the whole seconds of realtimeSinceStartup at the moment NetTime was last set,
	/// and netTime holds the value that was set.
	/// </summary>
	private int PassTime;
	private int netTime;
	public int NetTime
	{
		// Extrapolates from the last set value by whole elapsed seconds. For example, set to 1000
		// at 20.7 s (PassTime 20) and read at 25.3 s, it gives 1000 + 25 - 20 = 1005.
		get{return netTime + (int)Time.realtimeSinceStartup - PassTime;}
		set{
			netTime = value;
			PassTime = (int)Time.realtimeSinceStartup;
		}
	}

	public void Setup()
	{
		// Calling Setup again replaces the tomato instance and repeats every event registration.
		tomato = new TomatoTools();
		InstallEvents();
	}

	public void InstallEvents()
	{
		Debug.Log("InstallEvents");
		CharacterSystem.InstallEvents();

		CostumeSystem.InstallEvents();
		FriendSystem.InstallEvents();
		MissionSystem.InstallEvents();
		MountSystem.InstallEvents();
		PlayerSystem.InstallEvents();
		PVPSystem.InstallEvents();
		RankSystem.InstallEvents();
        MailSystem.InstallEvents();
		ActivitySystem.InstallEvents();

		// The manager itself listens only for this event; feature events go to the handler
		// objects.
		KBEngine.Event.registerOut("onDisableConnect", this, "onDisableConnect");
	}

	public void onDisableConnect()
	{
		MyDebug.LogError("disable, disconnect.");
		// This removes only listeners whose target is this manager, so the feature handlers stay
		// registered. A later disconnect is not seen until InstallEvents runs again. Clearing
		// mPlayer forces a fresh lookup on the next Player access.
		KBEngine.Event.deregisterOut(this);
		mPlayer = null;
		FriendSystem.Init();
	}
	
	void OnDestroy()
	{
		// Unity calls this on destruction; removing this object's listeners stops the event system
		// from invoking a destroyed component.
		KBEngine.Event.deregisterOut(this);
	}

	public void reqFriendAdd(Int64 dbid)
	{
		// Each request wrapper in this class uses the same guard: it forwards only when Player is
		// non-null, and otherwise drops the call without error or retry.
		if(Player != null)
		{
			Player.reqFriendAdd(dbid);
		}
	}
	
	public void reqFriendAccept(Int64 dbid)
	{
		if(Player != null)
		{
			Player.reqFriendAccept(dbid);
		}
	}
	
	public void reqFriendReject(Int64 dbid)
	{
		if(Player != null)
		{
			Player.reqFriendReject(dbid);
		}
	}
	
	public void reqFriendDel(Int64 dbid)
	{
		if(Player != null)
		{
			Player.reqFriendDel(dbid);
		}
	}
	
	public void reqFriendSendNote(Int64 dbid, string text)
	{
		if(Player != null)
		{
			Player.reqFriendSendNote(dbid, text);
		}
	}

	public void reqFriendReadNote(Int64 dbid)
	{
		if(Player != null)
		{
			Player.reqFriendReadNote(dbid);
		}
	}

	public void reqFriendBless(Int64 dbid)
	{
		if(Player != null)
		{
			Player.reqFriendBless(dbid);
		}
	}

	/// <summary>
	/// dbid defaults to 0 so that a search can be made by name alone. The Account call takes dbid
	/// first, the reverse of this signature.
	/// </summary>
	public void reqFriendResearch(string name, Int64 dbid = 0)
	{
		Debug.Log("reqFriendResearch dbid " + dbid + ", name : " + name);
		if(Player != null)
		{
			Player.reqFriendResearch(dbid, name);
		}
	}

	public void reqTriggerRoomEvent(int eventID, int botID, int flag, string param, int onlyID)
	{
		if (Player != null) {
			Player.reqTriggerRoomEvent (eventID, botID, flag, param, onlyID);
		}
	}
	
	public void reqTriggerEvent(int eventID, int botID,int flag, string param)
	{
		if(Player != null)
		{
			Player.reqTriggerEvent(eventID, botID, flag, param);
		}
	}

	public void reqEnterScene(int scene, int type)
	{
		if(Player != null)
		{
			Player.reqEnterScene(scene, type);
		}
	}

	public void reqAddFriendToTeam(Int64 dbid)
	{
		if (Player != null) {
			Player.reqAddFriendToTeam (dbid);
		}
	}

	public void reqSubFriendToTeam(Int64 dbid)
	{
		if (Player != null) {
			Player.reqSubFriendToTeam (dbid);
		}
	}

	public void reqResFriendInvite(int msgID, Int64 dbid)
	{
		if(Player != null)
		{
			Player.reqResFriendInvite (msgID, dbid);
		}
	}

	public void reqLeaveTeam(Int64 dbid)
	{
		if(Player != null)
		{
			Player.reqLeaveTeam (dbid);
		}
	}

	public void reqChangeTeamState(int state)
	{
		if(Player != null)
		{
			Player.reqChangeTeamState (state);
		}
	}

	public void reqMatch(Int64 dbid, int status)
	{
		if(Player != null)
		{
			Player.reqMatch (dbid, status);
		}
	}

	public void reqLeavePvpTeam()
	{
		if(Player != null)
		{
			Player.reqLeavePvpTeam();
		}
	}

	/// <summary>
	/// 读取玩账号信息
	/// </summary>
	/// <returns>The name.</returns>
	public string GetName()
	{
		string ret = null; 
		if (Player != null) {
			// Name and signature pass through StringToUniCode.FromUnicodeString before they are
			// returned; headImg is returned as its ToString form.
			ret = Player.getDefinedPropterty("name").ToString ();
            ret = StringToUniCode.FromUnicodeString(ret);
		}
		return ret;
	}

	public Int64 GetDBID()
	{
		// -1 is the no-player result for this and every numeric getter below. Convert accepts
		// whatever numeric type the property holds.
		Int64 ret = -1;
		if (Player != null) {
			ret = Convert.ToInt64(Player.getDefinedPropterty("dbid"));
		}
		return ret;
	}

	public string GetHeadImg()
	{
		string ret = null; 
		if (Player != null) {
			ret = Player.getDefinedPropterty("headImg").ToString ();
		}
		return ret;
	}

	public string GetSignature()
	{
		string ret = null; 
		if (Player != null) {
			ret = Player.getDefinedPropterty("signature").ToString ();
            ret = StringToUniCode.FromUnicodeString(ret);
		}
		return ret;
	}

	public int GetGold()
	{
		int ret = -1;
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("gold"));
		}
		return ret;
	}

	public int GetDiamond()
	{
		int ret = -1; 
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("diamond"));
		}
		return ret;
	}

	public int GetEnergy()
	{
		int ret = -1; 
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("energy"));
		}
		return ret;
	}

	public int GetLevel()
	{
		int ret = -1; 
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("level"));
		}
		return ret;
	}

	public int GetExp()
	{
		int ret = -1; 
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("exp"));
		}
		return ret;
	}

	public int GetPvpCredit()
	{
		int ret = -1; 
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("pvpCredit"));
		}
		return ret;
	}

	public int GetCupNum()
	{
		int ret = -1;
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("cupNum"));
		}
		return ret;
	}

	public int GetPermission()
	{
		int ret = -1; 
		if (Player != null) {
			ret = Convert.ToInt32(Player.getDefinedPropterty("permission"));
		}
		return ret;
	}
	
	//角色信息
	public void reqUpdatePlayerInfo(string name, string city, string headImg, string signature, int gender = -1)
	{
		if (Player != null) {
			// gender defaults to -1 and is passed second to the Account call, so the argument
			// order differs from this signature.
			Player.reqUpdatePlayerInfo (name, gender, city, headImg, signature);
		}
	}

	//请求消耗金币
	public void reqUseGold(int value, int final)
	{
		if (Player != null) {
			// value and final are forwarded unchanged; nothing is checked or cached locally, and
			// the getters above read the entity's properties directly.
			Player.reqUseGold (value, final);
		}
	}
	
	//请求消耗宝石
	public void reqUseDiamond(int value, int final)
	{
		if (Player != null) {
			Player.reqUseDiamond (value, final);
		}
	}
	//请求消耗体力
	public void reqUseEnergy(int value, int final)
	{
		if (Player != null) {
			Player.reqUseEnergy (value, final);
		}
	}
	
	//请求消耗经验
	public void reqAddExp(int value, int final)
	{
		if (Player != null) {
			Player.reqAddExp (value, final);
		}
	}
	
	//请求消耗竞技币
	public void reqAddPvpCredit(int value, int final)
	{
		if (Player != null) {
			Player.reqAddPvpCredit (value, final);
		}
	}
	
	//请求消耗奖杯
	public void reqAddCupNum(int value, int final)
	{
		if (Player != null) {
			Player.reqAddCupNum (value, final);
		}
	}
	
	//请求更新选择的装备  类型1角色 2坐骑
	public void reqUpdateSelectedItem(int type, int id)
	{
		if (Player != null) {
			Player.reqUpdateSelectedItem (type, id);
		}
	}

	//请求角色特殊数据
	public void reqSpecialData(string info)
	{
		if (Player != null) {
			Player.reqSpecialData (info);
		}
	}

	//请求当前时间
	public void reqCurrentTime()
	{
		if (Player != null) {
			Player.reqCurrentTime ();
		}
	}
	
	//聊天请求
	public void reqSendMessage(int channel, Int64 dbid, string message)
	{
		if (Player != null) {
			Player.reqSendMessage (channel, dbid, message);
		}
	}
	
	//退出请求
	public void reqLogout()
	{
		Debug.Log("reqLogout");
		if (Player != null) {
			Player.reqLogout ();
		}
		// The SDK logout is scheduled one second later even when there is no player. Invoke finds
		// QudaoLogout by name, so the method must keep that name on this component.
		Invoke("QudaoLogout", 1);
	}
	
	public void QudaoLogout()
	{
		// The SDK logout runs only when GlobalData.loadMode is LoginMode.Qudao.
		if(GlobalData.loadMode == LoginMode.Qudao)
		{
			MonoSingleton<LORVOTEC>.Instance.YiJieSDK.Logout();
		}
	}
	
	public void reqUpdateTaskInfo(int cid, string info)
	{
		if (Player != null) {
			Player.reqUpdateTaskInfo (cid, info);
		}
	}
	
	public void reqUpdateHasPropInfo(int cid, string info)
	{
		if (Player != null) {
			Player.reqUpdateHasPropInfo (cid, info);
		}
	}

	//请求更新角色
	public void reqUpdateCharacterInfo(int id, string info, RoleAttribute attribute = null)
	{
		if (Player != null) {
			Player.reqUpdateCharacterInfo (id, info);
		}
		// The collector report does not depend on the player check, so it is sent even with no
		// player; level_skill is serialized to JSON for it.
		if (attribute != null) {
			MonoSingleton<LORVOTEC>.Instance.Collector.OnCharacterInfo(attribute.baseCharacterID.ToString(),
				attribute.level.ToString(),
				MiniJSON.Json.Serialize(attribute.level_skill));
		}
	}

	public void reqUpdateMountInfo(int id, string info, MountData mountData = null)
	{
		if (Player != null) {
			Player.reqUpdateMountInfo (id, info);
		}

		// As with characters, the mount report is sent whenever mountData is given, whether or not
		// a player exists.
		if (mountData != null) {
			MonoSingleton<LORVOTEC>.Instance.Collector.OnMountInfo(mountData.mountId.ToString(),
				mountData.level.ToString(),
				mountData.skillLevel.ToString());
		}
	}

	public void reqUpdateMountEggs(string info)
	{
		if (Player != null) {
			Player.reqUpdateMountEggs (info);
		}
	}
	
	public void reqUpdateCostumeInfo(int type, int value, int info)
	{
		if (Player != null) {
			Player.reqUpdateCostumeInfo (type, value, info);
		}
	}
	
	public void reqUpdateMissionInfo(int id, string info)
	{
		if (Player != null) {
			Player.reqUpdateMissionInfo (id, info);
		}
	}
	
	public void reqUpdateRank(int rankType, int score)
	{
		if (Player != null) {
			Player.reqUpdateRank (rankType, score);
		}
	}

	public void reqGetRankData(int rankType, int userType, int timeType)
	{
		if (Player != null) {
			Player.reqGetRankData (rankType, userType, timeType);
		}
	}

    public void reqMailRead(Int64 mailid)
    {
        if (Player != null)
        {
            Player.reqMailRead(mailid);
        }
    }

	public void reqUpdateActivityData(long aid, int state, string userdata)
	{
		if (Player != null)
		{
			Player.reqUpdateActivityData(aid, state, userdata);
		}
	}
	public void StartLoadNextSence()
	{
		// The server time request is sent before the one-second wait, which gives the reply a
		// chance to arrive before the scene changes.
		reqCurrentTime();
		StartCoroutine("OnLoadingNextSence");
	}
	
	IEnumerator OnLoadingNextSence()
	{
		yield return new WaitForSeconds(1f);

		// When isNewPlayer_practise is 1, the globals are set so that the loading scene continues
		// to GameScene with the Forest theme and no mode. Otherwise GlobalData.LoadLevel passes
		// UIScene as the target.
		if(AccountInformation.GetInstance().isNewPlayer_practise == 1)
		{
			GlobalData.gameModeType = GameModeType.None;
			GlobalData.stageID = MapTheme.Forest;
			GlobalData.TargetLoadLevelName = "GameScene";
			Application.LoadLevelAsync ("PVELoadingScene");
		}
		else
		{
			GlobalData.LoadLevel("PVELoadingScene", "UIScene");
		}
	}
	
	public void ReLoginBaseapp()
	{
        // Fires an inbound event asking the KBEngine side to log in to the baseapp again;
        // RequestURL calls this once connectivity is back.
        KBEngine.Event.fireIn("reLoginBaseapp");
	}
	
	/// <summary>
	/// Seconds of failed checks allowed before the offline wait gives up and loads LoginScene.
	/// </summary>
	float OfflineCountDown = 60;//60秒
	public void ShowOffline()
	{
		Debug.Log("ShowOffline");
		// offlineGO first holds the loaded prefab and then its instance, so only the instance is
		// destroyed later.
		offlineGO = Resources.Load("NetworkOffline/Offline") as GameObject;
		offlineGO = Instantiate(offlineGO) as GameObject;
		offlineGO.GetComponentInChildren<Animation>().Play();
		// Clearing this flag makes Update call CheckNet every frame until a check succeeds or the
		// countdown runs out.
		NetEnable = false;
	}

	bool NetEnable = true;
	public void Update()
	{
		if(!NetEnable)
		{	
			CheckNet();
		}
	}
	GameObject offlineGO;
	float tick = 0;
	bool IsTest = false;
	/// <summary>
	/// Requests a fixed external web address. After each failure it waits 0.1 s and restarts itself
	/// by name, so the chain continues until a request succeeds or CheckNet stops it.
	/// </summary>
	public IEnumerator RequestURL()
	{
		//请求在线URL进行判断
		WWW www = new WWW("http://www.baidu.com");
		yield return www;
		//验证URL是否能正常联通
		if ( www.error == null )
		{
			// On success it restores NetEnable, logs in to the baseapp again, and removes the
			// offline banner after one second. Resetting tick and IsTest lets a later outage start
			// fresh.
			StopCoroutine("RequestURL");
			Debug.Log("CheckNet Ok");
			NetEnable = true;
			ReLoginBaseapp();
			Destroy(offlineGO, 1);
			tick = 0;
			IsTest =false;
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine("RequestURL");
		}
	}
	
	public void CheckNet()
	{
		Debug.Log("CheckNet No");
		// tick accumulates frame time only while offline; IsTest makes sure the RequestURL chain
		// is started once per outage.
		tick += Time.deltaTime;
		if ( !IsTest )
		{
			IsTest = true;
			StartCoroutine("RequestURL");
		}
		
		// For example, at 30 fps this reaches zero after about 1800 frames without success. The
		// wait then stops the chain, resets the flags, and loads LoginScene.
		if ( OfflineCountDown - tick <= 0 )
		{
			Debug.Log("Go to LoginScene");
			StopCoroutine("RequestURL");
			//将要打开的场景为 LoginScene 强制退出游戏
			Destroy (offlineGO, 1);
			NetEnable = true;
			tick = 0;
			IsTest = false;
			Application.LoadLevel("LoginScene");
		}
	}

	void OnApplicationPause(bool pause)
	{
		// On resume, the stored pause stamp is compared with the current value from
		// CommonUtil.ConvertDateTimeInt. For example, with a stamp of 1000, a value of 1300 logs
		// out and returns to LoginScene, while 1299 does not.
		if (pause == false) {
			Debug.Log ("KBEMgr OnApplicationPause is false");
		    if(PlayerPrefs.HasKey("applicationPauseTime"))
			{
				int nowdateTime = CommonUtil.ConvertDateTimeInt(System.DateTime.Now);
				if(nowdateTime - PlayerPrefs.GetInt("applicationPauseTime", nowdateTime) >= 300)
				{	
					MonoSingleton<KBEMgr>.Instance.reqLogout();
					Application.LoadLevel("LoginScene");
				}
			}
		} else {
			Debug.Log("KBEMgr OnApplicationPause is true : ");
			// Pausing saves the current stamp to PlayerPrefs, so the value persists across process
			// restarts until it is deleted on quit.
			PlayerPrefs.SetInt("applicationPauseTime", CommonUtil.ConvertDateTimeInt(System.DateTime.Now));
		}
	}

	void OnApplicationQuit()
	{
		Debug.Log("KBEMgr OnApplicationQuit");
		// Deleting the stamp keeps a later launch from comparing against a pause from a previous
		// run.
		PlayerPrefs.DeleteKey("applicationPauseTime");
	}
}
