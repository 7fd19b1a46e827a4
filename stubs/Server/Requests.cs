// Stand-in of the KBEngine game server: the Account entity's server methods (baseCall/cellCall)
namespace KBEServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using KBEngine;

    public static partial class Server
    {
        static readonly Dictionary<string, string> finals = new Dictionary<string, string>
        {
            { "reqUseGold", "gold" }, { "reqUseDiamond", "diamond" }, { "reqUseEnergy", "energy" },
            { "reqAddExp", "exp" }, { "reqAddPvpCredit", "pvpCredit" }, { "reqAddCupNum", "cupNum" },
        };

        internal static void call(Session s, int eid, string method, object[] a, bool cell)
        {
            ServerAccount me = s.account;
            if (me == null || me.session != s || eid != me.eid || cell != (method == "reqTriggerEvent"))
            {
                Dbg.ERROR_MSG("server: refused " + method + " from entity " + eid);
                return;
            }
            try
            {
                handle(me, method, a ?? new object[0]);
            }
            catch (Exception e)
            {
                Dbg.ERROR_MSG("server: " + method + " failed: " + e);
            }
            Save();
        }

        // the client sends the exp added and what is left of it; the level rises as the level table counts, up to its last level
        static void RaiseLevel(ServerAccount me, int added)
        {
            int exp = Convert.ToInt32(me.props["exp"]) + added, level = me.level;
            while (levelExp.ContainsKey(level + 1) && exp >= levelExp[level])
                exp -= levelExp[level++];
            if (level != me.level)
                SetProp(me, "level", level);
        }

        static void handle(ServerAccount me, string method, object[] a)
        {
            Session s = me.session;
            Func<int, int> I = i => Convert.ToInt32(a[i]);
            Func<int, long> L = i => Convert.ToInt64(a[i]);
            Func<int, string> S = i => (string)a[i] ?? "";
            ServerAccount o = method.StartsWith("reqFriend") ? Find(L(0)) : null;
            string prop;
            if (method == "reqAddExp")
                RaiseLevel(me, I(0));
            if (finals.TryGetValue(method, out prop))
            {
                SetProp(me, prop, I(1));
                return;
            }
            switch (method)
            {
                case "reqUpdatePlayerName":
                    SetProp(me, "name", S(0));
                    break;
                case "reqUpdatePlayerInfo":
                    me.city = S(2);
                    SetProp(me, "name", S(0));
                    SetProp(me, "headImg", S(3));
                    SetProp(me, "signature", S(4));
                    break;
                case "reqCurrentTime":
                    Call(me, "onCurrentTime", Now());
                    break;
                case "reqAppDownLoadLink":
                    Call(me, "onAppDownLoadLink", AppDownloadLink);
                    break;
                case "reqClearData":
                    ClearData(me);
                    break;
                case "reqLogout":
                    goOffline(me);
                    s.Send("closed", 0, null, null);
                    break;
                case "sendMailAll":
                    long mid = nextMail++;
                    foreach (ServerAccount t in accounts.Values)
                    {
                        Dictionary<string, object> mail = Mail(mid, S(0), S(1), S(2), S(3), S(4));
                        t.mails.Add(mail);
                        Call(t, "onReveiveMailResp", mail);
                    }
                    break;
                case "reqMailRead":
                    Dictionary<string, object> m = me.mails.FirstOrDefault(x => (long)x["id"] == L(0));
                    if (m != null)
                        m["state"] = 1;
                    Call(me, "onMailReadReq", m ?? Dict("id", L(0)), (ushort)(m != null ? 0 : 1));
                    break;
                case "addActivitys":
                    activities.Add(Dict("id", nextActivity++, "type", I(0), "name", S(1), "title", S(2), "text", S(3), "time", a[4],
                        "timeout", a[5], "prmData", S(6), "userData", S(7), "state", 0));
                    foreach (ServerAccount t in accounts.Values)
                        Call(t, "onActivityInfoReq", Values(activities.Select(x => Activity(t, x))));
                    break;
                case "reqUpdateActivityData":
                    bool known = activities.Exists(x => (long)x["id"] == L(0));
                    if (known)
                        me.activityData[L(0)] = new object[] { I(1), S(2) };
                    Call(me, "onUpdateActivityData", L(0), known ? 0 : 1);
                    break;
                case "reqUpdateCharacterInfo":
                    me.characters[I(0)] = S(1);
                    break;
                case "reqUpdateMountInfo":
                    me.mounts[I(0)] = S(1);
                    break;
                case "reqUpdateMountEggs":
                    me.mountEggs = S(0);
                    break;
                case "reqUpdateCostumeInfo":
                    me.costumes[I(0) * 100000 + I(1)] = I(2);
                    break;
                case "reqUpdateMissionInfo":
                    me.missions[I(0)] = S(1);
                    break;
                case "reqUpdateSelectedItem":
                    if (I(0) == 1)
                        me.selectedCharacter = I(1);
                    else
                        me.selectedMount = I(1);
                    break;
                case "reqUpdateTaskInfo":
                    if (I(0) == 0)
                        me.dailyTask = S(1);
                    else
                        me.growTask = S(1);
                    break;
                case "reqUpdateHasPropInfo":
                    me.hasProps[I(0)] = S(1);
                    break;
                case "reqSpecialData":
                    me.specialData = S(0);
                    break;
                case "reqSendMessage":
                    IEnumerable<ServerAccount> to = I(0) == 2 ? accounts.Values
                        : L(1) != 0 ? new[] { me, Find(L(1)) }
                        : me.room != null ? me.room.members : new List<ServerAccount> { me };
                    foreach (ServerAccount t in to.Distinct().ToList())
                        Call(t, "onShowText", I(0), me.name + "," + me.dbid, S(2));
                    break;
                case "reqFriendAdd":
                    if (o != null && o != me && !me.friends.Contains(o.dbid) && !o.friendRequests.Contains(me.dbid))
                    {
                        o.friendRequests.Add(me.dbid);
                        Call(o, "onFriendRecvBeAddResp", Values(new[] { Brief(me) }));
                    }
                    break;
                case "reqFriendAccept":
                    if (o != null && me.friendRequests.Remove(o.dbid) && !me.friends.Contains(o.dbid))
                    {
                        me.friends.Add(o.dbid);
                        o.friends.Add(me.dbid);
                        o.friendRequests.Remove(me.dbid);
                        Call(me, "onFriendAcceptResp", o.dbid, 0);
                        Call(me, "onFriendListAddResp", Values(new[] { FriendEntry(me, o) }), 0);
                        Call(o, "onFriendListAddResp", Values(new[] { FriendEntry(o, me) }), 0);
                    }
                    else
                        Call(me, "onFriendAcceptResp", L(0), 1);
                    break;
                case "reqFriendReject":
                    me.friendRequests.Remove(L(0));
                    break;
                case "reqFriendDel":
                    bool was = me.friends.Remove(L(0));
                    Call(me, "onFriendDelResp", L(0), was ? 0 : 1);
                    if (was)
                    {
                        Call(me, "onFriendListRemoveResp", L(0));
                        if (o != null && o.friends.Remove(me.dbid))
                            Call(o, "onFriendListRemoveResp", me.dbid);
                    }
                    break;
                case "reqFriendSendNote":
                    bool friend = o != null && me.friends.Contains(o.dbid);
                    if (friend)
                    {
                        Dictionary<string, object> note = Dict("dbid", me.dbid, "name", me.name, "text", S(1), "time", Now());
                        o.notes.Add(note);
                        Call(o, "onFriendRecvNoteResp", note);
                    }
                    Call(me, "onFriendSendNoteResp", friend ? 0 : 1);
                    break;
                case "reqFriendReadNote":
                    me.notes.RemoveAll(n => (long)n["dbid"] == L(0));
                    break;
                case "reqFriendResearch":
                    Call(me, "onFriendResearchReqResp", Values(accounts.Values
                        .Where(t => t != me && (t.dbid == L(0) || S(1) != "" && t.name.Contains(S(1)))).Select(Brief)));
                    break;
                case "reqFriendBless":
                    if (me.friends.Contains(L(0)))
                    {
                        me.giftTimes[L(0)] = Now();
                        me.activityCounts["giveGiftValue"] = me.activityCounts.GetValueOrDefault("giveGiftValue") + 1;
                    }
                    break;
                case "reqUpdateRank":
                    me.rankScores[I(0)] = I(1);
                    break;
                case "reqGetRankData":
                    GetRankData(me, I(0), I(1), I(2));
                    break;
                default:
                    RoomCall(me, method, a, I, L, S);
                    break;
            }
        }

        // title, name, text, from_name, attachment
        static Dictionary<string, object> Mail(long id, params string[] s)
        {
            return Dict("id", id, "reason", 0, "title", s[0], "name", s[1], "text", s[2], "from_name", s[3], "attachment", s[4], "time", Now(), "timeout", 0u, "state", 0);
        }

        static void ClearData(ServerAccount me)
        {
            ServerAccount n = new ServerAccount(me.accountName, me.password, me.dbid);
            n.session = me.session;
            n.eid = me.eid;
            n.friends = me.friends;
            n.friendRequests = me.friendRequests;
            n.giftTimes = me.giftTimes;
            n.notes = me.notes;
            n.mails = me.mails;
            n.payState = me.payState;
            Welcome(n);
            LeaveRoom(me);
            accounts[me.accountName] = n;
            n.session.account = n;
            foreach (KeyValuePair<string, object> p in n.props)
                if (!Equals(me.props[p.Key], p.Value))
                    SetProp(n, p.Key, p.Value);
        }

        static int Score(ServerAccount a, int rankType)
        {
            int v;
            return a.rankScores.TryGetValue(rankType, out v) ? v : Convert.ToInt32(a.props[rankType == 0 ? "pvpCredit" : "level"]);
        }

        // userType 0: all accounts, 1: me and my friends; timeType 0: this week, 1: last week (none has ended in this run)
        static void GetRankData(ServerAccount me, int rankType, int userType, int timeType)
        {
            List<ServerAccount> l = timeType != 0 ? new List<ServerAccount>() : accounts.Values
                .Where(t => userType == 0 || t == me || me.friends.Contains(t.dbid))
                .OrderByDescending(t => Score(t, rankType)).ThenBy(t => t.dbid).ToList();
            Call(me, "onGetRankData", rankType, userType, timeType, Values(l.Select((t, i) =>
                Dict("dbid", t.dbid, "rank", i, "score", Score(t, rankType), "level", t.level, "name", t.name, "headImg", t.props["headImg"]))));
            Call(me, "onRankCallBack", rankType, userType, timeType, Score(me, rankType) + "," + (l.IndexOf(me) + 1) + ",0");
        }
    }
}
