/*
 * Static table of per-seat player data. Four empty slots are created lazily on the first update,
 * and each slot is then refreshed from a server dictionary by its plot index.
 */
using System.Collections.Generic;

public class TmpServerPlayersManager
{
    public static List<ServerPlayerData> PlayerList = new List<ServerPlayerData>();

    public static int MePlot = 1;
    public static int RoomPlayerNum = 0;

    public static void Init()
    {
        // Capacity is set before the four slots are filled.
        PlayerList.Capacity = 4;
        for (int i = 0; i < 4; i++)
        {
            ServerPlayerData newData = new ServerPlayerData();
            PlayerList.Insert(i, newData);
        }
    }
    public static void UpdatePlayerList(int plot, object data)
    {
        if (PlayerList.Count == 0)
        {
            Init();
        }
        // Plots at or above Count (4 after Init) are ignored. A data value that is not a
        // Dictionary<string, object> reaches RefreshServerData as null because of the as cast.
        if (plot < PlayerList.Count)
        {
            PlayerList[plot].RefreshServerData(data as Dictionary<string, object>);
        }

    }

    
    
}
