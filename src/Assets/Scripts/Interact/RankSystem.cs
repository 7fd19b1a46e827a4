/*
 * Static store for leaderboard results. Server responses are written into fixed-size arrays
 * indexed by rank type, player-or-friend list and week, and a static event then tells listeners
 * which slot changed.
 */
using System.Collections.Generic;

public class RankSystem
{
    public delegate void OnGetRankDataEvent(int rankType, int userType, int timeType);
    public delegate void OnRankCallBackEvent();

    //[排行种类 0/1, 玩家 0/好友 1, 本周 0/上周 1]
    public static List<object>[, ,] rankData = new List<object>[2, 2, 2];
    //自己的分数
    public static int[] grade = new int[2];
    //自己的名次 [排行种类, 本周 0/上周 1]，0 为未上榜
    public static int[,] rank = new int[2, 2];

    public static event OnGetRankDataEvent GetRankData;
    public static event OnRankCallBackEvent RankCallBack;

    public static void SetRankData(int rankType, int userType, int timeType, List<object> datas)
    {
        rankData[rankType, userType, timeType] = datas;
        if (GetRankData != null)
            GetRankData(rankType, userType, timeType);
    }

    //param：“分数,本周名次,上周名次”
    public static void SetRankCallBack(int rankType, string param)
    {
        // Expects three comma-separated integers. A shorter string, or a rankType above 1, throws.
        string[] strs = param.Split(',');
        grade[rankType] = int.Parse(strs[0]);
        rank[rankType, 0] = int.Parse(strs[1]);
        rank[rankType, 1] = int.Parse(strs[2]);
        if (RankCallBack != null)
            RankCallBack();
    }
}
