/*
 * Holds one player's saved progress as public fields: levels, experience, a list of mount levels,
 * values of the BaseCharacterID, ClothID, accessory and MOUNTID types, two currency amounts, and
 * per-skill counters for kills, deaths and uses. The class is marked Serializable, and the static
 * current field gives other scripts one shared instance; LevelScript reads and writes level and
 * experience through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameData
{
    //Data need to save
    public static GameData current;

    public int PlayerLevel;
    public int RoleLevel;
    public List<int> MountLevel;
    public int Exp;

    public BaseCharacterID NoRole;

    public ClothID NoCloth;

    public FaceAccessoryID NoFace;
    public HeadAccessoryID NoHead;

    public MOUNTID NoMount;

    public int Diamond;

    public int Gold;

    //本地击杀他人这局死亡次数
    public int killedTime;

    #region KILL
    //本地击杀他人次数
    public int killTime;
    //本地被штыря杀死
    public int killByDarts;
    //本地被平行跑道杀死
    public int killByTrack;
    //本地被地雷杀死
    public int killByMine;
    //本地被眩晕冲击杀死
    public int killByImpact;
    //本地被大钻头杀死
    public int killByDuronBoring;
    //本地被旋转飞刀杀死
    public int killByBoomerang;
    //本地被火雨杀死
    public int killByFireRain;
    #endregion

    #region Killed
    public int killedByDarts;
    public int killedByTrack;
    public int killedByMine;
    public int killedByImpact;
    public int killedByDuronBoring;
    public int killedByBoomerang;
    public int killedByFireRain;
    #endregion

    //штыри使用次数
    public int dartsRelease;
    //轨道使用次数
    public int trackRelease;
    //轨道滑行时间
    public int skateRelease;
    //地雷设置次数
    public int minesRelease;
    //眩晕冲击使用次数
    public int brutaImpactRelease;
    //大钻头使用次数
    public int duronBoringRelease;
    //旋转飞刀使用次数
    public int boomerangRelease;
    //冲锋使用次数
    public int chargeRelease;
    //火雨使用次数
    public int fireRainRelease;

    public GameData()
    {
        // MountLevel is created here, so a newly constructed instance has an empty list instead of
        // null; the other fields start at their type defaults.
        MountLevel = new List<int>();
    }

}
