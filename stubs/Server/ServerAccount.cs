// Stand-in of the KBEngine game server: what the server keeps of one account
namespace KBEServer
{
    using System.Collections.Generic;

    public class ServerAccount
    {
        public string accountName;
        public string password;
        public long dbid;
        public bool isNew = true;
        public int payState;
        public string city = "";
        // the entity's defined properties, as the client sees them
        public Dictionary<string, object> props = new Dictionary<string, object>();
        public SortedDictionary<int, string> characters = new SortedDictionary<int, string>();
        public SortedDictionary<int, string> mounts = new SortedDictionary<int, string>();
        public SortedDictionary<int, string> missions = new SortedDictionary<int, string>();
        public SortedDictionary<int, string> hasProps = new SortedDictionary<int, string>();
        // key: type * 100000 + id
        public SortedDictionary<int, int> costumes = new SortedDictionary<int, int>();
        public string mountEggs = "";
        public string dailyTask = "";
        public string growTask = "";
        public string specialData = "";
        public int selectedCharacter;
        public int selectedMount;
        public Dictionary<int, int> rankScores = new Dictionary<int, int>();
        public int pvpWins;
        public List<long> friends = new List<long>();
        public List<long> friendRequests = new List<long>();
        public Dictionary<long, long> giftTimes = new Dictionary<long, long>();
        public List<Dictionary<string, object>> notes = new List<Dictionary<string, object>>();
        // activity id -> [state, userdata]
        public Dictionary<long, object[]> activityData = new Dictionary<long, object[]>();
        // the activities' user-data keys the server counts itself: giveGiftValue (gifts to friends), getFirstValue (ladder first places)
        public Dictionary<string, int> activityCounts = new Dictionary<string, int>();
        public List<Dictionary<string, object>> mails = new List<Dictionary<string, object>>();

        [System.Text.Json.Serialization.JsonIgnore]
        public Session session;
        [System.Text.Json.Serialization.JsonIgnore]
        public int eid;
        internal Room room;
        internal List<long> roomKnown = new List<long>();

        public ServerAccount(string accountName, string password, long dbid)
        {
            this.accountName = accountName;
            this.password = password;
            this.dbid = dbid;
            props["name"] = "";
            props["dbid"] = dbid;
            props["level"] = 1;
            foreach (string p in new[] { "exp", "gold", "diamond", "energy", "pvpCredit", "cupNum", "permission" })
                props[p] = 0;
            props["headImg"] = "";
            props["signature"] = "";
        }

        public bool online
        {
            get { return session != null; }
        }

        public string name
        {
            get { return (string)props["name"]; }
        }

        public int level
        {
            get { return (int)props["level"]; }
        }
    }
}
