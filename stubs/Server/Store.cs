// Stand-in of the KBEngine game server: its database, kept in a file under persistentDataPath across runs
namespace KBEServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    public static partial class Server
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true, Converters = { new Tagged() } };

        static string StoreFile
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "KBEServer.json"); }
        }

        // the operator's data beside the build (ServerData.json): ladder games, robots, activities, notices, the welcome mail, the starting purse
        static readonly JsonElement data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData.json"))).RootElement;

        // the exp each account level needs, from the client's own level table (Resources/Data/AccountLevel: level,exp,…)
        static readonly Dictionary<int, int> levelExp = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "AccountLevel.txt")).Skip(1)
            .Select(l => l.Split(',')).ToDictionary(f => int.Parse(f[0]), f => (int)float.Parse(f[1], CultureInfo.InvariantCulture));

        static Server()
        {
            PvpGames = data.GetProperty("pvpGames").EnumerateArray().Select(g => (Dictionary<string, object>)Plain(g)).ToList();
            if (!File.Exists(StoreFile))
            {
                // a new store: the activities run from today
                uint day = Now() / 86400 * 86400;
                foreach (JsonElement x in data.GetProperty("activities").EnumerateArray())
                    activities.Add(Dict("id", nextActivity++, "type", x.GetProperty("type").GetInt32(), "name", x.GetProperty("name").GetString(), "title", x.GetProperty("title").GetString(),
                        "text", x.GetProperty("text").GetString(), "time", day, "timeout", day + 86400 * x.GetProperty("days").GetUInt32(),
                        "prmData", x.GetProperty("prmData").GetRawText(), "userData", x.GetProperty("userData").GetRawText(), "state", 0));
                return;
            }
            var s = JsonSerializer.Deserialize<(List<ServerAccount>, List<Dictionary<string, object>>, long[])>(File.ReadAllText(StoreFile), json);
            accounts = s.Item1.ToDictionary(a => a.accountName);
            activities = s.Item2;
            nextDbid = s.Item3[0];
            nextMail = s.Item3[1];
            nextActivity = s.Item3[2];
        }

        // a new account's starting purse and welcome mail
        static void Welcome(ServerAccount a)
        {
            a.props["gold"] = data.GetProperty("gold").GetInt32();
            a.props["diamond"] = data.GetProperty("diamond").GetInt32();
            JsonElement m = data.GetProperty("mail");
            a.mails.Add(Mail(nextMail++, new[] { "title", "name", "text", "from_name", "attachment" }.Select(k => m.GetProperty(k).GetString()).ToArray()));
        }

        // a game or robot of the file as the client's MiniJSON gives it: Dictionary<string, object> of int and string
        static object Plain(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Object)
                return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
            return e.ValueKind == JsonValueKind.String ? e.GetString() : (object)e.GetInt32();
        }

        static void Save()
        {
            File.WriteAllText(StoreFile, JsonSerializer.Serialize((accounts.Values.ToList(), activities, new[] { nextDbid, nextMail, nextActivity }), json));
        }

        // a non-string scalar is kept as [TypeCode, text], so callers' casts ((long)mail["id"], (int)props["level"]) hold after a reload
        class Tagged : JsonConverter<object>
        {
            public override object Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
            {
                if (r.TokenType == JsonTokenType.String)
                    return r.GetString();
                r.Read();
                TypeCode c = (TypeCode)r.GetInt32();
                r.Read();
                string v = r.GetString();
                r.Read();
                return Convert.ChangeType(v, c, CultureInfo.InvariantCulture);
            }

            public override void Write(Utf8JsonWriter w, object v, JsonSerializerOptions o)
            {
                if (v is string)
                {
                    w.WriteStringValue((string)v);
                    return;
                }
                w.WriteStartArray();
                w.WriteNumberValue((int)Convert.GetTypeCode(v));
                w.WriteStringValue(Convert.ToString(v, CultureInfo.InvariantCulture));
                w.WriteEndArray();
            }
        }
    }
}
