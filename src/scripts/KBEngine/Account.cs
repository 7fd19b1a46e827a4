/*
 * Client-side account entity for the KBEngine plugin. The req methods send remote calls to the
 * server through baseCall, or through cellCall for reqTriggerEvent. Handlers named on... and
 * set_... repackage incoming server calls and property changes as named out-events through
 * KBEngine.Event.fireOut, so game and UI code listen for event names instead of holding this
 * entity. Collection replies arrive as a dictionary with the list under the "values" key, and
 * those handlers unwrap the list before firing. Several requests pass player-entered text through
 * StringToUniCode.ToUnicodeString before sending it.
 */
namespace KBEngine
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using MiniJSON;

    public class Account : Entity
    {
        public string PlayerName;
        public uint PlayerLevel;
        public uint Coin;
        public uint Diamond;
        public int PlotID = -1;
        public int RankID = -1;

        public ServerPlayerData playerData = null;

        private Dictionary<string, object> playerMotion = new Dictionary<string, object>();
        private Dictionary<string, object> mKillInfo = new Dictionary<string, object>();

        public bool IsReady = false;

        public Account()
            : base()
        {

        }

        public override void __init__()
        {
        }

        public void onAccountInfo(string serverVersion)
        {
            Dbg.DEBUG_MSG("Account::onAccountInfo serverVersion : " + serverVersion);
            // Announces the login under onLoginSuccessfully with the entity UUID, the entity id,
            // the server version and this entity itself, so listeners receive the account object
            // through the event.
            KBEngine.Event.fireOut("onLoginSuccessfully", new object[] { KBEngineApp.app.entity_uuid, id, serverVersion, this });
        }

        public void reqUpdatePlayerName(string name)
        {
            baseCall("reqUpdatePlayerName", name);
        }

        public override void onEnterWorld()
        {
            base.onEnterWorld();
        }

        public override void onEnterSpace()
        {
            base.onEnterSpace();
        }

        public void onGetTripTime(float time)
        {
            // Stores the round trip in milliseconds as text; for example, 0.085 s becomes "85".
            // reqTriggerEvent parses this value back, so it has to stay plain number text.
            HUDFPS.TripTime = (time * 1000.0f).ToString();
        }

        public void reqCurrentTime()
        {
            baseCall("reqCurrentTime");
        }

        public void onCurrentTime(UInt32 time)
        {
            // Convert.ToInt32 throws OverflowException for a UInt32 above Int32.MaxValue, so the
            // event fires only for times that fit in a signed int.
            KBEngine.Event.fireOut("onCurrentTime", new object[] { System.Convert.ToInt32(time) });
        }

        public void onShowMessage(string message)
        {
        }

        public void reqAppDownLoadLink(int systype, int vertype)
        {
            baseCall("reqAppDownLoadLink", systype, vertype);

        }

        public void onAppDownLoadLink(string downloadlink)
        {
            KBEngine.Event.fireOut("onAppDownLoadLink", new object[] { downloadlink });
        }

        //清除玩家数据
        public void reqClearData()
        {
            baseCall("reqClearData");
        }

        public void onShowTextID(int style, int id)
        {
            KBEngine.Event.fireOut("onShowTextID", new object[] { style, id });
        }

        public void reqLogout()
        {
            Dbg.DEBUG_MSG("Account.reqLogout");
            baseCall("reqLogout");
        }

        //邮件

        public void reqSendMailAll(string title, string name, string text, string fromname, string attachment)
        {
            // Title, name, body and sender name are Unicode-escaped, while the attachment string
            // is sent as is. The server method is called sendMailAll, without the req prefix.
            baseCall("sendMailAll", global::StringToUniCode.ToUnicodeString(title), global::StringToUniCode.ToUnicodeString(name), global::StringToUniCode.ToUnicodeString(text), global::StringToUniCode.ToUnicodeString(fromname), attachment);
        }

        public void reqMailRead(long mailid)
        {
            baseCall("reqMailRead", mailid);
        }

        public void onMailReadReq(Dictionary<string, object> mail, UInt16 errorcode)
        {
            Debug.Log("errorcode : " + System.Convert.ToInt32(errorcode));
            // The error code is logged as an int but forwarded to listeners as the original
            // UInt16.
            KBEngine.Event.fireOut("onMailReadReq", new object[] { mail, errorcode });
        }

        public void onReveiveMailResp(Dictionary<string, object> mail)
        {
            // Json.Serialize is used only for the log line; listeners receive the dictionary
            // itself.
            Debug.Log("mail : " + Json.Serialize(mail));
            KBEngine.Event.fireOut("onReveiveMailResp", new object[] { mail });
        }

        public void onMailInfoReq(Dictionary<string, object> mails)
        {
            // The indexer throws KeyNotFoundException if the reply has no "values" key. The as
            // cast yields null instead of throwing when the entry is not a List<object>, so
            // listeners can receive null. The other list handlers below unwrap their replies the
            // same way.
            List<object> dataList = mails["values"] as List<object>;
            KBEngine.Event.fireOut("onMailInfoReq", new object[] { dataList });
        }

        //活动
        public void addActivity(int atype, string name, string title, string text, int time, int timeout, string data, string userdata)
        {
            // Convert.ToInt16 and Convert.ToUInt32 throw OverflowException when atype falls
            // outside Int16 or when time or timeout is negative. The call goes to the server
            // method named addActivitys.
            baseCall("addActivitys", System.Convert.ToInt16(atype), StringToUniCode.ToUnicodeString(name), StringToUniCode.ToUnicodeString(title), StringToUniCode.ToUnicodeString(text), System.Convert.ToUInt32(time), System.Convert.ToUInt32(timeout), data, userdata);
        }

        public void onActivityInfoReq(Dictionary<string, object> activitys)
        {
            // The log line reads Count on the unwrapped list, so a missing or non-list "values"
            // entry throws here before the event fires.
            Debug.Log("activity count " + (activitys["values"] as List<object>).Count);
            KBEngine.Event.fireOut("onActivityInfoReq", new object[] { activitys["values"] as List<object> });
        }

        public void reqUpdateActivityData(long aid, int state, string userdata)
        {
            baseCall("reqUpdateActivityData", aid, state, userdata);
        }


        public void onUpdateActivityData(long activityID, int errorcode)
        {
            Debug.Log("activityID " + activityID + ", errorcode : " + errorcode);
            KBEngine.Event.fireOut("onUpdateActivityData", new object[] { System.Convert.ToInt64(activityID), errorcode });
        }

        //公告
        public void onNoticeInfoReq(Dictionary<string, object> notices)
        {
            KBEngine.Event.fireOut("onNoticeInfoReq", new object[] { notices["values"] as List<object> });
        }

        //已购买角色

        public void reqUpdateCharacterInfo(int id, string info)
        {
            baseCall("reqUpdateCharacterInfo", id, info);
        }

        public void onCharacterList(Dictionary<string, object> characters)
        {
            List<object> dataList = characters["values"] as List<object>;
            KBEngine.Event.fireOut("onCharacterList", new object[] { dataList });
        }

        //已购买坐骑

        public void reqUpdateMountInfo(int id, string info)
        {
            baseCall("reqUpdateMountInfo", id, info);
        }

        public void onMountList(Dictionary<string, object> mounts)
        {
            List<object> dataList = mounts["values"] as List<object>;
            KBEngine.Event.fireOut("onMountList", new object[] { dataList });
        }

        //刷出来的蛋

        public void reqUpdateMountEggs(string info)
        {
            baseCall("reqUpdateMountEggs", info);
        }

        public void onMountEggsList(string info)
        {
            // Egg info arrives as a single string rather than a "values" list and is forwarded
            // unchanged.
            KBEngine.Event.fireOut("onMountEggsList", new object[] { info });
        }

        //服装
        public void reqUpdateCostumeInfo(int type, int id, int info)
        {
            baseCall("reqUpdateCostumeInfo", type, id, info);
        }

        public void onCostumeList(Dictionary<string, object> costumes)
        {
            List<object> dataList = costumes["values"] as List<object>;
            KBEngine.Event.fireOut("onCostumeList", new object[] { dataList });
        }

        //任务

        public void reqUpdateMissionInfo(int id, string info)
        {
            baseCall("reqUpdateMissionInfo", id, info);
        }

        public void onFinishedMissions(Dictionary<string, object> missions)
        {
            List<object> dataList = missions["values"] as List<object>;
            KBEngine.Event.fireOut("onFinishedMissions", new object[] { dataList });
        }

        #region 玩家属性及其相关设置
        /// <summary>
        /// The set_ methods receive the property's previous value as old. The ones that fire read
        /// the new value with getDefinedPropterty and send a setX event carrying the new value
        /// first, then the old. set_name, set_headImg and set_signature fire nothing.
        /// </summary>
        public virtual void set_name(object old)
        {

        }

        public virtual void set_headImg(object old)
        {
        }

        public virtual void set_signature(object old)
        {
        }

        public virtual void set_level(object old)
        {
            // For example, level going from 4 to 5 fires setLevel with arguments {5, 4}.
            object a = getDefinedPropterty("level");
            KBEngine.Event.fireOut("setLevel", new object[] { a, old });
        }

        public virtual void set_exp(object old)
        {
            object a = getDefinedPropterty("exp");
            KBEngine.Event.fireOut("setExp", new object[] { a, old });
        }

        public virtual void set_energy(object old)
        {
            object a = getDefinedPropterty("energy");
            KBEngine.Event.fireOut("setEnergy", new object[] { a, old });
        }

        public virtual void set_gold(object old)
        {
            object a = getDefinedPropterty("gold");
            KBEngine.Event.fireOut("setGold", new object[] { a, old });
        }


        public virtual void set_diamond(object old)
        {
            object a = getDefinedPropterty("diamond");
            KBEngine.Event.fireOut("setDiamond", new object[] { a, old });
        }

        public virtual void set_pvpCredit(object old)
        {
            object a = getDefinedPropterty("pvpCredit");
            KBEngine.Event.fireOut("setPvpCredit", new object[] { a, old });
        }

        public virtual void set_cupNum(object old)
        {
            object a = getDefinedPropterty("cupNum");
            KBEngine.Event.fireOut("setCupNum", new object[] { a, old });
        }
        #endregion

        public void onFirstLogin(int flag)
        {
            KBEngine.Event.fireOut("onFirstLogin", new object[] { flag });
        }

        public void reqUpdatePlayerInfo(string name, int gender, string city, string headImg, string signature)
        {
            // Name, city and signature are Unicode-escaped; gender and headImg are sent unchanged.
            baseCall("reqUpdatePlayerInfo", global::StringToUniCode.ToUnicodeString(name), gender, global::StringToUniCode.ToUnicodeString(city), headImg, global::StringToUniCode.ToUnicodeString(signature));
        }

        public void reqUseGold(int value, int final)
        {
            // The six reqUse and reqAdd calls send the amount and the final value exactly as
            // given; the client checks or computes nothing here.
            baseCall("reqUseGold", value, final);
        }

        public void reqUseDiamond(int value, int final)
        {
            baseCall("reqUseDiamond", value, final);
        }

        public void reqUseEnergy(int value, int final)
        {
            baseCall("reqUseEnergy", value, final);
        }

        public void reqAddExp(int value, int final)
        {
            baseCall("reqAddExp", value, final);
        }

        public void reqAddPvpCredit(int value, int final)
        {
            baseCall("reqAddPvpCredit", value, final);
        }

        public void reqAddCupNum(int value, int final)
        {
            baseCall("reqAddCupNum", value, final);
        }

        public void reqUpdateSelectedItem(int type, int id)
        {
            baseCall("reqUpdateSelectedItem", type, id);
        }

        public void onUseItem(int flag, int id)
        {
            KBEngine.Event.fireOut("onUseItem", new object[] { flag, id });
        }


        /////////////////////////////////// 任务/////////////////////////////////////////

        public void reqUpdateTaskInfo(int cid, string info)
        {
            baseCall("reqUpdateTaskInfo", cid, info);
        }

        public void onTaskInfo(string dailyTask, string growTask)
        {
            // Daily and growth task data arrive as two strings and are forwarded together in one
            // event.
            KBEngine.Event.fireOut("onTaskInfo", new object[] { dailyTask, growTask });
        }

        public void reqUpdateHasPropInfo(int id, string info)
        {
            baseCall("reqUpdateHasPropInfo", id, info);
        }

        public void onHasPropInfo(Dictionary<string, object> props)
        {
            List<object> dataList = props["values"] as List<object>;
            KBEngine.Event.fireOut("onHasPropInfo", new object[] { dataList });
        }


        ///////////////////////////////角色状态///////////////////////////////

        public void reqSpecialData(string info)
        {
            baseCall("reqSpecialData", info);
        }

        public void onSpecialData(string info)
        {
            KBEngine.Event.fireOut("onSpecialData", new object[] { info });
        }


        public void onSelectItem(int characterIndex, int mountIndex)
        {
            KBEngine.Event.fireOut("onSelectItem", new object[] { characterIndex, mountIndex });
        }

        /////////////////////////////////// 聊天////////////////////////////////////
        public void reqSendMessage(int channel, long dbid, string message)
        {
            // The message text is sent without the Unicode escaping that reqFriendSendNote
            // applies.
            baseCall("reqSendMessage", channel, dbid, message);
        }

        public void onShowText(int channel, string sender, string message)
        {
            KBEngine.Event.fireOut("onShowText", new object[] { channel, sender, message });
        }
        /////////////////////////////////// 支付////////////////////////////////////
        public void onUpdatePayState(int state)
        {
            KBEngine.Event.fireOut("onUpdatePayState", new object[] { state });
        }

        //好友

        public void reqFriendAdd(long dbid)
        {
            // Friend requests identify the other player by database ID.
            baseCall("reqFriendAdd", dbid);
        }

        public void onFriendRecvBeAddResp(Dictionary<string, object> resp)
        {
            List<object> dataList = resp["values"] as List<object>;
            KBEngine.Event.fireOut("onFriendRecvBeAddResp", new object[] { dataList });
        }

        public void reqFriendAccept(long dbid)
        {
            baseCall("reqFriendAccept", dbid);
        }

        public void onFriendAcceptResp(long dbid, Int32 error)
        {
            // Friend replies carry an Int32 error that is passed through unchanged; the client
            // does not interpret it here.
            KBEngine.Event.fireOut("onFriendAcceptResp", new object[] { dbid, error });
        }

        public void reqFriendReject(long dbid)
        {
            baseCall("reqFriendReject", dbid);
        }

        public void onFriendListResp(Dictionary<string, object> friends, Int32 error)
        {
            List<object> dataList = friends["values"] as List<object>;
            // The error code follows the unwrapped friend list in the event arguments.
            KBEngine.Event.fireOut("onFriendListResp", new object[] { dataList, error });
        }

        public void onFriendListRemoveResp(long dbid)
        {
            KBEngine.Event.fireOut("onFriendListRemoveResp", new object[] { dbid });
        }

        public void onFriendListAddResp(Dictionary<string, object> friends, Int32 error)
        {
            List<object> dataList = friends["values"] as List<object>;
            KBEngine.Event.fireOut("onFriendListAddResp", new object[] { dataList, error });
        }

        public void reqFriendDel(long dbid)
        {
            baseCall("reqFriendDel", dbid);
        }

        public void onFriendDelResp(long dbid, Int32 error)
        {
            KBEngine.Event.fireOut("onFriendDelResp", new object[] { dbid, error });
        }

        public void onFriendStatus(long dbid, Int32 state)
        {
            KBEngine.Event.fireOut("onFriendStatus", new object[] { dbid, state });
        }

        public void reqFriendSendNote(long dbid, string text)
        {
            // Note text is Unicode-escaped before sending.
            baseCall("reqFriendSendNote", dbid, global::StringToUniCode.ToUnicodeString(text));
        }

        public void onFriendSendNoteResp(Int32 error)
        {
            KBEngine.Event.fireOut("onFriendSendNoteResp", new object[] { error });
        }

        public void reqFriendReadNote(long dbid)
        {
            baseCall("reqFriendReadNote", dbid);
        }

        public void onFriendRecvNoteResp(Dictionary<string, object> note)
        {
            KBEngine.Event.fireOut("onFriendRecvNoteResp", new object[] { note });
        }

        public void reqFriendResearch(long dbid, string name)
        {
            // Both the database ID and the escaped name are sent, so the server receives both
            // search keys at once.
            baseCall("reqFriendResearch", dbid, global::StringToUniCode.ToUnicodeString(name));
        }

        public void onFriendResearchReqResp(Dictionary<string, object> items)
        {
            List<object> dataList = items["values"] as List<object>;
            KBEngine.Event.fireOut("onFriendResearchReqResp", new object[] { dataList });
        }

        public void reqFriendBless(long dbid)
        {
            baseCall("reqFriendBless", dbid);
        }

        ///////////////////////////////游戏逻辑 ///////////////////////////////
        public void reqTriggerEvent(int eventID, int botID, int flag, string param)
        {
            Dbg.DEBUG_MSG("Account.reqTriggerEvent " + eventID + ", botID : " + botID + ", flag : " + flag + ", param : " + param);
            // Goes to the cell part of the entity with cellCall, unlike the other requests, and
            // appends half the stored round-trip value; for example, TripTime "85" adds 42.5.
            // Single.Parse needs TripTime to hold number text, as onGetTripTime writes it.
            cellCall("reqTriggerEvent", eventID, botID, flag, param, System.Single.Parse(HUDFPS.TripTime) * 0.5f);
        }

        public void onTriggerEvent(int eventID, int botID, string param, float time)
        {
            // This entity is the first argument, so listeners know which account received the
            // event; the server's time value is last.
            KBEngine.Event.fireOut("onTriggerEvent", new object[] { this, eventID, botID, param, time });
        }

        public void reqTriggerRoomEvent(int eventID, int botID, int flag, string param, int onlyID)
        {
            // Room events go through baseCall rather than cellCall and carry onlyID as the last
            // argument.
            baseCall("reqTriggerRoomEvent", eventID, botID, flag, param, onlyID);
        }

        public void onTriggerRoomEvent(int eventID, int botID, string param, int onlyID)
        {
            KBEngine.Event.fireOut("onTriggerRoomEvent", new object[] { this, eventID, botID, param, onlyID });
        }

        public void onRoomCallBack(int msgID, string param)
        {
            KBEngine.Event.fireOut("onRoomCallBack", new object[] { msgID, param });
        }

        public void reqEnterScene(int scene, int type)
        {
            baseCall("reqEnterScene", scene, type);
        }

        public void onPvpAllGameParam(Dictionary<string, object> gameParam)
        {
            List<object> dataList = gameParam["values"] as List<object>;
            KBEngine.Event.fireOut("onPvpAllGameParam", new object[] { dataList });
        }

        public void onPvpStartFailure(Int32 nError)
        {
            KBEngine.Event.fireOut("onPvpStartFailure", new object[] { nError });
        }

        ///////////////////////////////组队///////////////////////////////
        public void reqAddFriendToTeam(long dbid)
        {
            baseCall("reqAddFriendToTeam", dbid);
        }

        public void reqSubFriendToTeam(long dbid)
        {
            baseCall("reqSubFriendToTeam", dbid);
        }


        public void reqResFriendInvite(int msgID, long dbid)
        {
            baseCall("reqResFriendInvite", msgID, dbid);
        }

        public void reqLeaveTeam(long dbid)
        {
            baseCall("reqLeaveTeam", dbid);
        }

        public void reqChangeTeamState(int state)
        {
            baseCall("reqChangeTeamState", state);
        }

        public void onFriendInvite(Dictionary<string, object> friend, int error)
        {
            KBEngine.Event.fireOut("onFriendInvite", new object[] { friend, error });
        }

        public void onUpdateRoomPlayer(int msgID, long dbid, Dictionary<string, object> playerInfos)
        {
            List<object> dataList = playerInfos["values"] as List<object>;
            // msgID and dbid are forwarded ahead of the unwrapped player list.
            KBEngine.Event.fireOut("onUpdateRoomPlayer", new object[] { msgID, dbid, dataList });
        }

        public void reqMatch(long dbid, int status)
        {
            baseCall("reqMatch", dbid, status);
        }

        //client to base
        public void reqLeavePvpTeam()
        {
            baseCall("reqLeavePvpTeam");
        }

        //客户端向服务器请求排行数据。
        public void reqUpdateRank(int rankType, int score)
        {
            // rankType selects the ranking the score is submitted to.
            baseCall("reqUpdateRank", rankType, score);
        }

        //客户端向服务器请求刷新排行数据。
        public void reqGetRankData(int rankType, int userType, int timeType)
        {
            baseCall("reqGetRankData", rankType, userType, timeType);
        }

        //服务器通知到客户端的信息
        public void onGetRankData(int rankType, int userType, int timeType, Dictionary<string, object> data)
        {
            List<object> dataList = data["values"] as List<object>;
            // The same rankType, userType and timeType values sent by reqGetRankData are echoed
            // ahead of the unwrapped list.
            KBEngine.Event.fireOut("onGetRankData", new object[] { rankType, userType, timeType, dataList });
        }

        public void onRankCallBack(int rankType, int userType, int timeType, string param)
        {
            KBEngine.Event.fireOut("onRankCallBack", new object[] { rankType, userType, timeType, param });
        }
    }
}
