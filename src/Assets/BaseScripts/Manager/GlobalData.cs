/*
 * Static, process-wide state shared by scenes: login mode and name, selected character and pet,
 * per-character equipment ids and the current game-mode settings. The CharacterTypeNum and PetNum
 * setters also send the new choice to the server, as item slot 1 and slot 2. SaveData and GetData
 * copy equipment between the four id arrays and LoadingSaveData's role dictionary. They cover
 * exactly two characters, where array index i maps to BaseCharacterID i + 1. LoadLevel stores a
 * follow-up scene name so a loading scene can read TargetLoadLevelName later.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalData
{
    public static int count = 0;

    public static string loginID;
    private static int characterTypeNum = 1;
    public static int[] level_Maps;
    public static int seed;
    public static LoginMode loadMode;
    public static string mainPlayerName;
    public static float g;
    public static float j1;
    public static float j2;
    public static bool isOpenTX;
    public static List<object> activitys;
    public static int curTimeTicks;
    public static int CharacterLevel = 1;
    public static int ClothID = 0;
    public static int HatID = 0;
	public static int FaceID = 0;
	public static int EffectID = 0;

	/// <summary>
	/// Each array has one slot per character: index 0 is BaseCharacterID 1 and index 1 is
	/// BaseCharacterID 2.
	/// </summary>
	public static int[] ClothIDs = new int[2];
	public static int[] HatIDs = new int[2];
	public static int[] FaceIDs = new int[2];
	public static int[] EffectIDs = new int[2];

    private static int petType = 1;
    public static int PetLevel = 1;
    private static int petNum = 0;
    //关卡选择
    public static int levelIndex = 0;
    //游戏模式
    public static GameModeType gameModeType = GameModeType.PVPNormal;
    //关卡样式
    public static MapTheme stageID = MapTheme.Forest;
    //难度等级
    public static LevelModeDifficultyType levelDifficulty = LevelModeDifficultyType.Common;
    //排位模式
    public static CompetitionModeType competitionModeType = CompetitionModeType.Ranking;

    //自定义地图参数
    public static int mapLength = 250;
    public static int mapDifficulty = 0;
    //网络延迟列表
    public static List<int> network = new List<int>();
    /// <summary>
    /// Stays set until a later LoadLevel call passes a non-null target, so it survives scene
    /// changes.
    /// </summary>
    public static string TargetLoadLevelName = null;
    public static int CharacterTypeNum
    {
        get
        {
            return characterTypeNum;
        }
        set
        {
            // Values below 1 are clamped, so 0 or -3 become 1. The server request is sent on every
            // assignment, even when the value has not changed.
            if (value < 1)
            {
                value = 1;
            }
            characterTypeNum = value;
            MonoSingleton<KBEMgr>.Instance.reqUpdateSelectedItem(1, value);
        }
    }

    /// <summary>
    /// Unlike PetNum, setting this only stores the value and sends nothing to the server.
    /// </summary>
    public static int PetType
    {
        get
        {
            return petType;
        }
        set
        {
            petType = value;
        }
    }
    public static int PetNum
    {
        get
        {
            return petNum;
        }
        set
        {
            petNum = value;
            // Slot 2 is the pet selection; slot 1 in CharacterTypeNum is the character.
            MonoSingleton<KBEMgr>.Instance.reqUpdateSelectedItem(2, value);
        }
    }
    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="loadLevelName">加载显示的场景</param>
    /// <param name="targetLoadLevelName">加载完成之后的场景</param>
    public static void LoadLevel(string loadLevelName, string targetLoadLevelName = null)
    {
        // Passing null keeps any target set earlier instead of clearing it.
        if (targetLoadLevelName != null)
        {
            TargetLoadLevelName = targetLoadLevelName;
        }
        Application.LoadLevel(loadLevelName);
    }

    /// <summary>
    /// 获得 当前场景名称
    /// </summary>
    /// <returns>当前场景名称 string类型</returns>
    public static string GetCurrentLevelName()
    {
        return Application.loadedLevelName;
    }

    /// <summary>
    /// 数据保存
    /// </summary>
    public static void SaveData()
    {
        // The dictionary indexer throws KeyNotFoundException if role 1 or 2 is missing, so both
        // entries must exist before this runs.
        Dictionary<BaseCharacterID, RoleAttribute> tempRoleAttributeDic = LoadingSaveData.GetInstance().roleDynamicData;
        for (int i = 0; i < 2; i++)
        {
            // Both characters get the same mount, PetNum.
            tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentMount = (int)PetNum;
            tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentCloth = (ClothID)ClothIDs[i];
            tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentHead = (HeadAccessoryID)HatIDs[i];
            tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentFace = (FaceAccessoryID)FaceIDs[i];
            tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentExhaust = (ExhaustAccessoryID)EffectIDs[i];
            // Only the selected character is marked for battle. For example, CharacterTypeNum 2
            // gives role 1 false and role 2 true. Reading the getter here sends nothing to the
            // server.
            if (CharacterTypeNum == i + 1)
            {
                tempRoleAttributeDic[(BaseCharacterID)(i + 1)].isBattle = true;
            }
            else
            {
                tempRoleAttributeDic[(BaseCharacterID)(i + 1)].isBattle = false;
            }
        }
    }

    /// <summary>
    /// 获得 数据中心的装备信息
    /// </summary>
    public static void GetData()
    {
        // Reads only the four equipment ids back. The mount and battle flags are not copied into
        // GlobalData.
        Dictionary<BaseCharacterID, RoleAttribute> tempRoleAttributeDic = LoadingSaveData.GetInstance().roleDynamicData;
        for (int i = 0; i < 2; i++)
        {
            ClothIDs[i] = (int)tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentCloth;
            HatIDs[i] = (int)tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentHead;
            FaceIDs[i] = (int)tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentFace;
            EffectIDs[i] = (int)tempRoleAttributeDic[(BaseCharacterID)(i + 1)].currentExhaust;
        }
    }
}
