/*
 * Holds the server's activity list in two parallel static lists: the activity records and each
 * one's parsed user data, kept at the same indexes. onActivityInfoReq rebuilds both lists. Lookups
 * find an activity by its type through GetPrmTypeList, so the first entry with a given type wins.
 * Changes to user data or state are written into the cached dictionaries, then sent through KBEMgr
 * with the activity id, the state and the re-serialized user data.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class PrmDataSystem
{
    public delegate void OnUpdatePrmDataEvent(int type, float newData);

    //进行中的活动（state 2 为已完成，不再显示）与各自的玩家数据
    public static List<Dictionary<string, object>> prmInfoList = new List<Dictionary<string, object>>();
    public static List<Dictionary<string, object>> userDataList = new List<Dictionary<string, object>>();

    public static event OnUpdatePrmDataEvent UpdatePrmData;

    public static void TriggerPrmDataUpdate(int type, float newData)
    {
        if (UpdatePrmData != null)
            UpdatePrmData(type, newData);
    }

    //活动列表：{id, type, state, name, title, text, prmData(json), userData(json), time, timeout}
    public static void onActivityInfoReq(List<object> activitys)
    {
        prmInfoList.Clear();
        userDataList.Clear();
        for (int i = 0; i < activitys.Count; i++)
        {
            Dictionary<string, object> info = activitys[i] as Dictionary<string, object>;
            // Entries in state 2 are dropped before indexing, so list indexes do not match
            // positions in the server's list.
            if (Convert.ToInt32(info["state"]) == 2)
                continue;
            prmInfoList.Add(info);
            userDataList.Add(Util_zh.JsonToDic(info["userData"].ToString()));
        }
    }

    public static List<int> GetPrmTypeList()
    {
        List<int> typeList = new List<int>();
        for (int i = 0; i < prmInfoList.Count; i++)
        {
            typeList.Add(Convert.ToInt32(prmInfoList[i]["type"]));
        }
        return typeList;
    }

    public static bool ExistPrmType(int prmType)
    {
        return GetPrmTypeList().Contains(prmType);
    }

    public static void FreshUserOtherData(int prmType, string key, object value)
    {
        // A type that is not in the list gives -1, and the update is skipped.
        int index = GetPrmTypeList().IndexOf(prmType);
        if (index < 0)
            return;
        userDataList[index][key] = value;
        ReqUpdate(index);
    }

    public static void FreshPrmStatedate(int prmType, int state)
    {
        int index = GetPrmTypeList().IndexOf(prmType);
        if (index < 0)
            return;
        prmInfoList[index]["state"] = state;
        ReqUpdate(index);
    }

    static void ReqUpdate(int index)
    {
        MonoSingleton<KBEMgr>.Instance.reqUpdateActivityData(Convert.ToInt64(prmInfoList[index]["id"]), Convert.ToInt32(prmInfoList[index]["state"]), Json.Serialize(userDataList[index]));
    }
}
