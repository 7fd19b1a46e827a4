/*
 * Static relay between network code and the UI: each Trigger method raises its event only when
 * there is a subscriber, and SetPVPAllGameParam rebuilds PVPParamList before raising
 * PVPParamFresh.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// PVP 消息中转：KBEPVP/KBEPlayer 收到服务器消息后经此通知界面
/// </summary>
public class PVPSystem
{
    public static List<PVPParam> PVPParamList = new List<PVPParam>();

    public static event Action<string> PVPLoading;
    public static event Action PVPLoadFinish;
    public static event Action PVPParamFresh;
    public static event Action<int> PVPEnterLadder;
    public static event Action CompleteMatch;
    public static event Action<Dictionary<string, object>> FriendInvite;
    public static event Action<int, long, List<object>> UpdateRoomPlayer;

    /// <summary>
    /// 服务器下发的全部对战场次，每项的键为 PVPParam 的字段名
    /// </summary>
    public static void SetPVPAllGameParam(List<object> pvpGameList)
    {
        // Cleared first, so the list holds only the latest message's games.
        PVPParamList.Clear();
        // Each element is cast to a Dictionary<string, object>; an element of any other type
        // throws.
        foreach (Dictionary<string, object> game in pvpGameList)
        {
            PVPParam param = new PVPParam();
            // Each public field is filled from the key of the same name through
            // Convert.ChangeType, so a long 5 stored for an int field becomes 5. Fields with no
            // key keep their defaults, and a value that cannot convert throws.
            foreach (FieldInfo field in typeof(PVPParam).GetFields())
            {
                if (game.ContainsKey(field.Name))
                {
                    field.SetValue(param, Convert.ChangeType(game[field.Name], field.FieldType));
                }
            }
            PVPParamList.Add(param);
        }
        if (PVPParamFresh != null)
            PVPParamFresh();
    }

    public static void TriggerOnPVPLoading(string param)
    {
        if (PVPLoading != null)
            PVPLoading(param);
    }

    public static void TriggerOnPVPLoadFinish()
    {
        if (PVPLoadFinish != null)
            PVPLoadFinish();
    }

    public static void TriggerOnPVPEnterLadder(int error)
    {
        if (PVPEnterLadder != null)
            PVPEnterLadder(error);
    }

    public static void TriggerOnCompleteMatch()
    {
        if (CompleteMatch != null)
            CompleteMatch();
    }

    public static void TriggerOnFriendInvite(Dictionary<string, object> friend)
    {
        if (FriendInvite != null)
            FriendInvite(friend);
    }

    public static void TriggerOnUpdateRoomPlayer(int msgID, long dbid, List<object> playerInfos)
    {
        if (UpdateRoomPlayer != null)
            UpdateRoomPlayer(msgID, dbid, playerInfos);
    }
}
