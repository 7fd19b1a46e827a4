// Stand-in of the KBEngine game server: PVP rooms (teams), matching and the relay of in-game events
namespace KBEServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class Room
    {
        public int gameID;
        public int state;
        public float matchTime, finishTime;
        public bool loaded;
        public List<ServerAccount> members = new List<ServerAccount>();
        public List<long> invited = new List<long>();
        public Dictionary<long, int> progress = new Dictionary<long, int>();
        public List<long> robots = new List<long>();
        public List<long> finished = new List<long>();

        public ServerAccount master
        {
            get { return members[0]; }
        }
    }

    public static partial class Server
    {
        const int Idle = 0, Matching = 1, Playing = 2;
        // seconds from the first finish of a PVP race to its end (the client counts 9..0 down)
        const float FinishWait = 10f;
        static List<Room> rooms = new List<Room>();

        static Dictionary<string, object> Info(ServerAccount a)
        {
            string ch;
            if (!a.characters.TryGetValue(a.selectedCharacter - 1, out ch))
                ch = a.characters.Values.FirstOrDefault() ?? "";
            string mount;
            if (!a.mounts.TryGetValue(a.selectedMount, out mount))
                mount = a.selectedMount + ",0,0";
            Dictionary<string, object> d = Brief(a);
            d["point"] = a.props["pvpCredit"];
            d["character"] = ch;
            d["mount"] = mount;
            return d;
        }

        static void Cast(Room r, string method, params object[] args)
        {
            foreach (ServerAccount t in r.members)
                Call(t, method, args);
        }

        // a call made on `from`'s entity at every player of the game (flag 1: not at the sender, who already acted)
        static void Relay(Room r, ServerAccount from, int flag, string method, params object[] args)
        {
            foreach (ServerAccount t in r.members)
                if (flag == 0 || t != from)
                    t.session.Send("call", from.eid, method, args);
        }

        static Room NewRoom(ServerAccount me, int gameID)
        {
            LeaveRoom(me);
            Room r = new Room { gameID = gameID };
            r.members.Add(me);
            me.room = r;
            me.roomKnown = new List<long> { me.dbid };
            rooms.Add(r);
            return r;
        }

        static void LeaveRoom(ServerAccount me)
        {
            Room r = me.room;
            if (r == null)
                return;
            bool wasMaster = r.master == me;
            r.members.Remove(me);
            me.room = null;
            if (r.members.Count == 0)
            {
                rooms.Remove(r);
                return;
            }
            if (r.state == Playing)
            {
                Cast(r, "onRoomCallBack", 15, me.dbid.ToString());
                CheckGame(r);
                return;
            }
            r.state = Idle;
            Cast(r, "onUpdateRoomPlayer", 3, r.master.dbid, Values(new[] { Info(me) }));
            if (wasMaster)
                Cast(r, "onUpdateRoomPlayer", 5, r.master.dbid, Values(new object[0]));
        }

        static void RoomCall(ServerAccount me, string method, object[] a, Func<int, int> I, Func<int, long> L, Func<int, string> S)
        {
            Room r = me.room;
            ServerAccount o;
            switch (method)
            {
                case "reqEnterScene":
                    if (I(0) == 0)
                        LeaveRoom(me);
                    else if (I(1) == 0)
                        Call(me, "onUpdateRoomPlayer", 1, me.dbid, Values(new[] { Info(NewRoom(me, 0).master) }));
                    else
                    {
                        Dictionary<string, object> g = PvpGames.FirstOrDefault(x => Convert.ToInt32(x["nGameID"]) == I(1) && Convert.ToInt32(x["nGameOpen"]) != 0);
                        Call(me, "onPvpStartFailure", g != null ? 0 : 1);
                        if (g != null)
                        {
                            r = NewRoom(me, I(1));
                            me.roomKnown.Clear();
                            r.state = Matching;
                            r.matchTime = UnityEngine.Time.time;
                        }
                    }
                    break;
                case "reqAddFriendToTeam":
                    o = Find(L(0));
                    if (r != null && r.master == me && r.state == Idle && r.members.Count < 4 && o != null && o.online && !r.members.Contains(o))
                    {
                        r.invited.Add(o.dbid);
                        Call(o, "onFriendInvite", Brief(me), 0);
                    }
                    break;
                case "reqResFriendInvite":
                    o = Find(L(1));
                    Room t = o != null ? o.room : null;
                    if (t != null && t.invited.Remove(me.dbid) && I(0) == 2 && t.state == Idle && t.members.Count < 4)
                    {
                        LeaveRoom(me);
                        Cast(t, "onUpdateRoomPlayer", 2, t.master.dbid, Values(new[] { Info(me) }));
                        foreach (ServerAccount m in t.members)
                            m.roomKnown.Add(me.dbid);
                        t.members.Add(me);
                        me.room = t;
                        me.roomKnown = t.members.Select(m => m.dbid).ToList();
                        Call(me, "onUpdateRoomPlayer", 7, t.master.dbid, Values(t.members.Select(Info)));
                    }
                    break;
                case "reqSubFriendToTeam":
                    o = Find(L(0));
                    if (r != null && r.master == me && r.state == Idle && o != null && o != me && r.members.Remove(o))
                    {
                        o.room = null;
                        Call(o, "onUpdateRoomPlayer", 10, me.dbid, Values(new[] { Info(o) }));
                        Cast(r, "onUpdateRoomPlayer", 3, me.dbid, Values(new[] { Info(o) }));
                    }
                    break;
                case "reqLeaveTeam":
                case "reqLeavePvpTeam":
                    LeaveRoom(me);
                    break;
                case "reqChangeTeamState":
                    // kept nowhere: nothing the server answers depends on it
                    break;
                case "reqMatch":
                    if (r == null || r.master != me || r.state == Playing)
                        break;
                    r.state = I(1) == 0 ? Matching : Idle;
                    r.matchTime = UnityEngine.Time.time;
                    Cast(r, "onUpdateRoomPlayer", r.state == Matching ? 8 : 9, me.dbid, Values(new object[0]));
                    break;
                case "reqTriggerEvent":
                    if (r != null && r.state == Playing)
                        Relay(r, me, I(2), "onTriggerEvent", I(0), I(1), S(3), Convert.ToSingle(a[4]));
                    break;
                case "reqTriggerRoomEvent":
                    if (r != null && r.state == Playing)
                        RoomEvent(r, me, I(0), I(1), I(2), S(3), I(4));
                    break;
                default:
                    KBEngine.Dbg.ERROR_MSG("server: Account has no method " + method);
                    break;
            }
        }

        static void RoomEvent(Room r, ServerAccount me, int eventID, int botID, int flag, string param, int onlyID)
        {
            string[] p = param.Split(',');
            long d;
            long.TryParse(eventID == 11 && p.Length > 1 ? p[1] : p[0], out d);
            if ((eventID == 9 || eventID == 11 || eventID == 13) && d < 0 && !r.robots.Contains(d))
                r.robots.Add(d);
            if (eventID == 9)
                r.progress[d] = int.Parse(p[1]);
            if (eventID == 13)
            {
                if (!r.finished.Contains(d))
                    r.finished.Add(d);
                if (r.finished.Count == 1)
                    r.finishTime = UnityEngine.Time.time;
                int rank = r.finished.IndexOf(d) + 1;
                ServerAccount w = Find(d);
                if (w != null && rank == 1)
                    w.pvpWins++;
                if (w != null && rank == 1 && r.gameID != 0)
                    w.activityCounts["getFirstValue"] = w.activityCounts.GetValueOrDefault("getFirstValue") + 1;
                param += "," + rank + "," + (w != null ? w.pvpWins : 0);
            }
            Relay(r, me, flag, "onTriggerRoomEvent", eventID, botID, param, onlyID);
            CheckGame(r);
        }

        static void CheckGame(Room r)
        {
            List<long> all = r.members.Select(m => m.dbid).Concat(r.robots).ToList();
            if (!r.loaded && all.All(x => r.progress.ContainsKey(x) && r.progress[x] >= 100))
            {
                r.loaded = true;
                Cast(r, "onRoomCallBack", 10, "");
            }
            // the end: all finished, or the finish countdown after the first one ran out (the rest ranked after, in seat order)
            if (r.finished.Count > 0 && (all.All(r.finished.Contains) || UnityEngine.Time.time - r.finishTime >= FinishWait))
            {
                Dictionary<string, object> g = PvpGames.FirstOrDefault(x => Convert.ToInt32(x["nGameID"]) == r.gameID);
                string[] awards = g != null ? g["sAwardValues"].ToString().Split(';') : new string[0];
                List<long> order = r.finished.Where(all.Contains).Concat(all.Where(x => !r.finished.Contains(x))).ToList();
                Cast(r, "onRoomCallBack", 14, string.Join(",", order) + string.Concat(order.Select((x, i) => ";" + Reward(r, x, i, order.Count, i < awards.Length ? awards[i] : ""))));
                r.state = Idle;
            }
        }

        // a place's reward in the result bar's keys (7 exp, 4 coin, 5 diamond, 6 energy from the game's AwardType award);
        // a ladder game also moves the pvp credit by 10 per place won or lost: "&old,change"
        static string Reward(Room r, long dbid, int i, int n, string award)
        {
            string s = "7:" + 10 * (n - i) + string.Concat(award.Split(',').Select(a => a.Split(':')).Where(a => a.Length == 2 && a[0].Length == 1 && a[0][0] < '3').Select(a => "," + "645"[a[0][0] - '0'] + ":" + a[1]));
            ServerAccount w = Find(dbid);
            if (r.gameID == 0)
                return s;
            int old = w != null ? Convert.ToInt32(w.props["pvpCredit"]) : 0, change = Math.Max(-old, 10 * (n - 1 - 2 * i));
            if (w != null)
                SetProp(w, "pvpCredit", old + change);
            return s + "&" + old + "," + change;
        }

        // the matcher: after MatchWait seconds of game time, matching teams of one game are merged (up to 4 players) and the game starts
        internal static void tick()
        {
            foreach (Room r in rooms.ToList())
            {
                if (r.state == Playing)
                    CheckGame(r);
                if (r.state != Matching || UnityEngine.Time.time - r.matchTime < MatchWait || !rooms.Contains(r))
                    continue;
                foreach (Room o in rooms.ToList())
                    if (o != r && o.state == Matching && o.gameID == r.gameID && o.members.Count + r.members.Count <= 4)
                    {
                        foreach (ServerAccount m in o.members)
                            m.room = r;
                        r.members.AddRange(o.members);
                        rooms.Remove(o);
                    }
                Start(r);
            }
        }

        static void Start(Room r)
        {
            r.state = Playing;
            r.loaded = false;
            r.invited.Clear();
            r.progress.Clear();
            r.robots.Clear();
            r.finished.Clear();
            // robots (dbids -1, -2…, from ServerData.json) fill a team still short of players; the master client drives them
            List<Dictionary<string, object>> bots = data.GetProperty("robots").EnumerateArray().Take(4 - r.members.Count).Select(Plain).Cast<Dictionary<string, object>>().ToList();
            for (int i = 0; i < bots.Count; i++)
            {
                bots[i]["dbid"] = -1L - i;
                r.robots.Add(-1L - i);
            }
            List<long> ids = r.members.Select(m => m.dbid).Concat(r.robots).ToList();
            foreach (ServerAccount m in r.members)
            {
                List<Dictionary<string, object>> add = r.members.Where(x => !m.roomKnown.Contains(x.dbid)).Select(Info).Concat(bots).ToList();
                if (add.Count > 0)
                    Call(m, "onUpdateRoomPlayer", 2, r.master.dbid, Values(add));
                m.roomKnown = new List<long>(ids);
                foreach (ServerAccount x in r.members)
                    if (x != m)
                        m.session.Send("enter", x.eid, "Account", new object[] { new Dictionary<string, object>(x.props) });
            }
            Cast(r, "onRoomCallBack", 8, string.Join(",", ids) + ";" + PvpMap + "," + rng.Next(int.MaxValue));
        }
    }
}
