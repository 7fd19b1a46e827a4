/*
 * Holds one player's race loadout (role, clothing, accessory, mount and effect IDs, plus name,
 * levels and room) and moves it between three forms. RefreshData fills it from the local player's
 * globals and saved data. RefreshServerData loads it from a server dictionary, and ToDic writes
 * the same key set back, so ToDic output can be read again by RefreshServerData.
 * exhaustAccessoryID travels under the key "effectID". playerName is Unicode-escaped in ToDic and
 * decoded in RefreshServerData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class ServerPlayerData
{
    public Int64 dbID = 0;
    public int characterID = 0;
    public int roleID = 0;
    public int clothID = 0;
    public int faceAccessoryID = 0;
    public int headAccessoryID = 0;
    public int mountID = 0;
    public int playerLevel = 1;
    public string playerName = string.Empty;
    public int roleLevel = 0;
    public int mountLevel = 0;
    public int mountRank = 0;
    public int exhaustAccessoryID = 0;
    public int roomID = 0;

    public void RefreshData()
    {
        dbID = 0;
        // Local data uses fixed values: dbID 0, characterID 1, mountRank 0 and roomID 0.
        characterID = 1;
        roleID = GlobalData.CharacterTypeNum;
        clothID = GlobalData.ClothID;
        faceAccessoryID = GlobalData.FaceID;
        headAccessoryID = GlobalData.HatID;
        mountID = GlobalData.PetType;
        playerLevel = AccountInformation.GetInstance().Level;

        playerName = GlobalData.mainPlayerName;
        roleLevel = GlobalData.CharacterLevel;
        // Indexing mountData by GlobalData.PetNum fails if PetNum does not address an entry in the
        // saved mount data.
        mountLevel = LoadingSaveData.GetInstance().mountData[GlobalData.PetNum].level;
        mountRank = 0;
        exhaustAccessoryID = GlobalData.EffectID;
        roomID = 0;
    }

    public void RefreshServerData(Dictionary<string, object> dic)
    {
        // Every key must be present or the indexer throws KeyNotFoundException; Convert.ToInt32
        // turns a null value into 0.
        dbID = Convert.ToInt64(dic["dbID"]);
        characterID = Convert.ToInt32(dic["characterID"]);
        roleID = Convert.ToInt32(dic["roleID"]);
        clothID = Convert.ToInt32(dic["clothID"]);
        faceAccessoryID = Convert.ToInt32(dic["faceAccessoryID"]);
        headAccessoryID = Convert.ToInt32(dic["headAccessoryID"]);
        mountID = Convert.ToInt32(dic["mountID"]);
        playerLevel = Convert.ToInt32(dic["playerLevel"]);
        playerName = StringToUniCode.FromUnicodeString(Convert.ToString(dic["playerName"]));
        roleLevel = Convert.ToInt32(dic["roleLevel"]);
        mountLevel = Convert.ToInt32(dic["mountLevel"]);
        mountRank = Convert.ToInt32(dic["mountRank"]);
        exhaustAccessoryID = Convert.ToInt32(dic["effectID"]);
        roomID = Convert.ToInt32(dic["roomID"]);
    }

    public Dictionary<string, object> ToDic()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // Add on a fresh dictionary never meets a duplicate key, and the keys match those read by
        // RefreshServerData one for one.
        dic.Add("dbID", dbID);
        dic.Add("characterID", characterID);
        dic.Add("roleID", roleID);
        dic.Add("clothID", clothID);
        dic.Add("faceAccessoryID", faceAccessoryID);
        dic.Add("headAccessoryID", headAccessoryID);
        dic.Add("mountID", mountID);
        dic.Add("playerLevel", playerLevel);
        dic.Add("playerName", StringToUniCode.ToUnicodeString(playerName));
        dic.Add("roleLevel", roleLevel);
        dic.Add("mountLevel", mountLevel);
        dic.Add("mountRank", mountRank);
        dic.Add("effectID", exhaustAccessoryID);
        dic.Add("roomID", roomID);

        return dic;
    }

    public void ToString()
    {
        // Logs only the ID fields through MyDebug instead of returning a string.
        MyDebug.Log("dbID : " + dbID + "characterid : " + characterID
            + ", roleID : " + roleID
            + ", clothID : " + clothID
            + ", faceAccessoryID : " + faceAccessoryID
            + ", headAccessoryID : " + headAccessoryID
            );
    }
}
