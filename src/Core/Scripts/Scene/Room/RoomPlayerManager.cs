/*
 * Manages the four seats of a PVP room. Four pooled player objects are spawned once and parked
 * under a storage node. Server room messages arrive through static events subscribed in OnEnable,
 * and onUpdateRoomPlayer routes them by message ID to CreateRoom, PlayersLeaveRoom, LeaveRoom or
 * ReplaceRoomOwner. These move objects onto seat transforms or back into storage. tempStorages and
 * roomPlayerObjs share indices, so tempStorages must be filled by CreatePlayerObjs before any seat
 * can be taken.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;
using DG.Tweening;

/// <summary>
/// 房间 逻辑处理
/// </summary>
public class RoomPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Unseated player objects sit here at zero local position, rotation and unit scale.
    /// </summary>
    public Transform tempStoragePos;//临时储存角色的节点
    public RoomPlayerObj roomPlayerPrefab;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened manager is the one other code reaches.
    /// </summary>
    public static RoomPlayerManager instance;//单例

    /// <summary>
    /// 房间内的角色物体
    /// </summary>
    RoomPlayerObj[] tempStorages = new RoomPlayerObj[4];//临时储存对象
    /// <summary>
    /// Each entry is either null, meaning the seat is free, or the same object as tempStorages at
    /// that index; an object is never moved to a different seat.
    /// </summary>
    RoomPlayerObj[] roomPlayerObjs = new RoomPlayerObj[4];//房间内四个座位的玩家
    /// <summary>
    /// ScreenAdaptation adjusts only the parent and grandparent of element 0, so the other seats
    /// move with it only if they share those transforms.
    /// </summary>
    public Transform[] roomPlayerPos = new Transform[4];// 房间内 角色出现的 坐标

    /// <summary>
    /// 玩家人物
    /// </summary>
    long dbidOfMe;// 玩家自己的id
    /// <summary>
    /// Seat index of the local player, set in CreatePlayer when a placed player's DBID matches
    /// dbidOfMe; leaving the room does not reset it.
    /// </summary>
    int _plotOfMe;
    public int plotOfMe
    {
        get { return _plotOfMe; }
        set { _plotOfMe = value; }
    }

    private int _roomID;
    int roomID
    {
        get { return _roomID; }
        set { _roomID = value; }
    }

    public ParticleSystem[] lightParticles;

    /// <summary>
    /// The pool is registered here, before Start spawns from it in CreatePlayerObjs.
    /// </summary>
    void Awake()
    {
        instance = this;
        ScreenAdaptation();
        ObjectPoolExtensions.CreatePool<RoomPlayerObj>(roomPlayerPrefab);

    }

    /// <summary>
    /// Scales seats by the screen offset. With offsetScale 0.5 the seat parent grows by 0.05 in x
    /// and y, its parent rises 0.1, and the buttons drop 0.1. With -0.5 the seat parent shrinks by
    /// 0.05, its parent rises 0.125, and the buttons stay put. Zero changes nothing.
    /// </summary>
    void ScreenAdaptation()
    {
        float offsetScale = UISceneManager.screenOffsetScale;

        if (offsetScale > 0)
        {
            roomPlayerPos[0].parent.localScale += new Vector3(0.1f, 0.1f, 0f) * offsetScale;
            roomPlayerPos[0].parent.parent.localPosition += Vector3.up * 0.2f * offsetScale;
            transform.FindChild("RoomInfoPanel/Buttons").localPosition += Vector3.down * 0.2f * offsetScale;
        }
        else if (offsetScale < 0)
        {
            // Negated so the adjustments below use a positive magnitude; the position still moves
            // upward, as in the positive branch.
            offsetScale = -offsetScale;
            roomPlayerPos[0].parent.localScale -= new Vector3(0.1f, 0.1f, 0f) * offsetScale;
            roomPlayerPos[0].parent.parent.localPosition += Vector3.up * (0.25f) * offsetScale;
        }


    }


    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled manager gets no room
    /// events, and the static events stop holding it.
    /// </summary>
    void OnEnable()
    {
        FriendSystem.AddFriend += CheckRoomFriend;
        PVPSystem.FriendInvite += onFriendInvite;
        PVPSystem.UpdateRoomPlayer += onUpdateRoomPlayer;
    }

    void OnDisable()
    {
        FriendSystem.AddFriend -= CheckRoomFriend;
        PVPSystem.FriendInvite -= onFriendInvite;
        PVPSystem.UpdateRoomPlayer -= onUpdateRoomPlayer;
    }

    // Use this for initialization
    void Start()
    {
        // Read once; every later own-player check in LeaveRoom and CreatePlayer compares against
        // this value.
        dbidOfMe = KBEMgr.Instance.GetDBID();
        StartCoroutine(CreatePlayerObjs());
    }

    /// <summary>
    /// Each of the four seats gets its own kick button collider centre from kitBtnCenter, matched
    /// by index.
    /// </summary>
    IEnumerator CreatePlayerObjs()
    {
        Vector3[] kitBtnCenter = new Vector3[4] {
                                                    new Vector3(0.5f, -0.3f, 0),
                                                    new Vector3(0.1f, -0.45f, 0),
                                                    new Vector3(-0.4f, -0.4f, 0),
                                                    new Vector3(-0.4f, -0.2f, 0)
                                                };

        for (int i = 0; i < 4; i++)
        {
            tempStorages[i] = roomPlayerPrefab.Spawn();
            // Yielding a plain object makes Unity resume next frame, so the four spawns span
            // several frames and later entries are null until reached.
            yield return tempStorages[i];
            tempStorages[i].name = "Player_" + i;
            tempStorages[i].transform.parent = tempStoragePos;
            tempStorages[i].transform.localPosition = Vector3.zero;
            tempStorages[i].transform.localEulerAngles = Vector3.zero;
            tempStorages[i].transform.localScale = Vector3.one;

            tempStorages[i].kickFriendBtn.GetComponent<BoxCollider>().center = kitBtnCenter[i];
        }
    }

    /// <summary>
    /// Frees the seat and parks its object in storage, but leaves the background sprite and
    /// particles alone; LeaveRoom resets those itself.
    /// </summary>
    void RecoveryPlayerObj(int index)
    {
        roomPlayerObjs[index] = null;
        tempStorages[index].transform.parent = tempStoragePos;
        tempStorages[index].transform.localPosition = Vector3.zero;
        tempStorages[index].transform.localEulerAngles = Vector3.zero;
        tempStorages[index].transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Calls LeaveRoom for each recorded player. When the local player is in the list, that one
    /// call recycles every seat and exits the room.
    /// </summary>
    void ClearRoom()
    {
        var players = KBEMgr.Instance.PVPSystem.mPlayers;
        for (int i = 0; i < players.Count; i++)
        {
            LeaveRoom(players[i].mDbid);
        }
    }

    /// <summary>
    /// Records the master DBID and adds every player to PVPSystem before placing anyone. Each
    /// player then takes the lowest free seat. For example, with seats 0 and 2 taken, the first new
    /// player gets seat 1 and the next gets seat 3.
    /// </summary>
    IEnumerator CreatePlayer(long dbid, List<object> playersList)
    {

        KBEMgr.Instance.PVPSystem.MasterDBID = dbid;

        var friendInfoList = new List<FriendData>();
        // Holds FriendSystem's own list, so each player is checked against its contents when that
        // player is placed.
        friendInfoList = FriendSystem.friendInfoList;

        // One parse target each is reused for all players, filled by ParseData on every pass.
        KBEServerCharacter data = new KBEServerCharacter();
        KBEServerMount mountData = new KBEServerMount();
        int plot = 0;

        for (int i = 0; i < playersList.Count; i++)
        {
            KBEMgr.Instance.PVPSystem.AddPlayerInfo(playersList[i] as Dictionary<string, object>);
        }

        for (int i = 0; i < playersList.Count; i++)
        {
            var playerInfo = playersList[i] as Dictionary<string, object>;
            for (int j = 0; j < roomPlayerObjs.Length; j++)
            {
                if (roomPlayerObjs[j] == null)
                {
                    plot = j;
                    break;
                }
            }

            // The seat is claimed before the wait below, so a second CreatePlayer running during
            // that wait sees it taken.
            roomPlayerObjs[plot] = tempStorages[plot];

            data.ParseData(playerInfo["character"] as string);
            mountData.ParseData(playerInfo["mount"] as string);
            // Adds a 0.1 second pause before each player appears, which staggers their arrival.
            yield return new WaitForSeconds(0.1f);

            roomPlayerObjs[plot].transform.parent = roomPlayerPos[plot];
            roomPlayerObjs[plot].transform.localPosition = Vector3.zero;
            roomPlayerObjs[plot].transform.localEulerAngles = Vector3.zero;
            roomPlayerObjs[plot].transform.localScale = Vector3.one;

            lightParticles[plot].Play();

            roomPlayerPos[plot].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_1");

            roomPlayerObjs[plot].playerLevel = data.level;
            roomPlayerObjs[plot].pvpCredit = Convert.ToInt32(playerInfo["point"]);
            roomPlayerObjs[plot].playerName = playerInfo["name"] as string;
            roomPlayerObjs[plot].roomPlot = plot;
            roomPlayerObjs[plot].DBID = Convert.ToInt64(playerInfo["dbid"]);
            // Only the player whose DBID equals the master id passed in is flagged as owner.
            roomPlayerObjs[plot].isRoomOwner = dbid == roomPlayerObjs[plot].DBID;

            roomPlayerObjs[plot].roleID = (int)data.baseCharacterID;
            roomPlayerObjs[plot].clothID = (int)data.currentCloth;
            roomPlayerObjs[plot].faceAccessoryID = (int)data.currentFace;
            roomPlayerObjs[plot].headAccessoryID = (int)data.currentHead;
            roomPlayerObjs[plot].mountID = (int)mountData.mountId;

            roomPlayerObjs[plot].isPlayer = false;
            roomPlayerObjs[plot].isFriend = false;

            //是不是自己的角色
            if (roomPlayerObjs[plot].DBID == dbidOfMe)
            {
                roomPlayerObjs[plot].isPlayer = true;
                // The local player's seat is published both to TmpServerPlayersManager and to
                // plotOfMe.
                TmpServerPlayersManager.MePlot = plot;
                plotOfMe = plot;
            }
            else
            {
                //判断是不是好友
                for (int j = 0; j < friendInfoList.Count; j++)
                {
                    if (friendInfoList[j].dbID == roomPlayerObjs[plot].DBID)
                    {
                        roomPlayerObjs[plot].isFriend = true;
                        break;
                    }
                }
            }
            // Called last so the display reads every field set above.
            roomPlayerObjs[plot].InitPlayerInfo();
        }
    }

    /// <summary>
    /// 向服务器发送 进入房间
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="isRoomOwner"></param>
    /// <param name="gameID"></param>
    public void ReqEnterRoom(PVPMODE mode, bool isRoomOwner = true, int gameID = 1)
    {
        // PVPSystem is reset before either room type is entered.
        KBEMgr.Instance.PVPSystem.Init();
        switch (mode)
        {
            case PVPMODE.normal://正常房间
                RoomControl.instance.EnterNormalRoom(isRoomOwner);
                if (isRoomOwner)
                {
                    // Only the owner of a normal room requests the scene change; joiners come in
                    // without it.
                    KBEMgr.Instance.reqEnterScene(1, 0);
                }
                break;

            case PVPMODE.ladder://天梯
                RoomControl.instance.EnterLadderRoom();
                break;
        }

        ChatPanelManager.instance.panelState = ChatPanelState.RoomChat;
        ChatControl.instance.EnterOrLeaveRoom(true);
    }

    /// <summary>
    /// 向服务器发送 离开房间
    /// </summary>
    public void ReqLeaveRoom()
    {
        // Sends the leave request for the current master's team, then clears the room locally
        // without waiting for a reply.
        KBEMgr.Instance.reqLeaveTeam(KBEMgr.Instance.PVPSystem.MasterDBID);
        ClearRoom();
        ChatPanelManager.instance.panelState = ChatPanelState.WorldChat;
        ChatControl.instance.EnterOrLeaveRoom(false);
    }


    /// <summary>
    /// onFriendInvite 好友邀请处理函数
    /// </summary>
    void onFriendInvite(Dictionary<string, object> friend)
    {
        string name = friend["name"] as string;
        long dbid = Convert.ToInt64(friend["dbid"]);
        ReqHintManager.instance.InviteFriendReq(name, dbid);
    }

    /// <summary>
    /// msgID //1 创建房间  2 加入房间 3 离开房间 4 房间解散 5 房主变更 的角色信息处理函数
    /// </summary>
    /// <param name="msgID"></param>
    /// <param name="dbid"></param>
    /// <param name="playerInfos"></param>
    void onUpdateRoomPlayer(int msgID, long dbid, List<object> playerInfos)
    {
        // IDs 1, 2 and 7 place the listed players. 3 removes the listed players, 4 means the room
        // was dissolved, and 5 changes the owner. 8 and 9 set the matching state, and 10 means the
        // local player was kicked. Other IDs, including 6, do nothing.
        switch (msgID)
        {
            case 1:
                Debug.Log("TEAM_CREATE");
                CreateRoom(dbid, playerInfos);
                break;
            case 2:
                Debug.Log("TEAM_ADD");
                CreateRoom(dbid, playerInfos);
                break;
            case 3:
                Debug.Log("TEAM_SUB");
                PlayersLeaveRoom(playerInfos);
                break;
            case 4:
                Debug.Log("TEAM_REMOVE");
                // Leaving as the local player clears every seat at once and exits the room.
                LeaveRoom(dbidOfMe);
                onRoomStatus(3);
                break;
            case 5:
                Debug.Log("TEAM_REPLACE");
                ReplaceRoomOwner(dbid);
                break;
            case 7:
                Debug.Log("TEAM_INVITE");
                CreateRoom(dbid, playerInfos);
                break;
            case 8:
                Debug.Log("TEAM_STARTMATCH");
                RoomControl.instance.RoomState = ROOMSTATE.isMatching;
                break;
            case 9:
                Debug.Log("TEAM_CANCELMATCH");
                RoomControl.instance.RoomState = ROOMSTATE.readyMatch;
                break;
            case 10:
                Debug.Log("TEAM_KICK");
                LeaveRoom(dbidOfMe);
                // After a kick, the message is shown, the UI goes back, and scene 0 is requested
                // with -1.
                onRoomStatus(4);
                UISceneManager.Instance.BackBtnClick();
                KBEMgr.Instance.reqEnterScene(0, -1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 后端返回的房间状态信息
    /// </summary>
    /// <param name="status"></param>
    public void onRoomStatus(int status)
    {
        // Status 0 switches to scene 7 and joins a normal room as a non-owner; statuses 1 to 4
        // only show a hint message.
        switch (status)
        {
            case 0:
                UISceneManager.Instance.SwitchSence(7);
                instance.ReqEnterRoom(PVPMODE.normal, false, 1);
                break;
            case 1:
                MsgHintManager.instance.CreateMsg("房间已满", null);
                break;
            case 2:
                MsgHintManager.instance.CreateMsg("房间已开始游戏", null);
                break;
            case 3:
                MsgHintManager.instance.CreateMsg("房间已被解散", null);
                break;
            case 4:
                MsgHintManager.instance.CreateMsg("您被房主踢出房间", null);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 替换房主
    /// </summary>
    /// <param name="dbid"></param>
    public void ReplaceRoomOwner(long dbid)
    {
        Debug.Log("ReplaceRoomOwner : " + dbid);
        MonoSingleton<KBEMgr>.Instance.PVPSystem.MasterDBID = dbid;
        // Only a local promotion changes RoomControl, setting normal mode and ready-to-match.
        if (dbid == dbidOfMe)
        {
            RoomControl.instance.isRoomOwner = true;
            RoomControl.instance.pvpMode = PVPMODE.normal;
            RoomControl.instance.RoomState = ROOMSTATE.readyMatch;
        }

        for (int i = 0; i < roomPlayerObjs.Length; ++i)
        {
            // Marks and refreshes the new owner's seat object.
            if (roomPlayerObjs[i] != null && roomPlayerObjs[i].DBID == dbid)
            {
                roomPlayerObjs[i].isRoomOwner = true;
                roomPlayerObjs[i].InitPlayerInfo();
            }
        }
    }

    /// <summary>
    /// 房间进入
    /// </summary>
    /// <param name="dbid"></param>
    /// <param name="playersList"></param>
    public void CreateRoom(long dbid, List<object> playersList)
    {
        StartCoroutine(CreatePlayer(dbid, playersList));
    }

    /// <summary>
    /// Each listed player is removed from its seat and from PVPSystem. A match in progress is then
    /// dropped back to ready, since the team changed.
    /// </summary>
    public void PlayersLeaveRoom(List<object> playerInfos)
    {
        Debug.Log("PlayersLeaveRoom : " + Json.Serialize(playerInfos));
        for (int i = 0; i < playerInfos.Count; i++)
        {
            var playerInfo = playerInfos[i] as Dictionary<string, object>;
            long dbid = Convert.ToInt64(playerInfo["dbid"]);
            LeaveRoom(dbid);
            MonoSingleton<KBEMgr>.Instance.PVPSystem.PlayerLeave(dbid);
        }
        if (RoomControl.instance.RoomState == ROOMSTATE.isMatching)
        {
            RoomControl.instance.RoomState = ROOMSTATE.readyMatch;
        }
    }

    /// <summary>
    /// 队员离开房间
    /// </summary>
    /// <param name="dbid"></param>
    public void LeaveRoom(long dbid)
    {
        Debug.Log("LeaveRoom : " + dbid);
        // Only the local player's own id clears all seats and exits. Any other id clears just the
        // seat holding that DBID; an unknown id changes nothing.
        if (dbid == dbidOfMe)
        {
            for (int i = 0; i < roomPlayerObjs.Length; ++i)
            {
                if (roomPlayerObjs[i] != null)
                {
                    RecoveryPlayerObj(i);
                    roomPlayerPos[i].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_0");
                    lightParticles[i].Stop();
                }
            }
            RoomControl.instance.ExitRoom();
        }
        else
        {
            for (int i = 0; i < roomPlayerObjs.Length; ++i)
            {
                if (roomPlayerObjs[i] != null && roomPlayerObjs[i].DBID == dbid)
                {
                    RecoveryPlayerObj(i);
                    roomPlayerPos[i].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_0");
                    lightParticles[i].Stop();
                }
            }
        }
    }

    /// <summary>
    /// 在房间内查看是否存在好友
    /// </summary>
    /// <param name="friendData"></param>
    public void CheckRoomFriend(FriendData friendData)
    {
        // Flags only the first seat with a matching DBID and does not call InitPlayerInfo, so the
        // display is not refreshed here.
        for (int i = 0; i < roomPlayerObjs.Length; ++i)
        {
            if (roomPlayerObjs[i] != null && roomPlayerObjs[i].DBID == friendData.dbID)
            {
                roomPlayerObjs[i].isFriend = true;
                return;
            }
        }
    }

    public string GetRoomPlayerName(int plot)
    {
        // Returns null for an empty seat; a plot outside 0 to 3 throws IndexOutOfRangeException.
        if (roomPlayerObjs[plot] != null)
        {
            return roomPlayerObjs[plot].playerName;
        }
        return null;
    }

    public RoomPlayerObj GetRoomPlayerObj(int plot)
    {
        if (roomPlayerObjs[plot] != null)
        {
            return roomPlayerObjs[plot];
        }
        return null;
    }

    /// <summary>
    /// 改变房间状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeRoomState(ROOMSTATE state)
    {
        // The camera changes first, then every occupied seat gets the same state; empty seats are
        // skipped.
        Camera3DCtrl.instance.ChangeState(state);
        for (int i = 0; i < roomPlayerObjs.Length; ++i)
        {
            if (roomPlayerObjs[i] != null)
            {
                roomPlayerObjs[i].SetState(state);
            }
        }
    }
}
