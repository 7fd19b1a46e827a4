// Stand-in for the YiJie channel SDK's C# side: SFOnlineUser and SFJSONObject (JSON parsed and written for real through System.Text.Json).
using System.Collections.Generic;
using System.Text.Json;

public class SFOnlineUser
{
    readonly string channelId, channelUserId, userName, token, productCode;

    /// <summary>
    /// The id argument is dropped and no getter returns it, unlike the SDK's SFOnlineUser, which
    /// keeps it for getId.
    /// </summary>
    public SFOnlineUser(long id, string channelId, string channelUserId, string userName, string token, string productCode)
    {
        this.channelId = channelId;
        this.channelUserId = channelUserId;
        this.userName = userName;
        this.token = token;
        this.productCode = productCode;
    }

    public string getChannelId() { return channelId; }
    public string getChannelUserId() { return channelUserId; }
    public string getUserName() { return userName; }
    public string getToken() { return token; }
    public string getProductCode() { return productCode; }
}

public class SFJSONObject
{
    readonly Dictionary<string, object> map = new Dictionary<string, object>();

    public SFJSONObject()
    {
    }

    public SFJSONObject(string json)
    {
        using (JsonDocument d = JsonDocument.Parse(json))
            foreach (JsonProperty p in d.RootElement.EnumerateObject()) map[p.Name] = Read(p.Value);
    }

    // A nested object comes back as an SFJSONObject, a string as itself, other values as their JSON text.
    static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                SFJSONObject o = new SFJSONObject();
                foreach (JsonProperty p in e.EnumerateObject()) o.map[p.Name] = Read(p.Value);
                return o;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Null: return null;
            default: return e.GetRawText();
        }
    }

    public void put(string key, object value)
    {
        map[key] = value;
    }

    public object get(string key)
    {
        object v;
        map.TryGetValue(key, out v);
        return v;
    }

    public override string ToString()
    {
        return MiniJSON.Json.Serialize(Plain());
    }

    Dictionary<string, object> Plain()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> e in map) d[e.Key] = e.Value is SFJSONObject ? ((SFJSONObject)e.Value).Plain() : e.Value;
        return d;
    }
}
