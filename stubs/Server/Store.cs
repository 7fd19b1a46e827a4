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

        static Server()
        {
            if (!File.Exists(StoreFile))
                return;
            var s = JsonSerializer.Deserialize<(List<ServerAccount>, List<Dictionary<string, object>>, long[])>(File.ReadAllText(StoreFile), json);
            accounts = s.Item1.ToDictionary(a => a.accountName);
            activities = s.Item2;
            nextDbid = s.Item3[0];
            nextMail = s.Item3[1];
            nextActivity = s.Item3[2];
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
