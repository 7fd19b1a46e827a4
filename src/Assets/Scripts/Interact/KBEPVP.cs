/*
 * Keeps the client-side state of one PVP room and turns server events into game calls.
 * InstallEvents binds the server callbacks. onRoomCallBack, onTriggerRoomEvent and onTriggerEvent
 * split comma or semicolon strings and route them to handlers that fill mPlayers, assign plots and
 * track the ready, ready-finish and finish lists. Init must run before a new match because it
 * clears these lists and flags. Once HandleFinishCountDown sets mGameEndFlag, both trigger
 * handlers return at once, so later in-game events are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class KBEPVP : KBEBase {
    public int MasterPlot = -1;
    /// <summary>
    /// Compared with this client's DBID in IsMaster; Init sets it to 0.
    /// </summary>
    public long MasterDBID;
    private List<KBEPVPPlayerInfo> players;
    /// <summary>
    /// Plots of players whose ready event came before the local player's own. HandleReady joins
    /// them once mReadyFlag is true.
    /// </summary>
    public List<int> mReadyPlots = new List<int>();
    public bool mReadyFlag;
    public bool mGameFlag;
    public bool mGameOverFlag;
    public bool mGameEndFlag;
    public int mLoadCount;
    /// <summary>
    /// dbids reported through HandleReadyFinish; the run starts when its count reaches the player
    /// count.
    /// </summary>
    public List<long> mReadyFinishDbids = new List<long>();
    /// <summary>
    /// One dictionary per finished player, in arrival order, with keys dbid (boxed int), name,
    /// rank, spendTime, winCount and reward.
    /// </summary>
    public List<Dictionary<string, object>> mFinishPlayers = new List<Dictionary<string, object>>();
    /// <summary>
    /// Makes the end countdown start only once, on the first rank-1 finish.
    /// </summary>
    public bool mGameCountDownFlag;
    public KBEPVP() {

    }

    public override void InstallEvents() {
        // Each handler is bound by its method name string, so these strings must match the method
        // names in this class.
        KBEngine.Event.registerOut("onTriggerEvent", this, "onTriggerEvent");
        KBEngine.Event.registerOut("onTriggerRoomEvent", this, "onTriggerRoomEvent");

        KBEngine.Event.registerOut("onFriendInvite", this, "onFriendInvite");
        KBEngine.Event.registerOut("onUpdateRoomPlayer", this, "onUpdateRoomPlayer");
        KBEngine.Event.registerOut("onRoomCallBack", this, "onRoomCallBack");
    }

    public void onFriendInvite(Dictionary<string ,object> friend, int error) {
        Debug.Log("onFriendInvite");
        PVPSystem.TriggerOnFriendInvite(friend);
    }

    public void onUpdateRoomPlayer(int msgID, long dbid, List<object> playerInfos) {
        Debug.Log("onUpdateRoomPlayer:" + msgID + "dbid : " + dbid + "playerInfos : " + MiniJSON.Json.Serialize(playerInfos));
        // msgID 7 also resets the room status through RoomPlayerManager before the update is
        // forwarded.
        if (msgID == 7) {
            RoomPlayerManager.instance.onRoomStatus(0);
        }
        PVPSystem.TriggerOnUpdateRoomPlayer(msgID,dbid,playerInfos);
    }

    public void onTriggerRoomEvent(KBEngine.Account account, int eventID, int botID, string param, int onlyID) {
        // After the final countdown has been handled, room events are ignored.
        if (mGameEndFlag) {
            return;
        }
        string[] strs = param.Split(',');

        if (eventID == 7) {
            //普通攻击
            Vector3 playerPos = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(strs[0]);
            int alertLeft = int.Parse(strs[1]);
            float indexNum = float.Parse(strs[2]);

            float firstPress = float.Parse(strs[3]);
            long skillTime = long.Parse(strs[4]);
            // A positive botID is a real player whose Character sits on account.renderObj.
            // Otherwise the robot index is -botID-1, so botID -1 uses robot[0] and -3 uses
            // robot[2].
            if (botID > 0) {
                account.renderObj.GetComponent<Character>().ActEvent(playerPos, alertLeft, indexNum, firstPress, onlyID, skillTime);
            } else {
                CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<Character>().ActEvent(playerPos, alertLeft, indexNum, firstPress, onlyID, skillTime);
            }
        } else if (eventID == 9) {
            PVPSystem.TriggerOnPVPLoading(param);
        } else if (eventID == 11) {
            HandleReady(account, param);
        } else if (eventID == 12) {
            HandleReadyFinish(account, param);
        } else if(eventID == 13) {

            HandleGameFinish(account, botID, param);
        }
    }

    public void onTriggerEvent(KBEngine.Account account,int eventID, int botID, string param,float time) {
        if (mGameEndFlag) {
            return;
        }

        string[] strs = param.Split(',');
        if (eventID == 1) {
            //跳跃
            if (botID > 0) {
                // strs[0] "1" calls JumpOnce and "2" calls JumpTwice; any other value does
                // nothing.
                if(strs[0] == "1") {
                    account.renderObj.GetComponent<Character>().JumpOnce();
                }else if(strs[0] == "2") {
                    account.renderObj.GetComponent<Character>().JumpTwice();
                }
            } else {
                if (strs[0] == "1") {
                    CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<Character>().JumpOnce();
                } else if (strs[0] == "2") {
                    CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<Character>().JumpTwice();
                }
            }
        }else if (eventID == 2) {
            //跳跃完成，校正方位
            Vector3 playerPos = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(strs[0]);
            if(botID > 0) {
                // The event's own time argument is passed, not a parsed field.
                account.renderObj.GetComponent<CharacterControlOfServerPlayer>().JumpFinish(playerPos,time);
            } else {
                CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<CharacterControlOfServerPlayer>().JumpFinish(playerPos, time);
            }
        }else if (eventID == 3) {
            //技能
            if (botID > 0) {
                // For the local player the skill goes to
                // CharacterControlOfMianPlayer.OnSkillRelase; for other players it goes to
                // ReleaseSkill on CharacterControlOfServerPlayer.
                if (account.isPlayer()) {
                    account.renderObj.GetComponent<CharacterControlOfMianPlayer>().OnSkillRelase(int.Parse(strs[0]));
                } else {
                    account.renderObj.GetComponent<CharacterControlOfServerPlayer>().ReleaseSkill(int.Parse(strs[0]));
                }
            } else {
                // On the master client a robot's skill goes through its AIInteractiveType
                // component. Other clients replay it like a remote player's.
                if (MonoSingleton<KBEMgr>.Instance.PVPSystem.IsMaster()) {
                    CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<AIInteractiveType>().SkillRel(int.Parse(strs[0]));
                } else {
                    CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<CharacterControlOfServerPlayer>().ReleaseSkill(int.Parse(strs[0]));
                }
            }
        } else if (eventID == 4) {
            //坐骑技能
            if (botID > 0) {
                if (account.isPlayer()) {
                    account.renderObj.GetComponent<CharacterControlOfMianPlayer>().OnPetRelease();
                } else {
                    account.renderObj.GetComponent<CharacterControlOfServerPlayer>().ReleasePet();
                }
            } else {
                // Same master split as the skill case, using MountRel and ReleasePet.
                if (MonoSingleton<KBEMgr>.Instance.PVPSystem.IsMaster()) {
                    CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<AIInteractiveType>().MountRel();
                } else {
                    CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<CharacterControlOfServerPlayer>().ReleasePet();
                }
            }
        } else if (eventID == 5) {
            //死亡
            if (botID > 0) {
                // Needs six fields, and the fifth and sixth are passed to OnDeath in swapped
                // order: strs[5] before strs[4].
                account.renderObj.GetComponent<Character>().OnDeath(KBEMgr.Instance.tomato.StringToPos(strs[0]), int.Parse(strs[1]), KBEMgr.Instance.tomato.StringToPos(strs[2]), int.Parse(strs[3]),int.Parse(strs[5]), int.Parse(strs[4]));
            } else {
                CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<Character>().OnDeath(KBEMgr.Instance.tomato.StringToPos(strs[0]), int.Parse(strs[1]), KBEMgr.Instance.tomato.StringToPos(strs[2]), int.Parse(strs[3]), int.Parse(strs[5]), int.Parse(strs[4]));
            }
        } else if (eventID == 6) {
            //重生
            if (botID > 0) {
                account.renderObj.GetComponent<Character>().OnReBorn();
            } else {
                CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<Character>().OnReBorn();
            }
        }
    }

    public void onRoomCallBack(int msgID, string param) {
        // msgID 8 carries "dbid,dbid,...;theme,difficulty,length,seed". Plots and map data are set
        // before TriggerOnCompleteMatch so its listeners see them.
        if (msgID == 8) {
            string[] strs = param.Split(';');
            SortPlayers(strs[0]);
            DecidePvpMapInfo(strs[1]);
            PVPSystem.TriggerOnCompleteMatch();
        } else if (msgID == 10) {
            PVPSystem.TriggerOnPVPLoadFinish();
        } else if(msgID == 14) {
            HandleFinishCountDown(param);
        } else if(msgID == 15) {
            HandleLeave(param);
        }
    }
    /// <summary>
    /// Created on first access, so callers never get null.
    /// </summary>
    public List<KBEPVPPlayerInfo> mPlayers {
        get {
            if (players == null) {
                players = new List<KBEPVPPlayerInfo>();
            }
            return players;
        }
    }
    
    //初始化
    public void Init() {
        MasterDBID = 0;
        mPlayers.Clear();
        mReadyFlag = false;
        mGameFlag = false;
        mGameOverFlag = false;
        mReadyPlots.Clear();
        mLoadCount = 0;
        mReadyFinishDbids.Clear();
        mFinishPlayers.Clear();
        mGameEndFlag = false;
        mGameCountDownFlag = false;
        MasterPlot = -1;
    }

    
    /// <summary>
    /// 添加对战信息
    /// </summary>
    /// <param name="playerInfo">Player info.</param>
    public void AddPlayerInfo(Dictionary<string,object> playerInfo) {
        Debug.Log("AddPlayerInfo : " + MiniJSON.Json.Serialize(playerInfo));

        KBEServerCharacter sc = new KBEServerCharacter();
        KBEServerMount sm = new KBEServerMount();
        KBEPVPPlayerInfo pi = new KBEPVPPlayerInfo();

        // Requires the keys character, mount, dbid, name, level and point; a missing key throws
        // KeyNotFoundException.
        sc.ParseData(playerInfo["character"].ToString());
        sm.ParseData(playerInfo["mount"].ToString());

        pi.mCharacter = sc;
        pi.mMount = sm;
        pi.mDbid = System.Convert.ToInt64(playerInfo["dbid"]);

        // Character and mount are parsed before this check, but a dbid already in mPlayers leaves
        // the list unchanged.
        if (CheckPlayerDbid(pi.mDbid)) {
            return;
        }

        pi.mName = playerInfo["name"].ToString();
        pi.mLevel = System.Convert.ToInt32(playerInfo["level"]);
        pi.mPoint = System.Convert.ToInt32(playerInfo["point"]);
        mPlayers.Add(pi);
    }

    /// <summary>
    /// Scans the whole list and reports whether any entry has this dbid.
    /// </summary>
    private bool CheckPlayerDbid(long dbid) {
        bool returnFlag = false;
        for (int i = 0; i < mPlayers.Count; i++) {
            if (mPlayers[i].mDbid == dbid) {
                returnFlag = true;
            }
        }
        return returnFlag;
    }

    /// <summary>
    /// 重新分配站位序列
    /// </summary>
    public void SortPlayers(string param) {
        Debug.Log("SortPlayers : " + param);
        // The position of each dbid in the list becomes its plot: "12,-1,30" gives dbid 12 plot 0,
        // -1 plot 1 and 30 plot 2. Listed dbids not in mPlayers are skipped, and unlisted players
        // keep their old plot. Each dbid must fit in an int.
        string[] strs = param.Split(',');

        for (int i = 0; i < strs.Length; i++) {
            int dbid = int.Parse(strs[i]);
            for (int j = 0; j < mPlayers.Count; j++) {
                if (mPlayers[j].mDbid == dbid) {
                    mPlayers[j].mPlotID = i;
                    Debug.Log("SortPlayers dbid : " + mPlayers[j].mDbid + ", plot : " + mPlayers[j].mPlotID);
                }
            }
        }
    }

    /// <summary>
    /// 分配地图信息
    /// </summary>
    public void DecidePvpMapInfo(string mapParam) {
        // Expects four integers in the order theme, difficulty, length, seed. For example,
        // "2,1,300,42" sets stageID to (MapTheme)2, length to 300 and seed to 42.
        string[] strs = mapParam.Split(',');
        GlobalData.stageID = (MapTheme)(int.Parse(strs[0]));
        GlobalData.mapDifficulty = int.Parse(strs[1]);
        GlobalData.mapLength = int.Parse(strs[2]);
        GlobalData.seed = int.Parse(strs[3]);
    }

    /// <summary>
    /// Returns the first match or null.
    /// </summary>
    public KBEPVPPlayerInfo GetPlayerInfoByDbid(long dbid) {
        for(int i =0;i<mPlayers.Count;i++) {
            if(dbid == mPlayers[i].mDbid) {
                return mPlayers[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A new list holding the same info objects, so callers can reorder or shrink it without
    /// touching mPlayers; edits to the entries themselves are still shared.
    /// </summary>
    public List<KBEPVPPlayerInfo> GetPlayerInfoList() {
        List<KBEPVPPlayerInfo> copyList = new List<KBEPVPPlayerInfo>();
        for(int i =0;i< mPlayers.Count; i++) {
            copyList.Add(mPlayers[i]);
        }
        return copyList;
    }

    public bool IsMaster() {
        if (MasterDBID == MonoSingleton<KBEMgr>.Instance.GetDBID()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Robots are the entries with negative dbids.
    /// </summary>
    public List<KBEPVPPlayerInfo> GetRobotInfo() {
        List<KBEPVPPlayerInfo> robotList = new List<KBEPVPPlayerInfo>();
        for(int i = 0; i < mPlayers.Count;i++) {
            if (mPlayers[i].mDbid < 0) {
                robotList.Add(mPlayers[i]);
            }
        }
        return robotList;
    }

    public KBEPVPPlayerInfo GetPlayerInfoByPlot(int plot) {
        for (int i = 0; i < mPlayers.Count; i++) {
            if (mPlayers[i].mPlotID == plot) {
                return mPlayers[i];
            }
        }
        return null;
    }

    /// <summary>
    /// param is "plot,dbid". Until the local player's own ready event sets mReadyFlag, other
    /// players' plots are queued with their account. The first call with the flag set joins every
    /// queued plot, then the current one.
    /// </summary>
    public void HandleReady(KBEngine.Account account,string param) {
        string[] strs = param.Split(',');
        int plot = int.Parse(strs[0]);
        long dbid = System.Convert.ToInt64(strs[1]);
        
        Debug.Log("HandleReady dbid : " + dbid);
        if(account.isPlayer()) {
            mReadyFlag = true;
        }
        if(mReadyFlag) {
            if(mReadyPlots.Count > 0) {
                for (int i = 0; i < mReadyPlots.Count; i++) {
                    KBEPVPPlayerInfo playerInfo = GetPlayerInfoByPlot(mReadyPlots[i]);
                    GameEnterInitialize.instance.OnJoinGame(playerInfo.mAccount, playerInfo.mPlotID);
                }
                mReadyPlots.Clear();
            }
            
            // The master skips robot dbids here, and no client joins its own dbid.
            if(IsMaster() && dbid < 0) {
                return;
            }
            if(dbid == MonoSingleton<KBEMgr>.Instance.GetDBID()) {
                return;
            }

            GameEnterInitialize.instance.OnJoinGame(account, plot);
        } else {
            mReadyPlots.Add(plot);
            // Requires a player that already holds this plot from SortPlayers, because the lookup
            // result is used directly.
            GetPlayerInfoByPlot(plot).mAccount = account;
        }
    }

    public void HandleReadyFinish(KBEngine.Account account , string param) {
        long dbid = System.Convert.ToInt64(param);
        Debug.Log("HandleReadyFinish dbid : " + dbid);
        // Repeated dbids are not filtered, so each call counts. The run starts only when the count
        // equals mPlayers.Count exactly.
        mReadyFinishDbids.Add(dbid);
        if(mReadyFinishDbids.Count == mPlayers.Count) {
            mGameFlag = true;
            GameManager.intance.OnReadyRun();
        }
    }


    public void HandleGameFinish(KBEngine.Account account,int botID,string param) {
        Debug.Log("HandleGameFinish:" + param);
        // param is "indexNum,position,rotation,spendTime,rank,winCount". indexNum is the dbid,
        // negative for robots; the robot object itself is found from botID.
        string[] strs = param.Split(',');
        int indexNum = int.Parse(strs[0]);
        Vector3 playerPosition = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(strs[1]);
        Vector3 playerRotation = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(strs[2]);
        float spendTime = float.Parse(strs[3]);

        int rank = int.Parse(strs[4]);
        int winCount = 0;
        
        winCount = int.Parse(strs[5]);
        AddFinishPlayerInfo(rank, indexNum, spendTime, winCount);
        if (indexNum > 0) {
            account.renderObj.GetComponent<Character>().GetRankMessage(rank, playerPosition, playerRotation);
        } else {
            CharacterMessage.intance.robot[botID * -1 - 1].GetComponent<Character>().GetRankMessage(rank, playerPosition, playerRotation);
        }

        Debug.Log("HandleGameFinish");
        Debug.Log("rank:" + rank);
        // The first rank-1 finish starts the end countdown, and mGameCountDownFlag blocks later
        // starts.
        if (rank == 1 && mGameCountDownFlag == false) {
            mGameCountDownFlag = true;
            CharacterMessage.intance.StartGameEndCountDown();
		}
        
        // Game over is set once every player in mPlayers has a finish entry.
        if (mFinishPlayers.Count == mPlayers.Count) {
            mGameOverFlag = true;
        }

        Debug.Log("GameOverFlag" + mGameOverFlag);
    }

    public void HandleFinishCountDown(string param) {
        Debug.Log("HandleFinishCountDown:" + param);
        // param is "id,id,...;reward;reward;...". The i-th id gets rank i+1 and reward strs[i+1].
        // For example, "5,-1;10;20" with one existing entry gives dbid 5 rank 1 and reward 10 on
        // entry 0, and robot[0] rank 2 with a new entry whose reward is 20.
        string[] strs = param.Split(';');
        string[] rankStrs = strs[0].Split(',');  
        // Taken before the loop so that entries added inside it do not shift the edit-or-add
        // split.
        int playerFinishCount = mFinishPlayers.Count;
        for (int i = 0; i < rankStrs.Length; i++) {
            int indexNum = int.Parse(rankStrs[i]);
            Debug.Log("dbid :" + indexNum + ", rank :" + rankStrs[i]);
            if (indexNum > 0) {
                // A positive id is matched against CharacterAttribute.dbid on each character
                // object; an id with no matching character gets no rank and no entry.
                for (int j = 0; j < CharacterMessage.intance.character.Count; j++) {
                    var attr = CharacterMessage.intance.character[j].GetComponent<CharacterAttribute>();
                    if (attr.dbid == indexNum) {
                        CharacterMessage.intance.character[j].GetComponent<Character>().rank = i + 1;
                        if (i < playerFinishCount) {
                            EditFinishPlayerInfo(i,strs[i + 1]);
                        } else {
                            AddFinishPlayerInfo(i + 1, indexNum, 0f, 0, strs[i + 1 ]);
                        }
                    }
                }
            } else {
                CharacterMessage.intance.robot[indexNum * -1 - 1].GetComponent<Character>().rank = i + 1;
                if (i < playerFinishCount) {
                    EditFinishPlayerInfo(i, strs[i + 1]);
                } else {
                    AddFinishPlayerInfo(i + 1, indexNum, 0f, 0, strs[i + 1]);
                }
            }
        }

        Debug.Log("HandleUnReachDel");
        // If not everyone finished, HandleUnReachDel deals with the rest; otherwise the result
        // screen is triggered. Setting mGameEndFlag afterwards blocks all later trigger events.
        if (!mGameOverFlag) {
            CharacterMessage.intance.HandleUnReachDel();
        } else {
            StatResultManager.TriggerOnPVPStateResult();
        }
        mGameEndFlag = true;
    }

    /// <summary>
    /// 去除周边玩家数据
    /// </summary>
    /// <param name="dbid"></param>
    public void PlayerLeave(long dbid) {
        // If the dbid appears more than once, only the last match is removed.
        int removeIndex = -1;
        for (int i = 0; i < mPlayers.Count; i++) {
            if (mPlayers[i].mDbid == dbid) {
                removeIndex = i;
            }
        }
        if (removeIndex != -1) {
            mPlayers.RemoveAt(removeIndex);
        }
    }

    //处理游戏过程中玩家离开
    public void HandleLeave(string param) {
        // param is a comma list of dbids. Matches are collected first and removed after the loop,
        // so mPlayers is not changed while it is being indexed.
        string[] strs = param.Split(',');
        List<KBEPVPPlayerInfo> removeInfoList = new List<KBEPVPPlayerInfo>();
        List<long> removeFinishIndexList = new List<long>();
        List<int> removeReadyPlots = new List<int>();
        for (int i = 0; i < strs.Length; i++) {
            int indexNum = int.Parse(strs[i]);
            Debug.Log("HandleLeave : " + indexNum);
            for (int j = 0; j < mPlayers.Count; j++) {
                if (mPlayers[j].mDbid == indexNum) {
                    Debug.Log("HandleLeave Index : " + j);
                    removeInfoList.Add(mPlayers[j]);
                    removeFinishIndexList.Add(mPlayers[j].mDbid);
                    removeReadyPlots.Add(mPlayers[j].mPlotID);
                }
            }
        }
        Debug.Log("mPlayers : " + mPlayers.Count);
        for (int i = 0; i < removeInfoList.Count; i++) {
            Debug.Log("removeIndexList : " + i);
            mPlayers.Remove(removeInfoList[i]);
        }

        // Each leaver is also dropped from the pending ready plots and the ready-finish list;
        // List.Remove takes out only the first equal value.
        for (int i = 0; i < removeReadyPlots.Count; i++) {
            mReadyPlots.Remove(removeReadyPlots[i]);
        }
        for (int i = 0; i < removeFinishIndexList.Count; i++) {
            mReadyFinishDbids.Remove(removeFinishIndexList[i]);
        }
        // While the game runs, every remote-player controller is told each leaving plot.
        if (mGameFlag) {
            for (int i = 0; i < removeReadyPlots.Count; i++) {
                for (int j = 0; j < CharacterMessage.intance.character.Count; j++) {
                    var ccop = CharacterMessage.intance.character[j].GetComponent<CharacterControlOfServerPlayer>();
                    if (ccop != null) {
                        ccop.onLeaveRoom(removeReadyPlots[i]);
                    }
                }
            }
        }
        // Before the start, a leave can complete the ready-finish count, so the start check from
        // HandleReadyFinish is repeated here. The Count > 0 guard keeps an emptied room from
        // starting.
        if (!mGameFlag && mReadyFinishDbids.Count > 0 && mReadyFinishDbids.Count == mPlayers.Count) {
            mGameFlag = true;
            GameManager.intance.OnReadyRun();
        }
    }

    private bool CheckFinishPlayer(int dbid) {
        bool returnFlag = false;
        for (int i = 0; i < mFinishPlayers.Count; i++) {
            // The (int) unboxing works because AddFinishPlayerInfo always stores dbid as an int.
            if((int)mFinishPlayers[i]["dbid"] == dbid) {
                returnFlag = true;
            }
        }
        return returnFlag;
    }
    private void AddFinishPlayerInfo(int rank,int dbid,float spendTime,int winCount,string reward = "") {
        Debug.Log(string.Format("AddFinishPlayerInfo {0} , {1}, {2}", rank, dbid, reward));
        // Adds at most one entry per dbid. The name lookup requires the dbid to be in mPlayers.
        if (!CheckFinishPlayer(dbid)) {
            Dictionary<string, object> infoDic = new Dictionary<string, object>();
            infoDic.Add("dbid", dbid);
            infoDic.Add("name", GetPlayerInfoByDbid(dbid).mName);
            infoDic.Add("rank", rank);
            infoDic.Add("spendTime", spendTime);
            infoDic.Add("winCount", winCount);
            infoDic.Add("reward", reward);
            mFinishPlayers.Add(infoDic);
        }
    }

    private void EditFinishPlayerInfo(int index, string reward) {
        Debug.Log("EditFinishPlayerInfo index : " + index + ",reward " + reward);
        // index must be below mFinishPlayers.Count; HandleFinishCountDown only calls this for
        // indexes below the count it took first.
        mFinishPlayers[index]["reward"] = reward;
    }
}
