// Stand-in of the KBEngine game server: accounts, login, and the public API for tests
namespace KBEServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json.Nodes;
    using KBEngine;

    // one client connection; the server talks to the client only through Send
    public abstract class Session
    {
        public ServerAccount account;

        // kind: created, enter, call, prop, failed, kicked, closed
        internal abstract void Send(string kind, int eid, string name, object[] args);
    }

    // a second client for tests: records what the server sends it
    public class RecordingSession : Session
    {
        public List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        internal override void Send(string kind, int eid, string name, object[] args)
        {
            Calls.Add(new KeyValuePair<string, object[]>(kind == "call" ? name : kind == "prop" ? "set_" + name : kind, args));
        }

        public void Call(string method, params object[] args)
        {
            Server.call(this, account == null ? 0 : account.eid, method, args, method == "reqTriggerEvent");
        }

        public void Logout()
        {
            Server.disconnect(this);
        }
    }

    public static partial class Server
    {
        public static string Ip = "127.0.0.1";
        public static int Port = 20013;
        public static string Version = "1.0.0";
        public static string AppDownloadLink = "";
        // the ladder games offered (PVPParam fields as keys), from ServerData.json
        public static List<Dictionary<string, object>> PvpGames;
        // "stage,difficulty,length" of PVP maps; the seed is drawn per game
        public static string PvpMap = "0,0,250";
        public static float MatchWait = 1f;

        static Dictionary<string, ServerAccount> accounts = new Dictionary<string, ServerAccount>();
        static List<Dictionary<string, object>> activities = new List<Dictionary<string, object>>();
        static long nextDbid = 1, nextMail = 1, nextActivity = 1;
        static int nextEid = 1;
        static ulong nextUuid = 1;
        static Random rng = new Random(1);

        public static RecordingSession Login(string accountName, string password)
        {
            RecordingSession s = new RecordingSession();
            login(s, accountName, password, new byte[0]);
            return s;
        }

        public static IEnumerable<ServerAccount> Accounts
        {
            get { return accounts.Values; }
        }

        public static ServerAccount Find(string accountName)
        {
            ServerAccount a;
            accounts.TryGetValue(accountName ?? "", out a);
            return a;
        }

        public static ServerAccount Find(long dbid)
        {
            return accounts.Values.FirstOrDefault(a => a.dbid == dbid);
        }

        internal static bool listens(string ip, int port)
        {
            return (ip == Ip || ip == "localhost") && port == Port;
        }

        /// <summary>
        /// The login data (datas) is ignored here. In KBEngine, the loginapp script's
        /// onRequestLogin receives it along with the name and password, and can refuse the login or
        /// change what is passed on.
        /// </summary>
        internal static void login(Session s, string name, string password, byte[] datas)
        {
            ServerAccount a = Find(name);
            ushort code = string.IsNullOrEmpty(name) ? (ushort)5 : a != null && a.password != (password ?? "") ? (ushort)4 : (ushort)0;
            if (code != 0)
            {
                s.Send("failed", 0, null, new object[] { code, new byte[0] });
                return;
            }
            if (a == null)
            {
                accounts[name] = a = new ServerAccount(name, password ?? "", nextDbid++);
                Welcome(a);
            }
            if (a.online)
            {
                Session old = a.session;
                old.Send("kicked", 0, null, new object[] { (ushort)9 });
                goOffline(a);
                old.Send("closed", 0, null, null);
            }
            a.session = s;
            s.account = a;
            a.eid = nextEid++;
            s.Send("created", a.eid, "Account", new object[] { nextUuid++, new Dictionary<string, object>(a.props) });
            Call(a, "onAccountInfo", Version);
            Call(a, "onGetTripTime", 0f);
            Call(a, "onCurrentTime", Now());
            if (!a.isNew)
            {
                Call(a, "onCharacterList", Values(a.characters.Values));
                Call(a, "onMountList", Values(a.mounts.Values));
                Call(a, "onMountEggsList", a.mountEggs);
                Call(a, "onCostumeList", Values(a.costumes.Select(c => Dict("type", c.Key / 100000, "id", c.Key % 100000, "info", c.Value))));
                Call(a, "onFinishedMissions", Values(a.missions.Values));
                Call(a, "onTaskInfo", a.dailyTask, a.growTask);
                Call(a, "onHasPropInfo", Values(a.hasProps.Values));
                Call(a, "onSpecialData", a.specialData);
                Call(a, "onSelectItem", a.selectedCharacter, a.selectedMount);
            }
            Call(a, "onFirstLogin", a.isNew ? 0 : 1);
            a.isNew = false;
            Call(a, "onFriendListResp", Values(a.friends.Select(d => FriendEntry(a, Find(d)))), 0);
            if (a.friendRequests.Count > 0)
                Call(a, "onFriendRecvBeAddResp", Values(a.friendRequests.Select(d => Brief(Find(d)))));
            foreach (Dictionary<string, object> note in a.notes)
                Call(a, "onFriendRecvNoteResp", note);
            Call(a, "onMailInfoReq", Values(a.mails));
            Call(a, "onActivityInfoReq", Values(activities.Select(x => Activity(a, x))));
            Call(a, "onNoticeInfoReq", Values(data.GetProperty("notices").EnumerateArray().Select(Plain)));
            Call(a, "onPvpAllGameParam", Values(PvpGames));
            Call(a, "onUpdatePayState", a.payState);
            foreach (long d in a.friends)
                Call(Find(d), "onFriendStatus", a.dbid, 1);
            Save();
        }

        // the client closed its connection
        internal static void disconnect(Session s)
        {
            if (s.account != null && s.account.session == s)
                goOffline(s.account);
        }

        static void goOffline(ServerAccount a)
        {
            LeaveRoom(a);
            a.session = null;
            foreach (long d in a.friends)
                Call(Find(d), "onFriendStatus", a.dbid, 0);
        }

        static void Call(ServerAccount a, string method, params object[] args)
        {
            if (a != null && a.online)
                a.session.Send("call", a.eid, method, args);
        }

        static void SetProp(ServerAccount a, string name, object v)
        {
            a.props[name] = v;
            if (a.online)
                a.session.Send("prop", a.eid, name, new object[] { v });
        }

        static uint Now()
        {
            return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        static Dictionary<string, object> Values<T>(IEnumerable<T> items)
        {
            return Dict("values", items.Cast<object>().ToList());
        }

        static Dictionary<string, object> Dict(params object[] kv)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            for (int i = 0; i < kv.Length; i += 2)
                d[(string)kv[i]] = kv[i + 1];
            return d;
        }

        static Dictionary<string, object> Brief(ServerAccount a)
        {
            return Dict("name", a.name, "dbid", a.dbid, "level", a.level);
        }

        static Dictionary<string, object> FriendEntry(ServerAccount me, ServerAccount f)
        {
            long t;
            me.giftTimes.TryGetValue(f.dbid, out t);
            Dictionary<string, object> d = Brief(f);
            d["state"] = f.online ? 1 : 0;
            d["giftTime"] = t;
            return d;
        }

        static Dictionary<string, object> Activity(ServerAccount a, Dictionary<string, object> x)
        {
            object[] u;
            Dictionary<string, object> d = new Dictionary<string, object>(x);
            if (a.activityData.TryGetValue((long)x["id"], out u))
            {
                d["state"] = u[0];
                d["userData"] = u[1];
            }
            // the keys the server counts itself, over what the client stored
            JsonObject user = JsonNode.Parse((string)d["userData"]).AsObject();
            foreach (KeyValuePair<string, int> c in a.activityCounts)
                if (user.ContainsKey(c.Key))
                {
                    user[c.Key] = c.Value;
                    d["userData"] = user.ToJsonString();
                }
            return d;
        }
    }
}
