/*
 * Reads every configuration table from Resources text assets into dictionaries on the shared
 * instance. Setup must run before any field is read, because the fields stay null until then.
 * Single-file tables go through Table or Rows, which skip the header row and key each object by
 * one of its fields. Folder tables go through Files, which tries one file per enum member name.
 * Checkpoint, daily-task and growth-task tables use their own file naming. Setup ends by loading
 * the character and mount animation data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配置表：启动时从 Resources/Data 读入全部数据表（首行为表头）
/// </summary>
public class LoadingResources : Singleton<LoadingResources>
{
    public Dictionary<int, AccountLevelData> accountLevelData;                         //账号等级（key=等级）
    public Dictionary<LevelModeDifficultyType, List<CheckPointData>> checkPoint;       //关卡（难度→关卡编号）
    public Dictionary<BaseCharacterID, RoleID> roleSaveData;                          //角色每级配置
    public Dictionary<BaseCharacterID, List<string>> roleIntroduceData;               //角色介绍
    public Dictionary<int, FloatData> skillChanceData;                                //角色技能机率（key=角色ID）
    public Dictionary<SkillName, SkillData> skillData;                                //技能每级参数
    public Dictionary<SkillName, SkillStr> skillIntroduceData;                        //技能介绍
    public Dictionary<MOUNTID, MountLevel> mountSaveData;                             //坐骑每级配置
    public Dictionary<MOUNTID, MountInfoData> MountInfoData;                          //坐骑介绍
    public List<NestDate> nestData;                                                   //宠物蛋（下标=EggQuality）
    public Dictionary<ClothID, CostumeBodyData> costumeBodyData;
    public Dictionary<HeadAccessoryID, CostumeHeadData> costumeHeadData;
    public Dictionary<FaceAccessoryID, CostumeFaceData> costumeFaceData;
    public Dictionary<ExhaustAccessoryID, CostumeExhaustData> costumeExhaustData;
    public Dictionary<int, Daily> dailyTaskData;                                      //每日任务（key=种类）
    public Dictionary<int, GrowthTaskKindsData> growthTaskKindsData;                  //成长任务（key=种类）

    public void Setup()
    {
        accountLevelData = Table("Data/AccountLevel", s => new AccountLevelData(s), d => d.level);
        // Role introductions are split on plain commas and keyed by the first field, parsed as a
        // BaseCharacterID member name.
        roleIntroduceData = Table("Data/RoleIntroduce", s => new List<string>(s.Split(',')), l => (BaseCharacterID)Enum.Parse(typeof(BaseCharacterID), l[0]));
        skillIntroduceData = Table("Data/SkillIntroduce", s => new SkillStr(s), d => d.skillID);
        MountInfoData = Table("Data/MountInfo", s => new MountInfoData(s), d => d.MountID);
        // Row order decides the index: the first data row is index 0.
        nestData = Rows("Data/Nest", s => new NestDate(s));
        costumeBodyData = Table("Data/Costume/Body", s => new CostumeBodyData(s), d => d.bodyAccessoryID);
        costumeHeadData = Table("Data/Costume/Head", s => new CostumeHeadData(s), d => d.headAccessoryID);
        costumeFaceData = Table("Data/Costume/Face", s => new CostumeFaceData(s), d => d.faceAccessoryID);
        costumeExhaustData = Table("Data/Costume/Exhaust", s => new CostumeExhaustData(s), d => d.exhaustAccessoryID);

        // A member without a file gets no key, so an indexer lookup for it throws
        // KeyNotFoundException.
        roleSaveData = Files<BaseCharacterID, RoleID>("Data/Role/", l => new RoleID(l));
        skillData = Files<SkillName, SkillData>("Data/Skill/", l => new SkillData(l));
        mountSaveData = Files<MOUNTID, MountLevel>("Data/Mount/", l => new MountLevel(l));
        skillChanceData = new Dictionary<int, FloatData>();
        foreach (KeyValuePair<BaseCharacterID, FloatData> p in Files<BaseCharacterID, FloatData>("Data/SkillChance/", l => new FloatData(l)))
        {
            // Re-keys each entry from BaseCharacterID to its int value.
            skillChanceData[(int)p.Key] = p.Value;
        }

        //每个难度一张关卡表 CheckPoint/<难度>，每关一张电脑玩家表 CheckPoint/<难度>_<关卡下标>
        checkPoint = new Dictionary<LevelModeDifficultyType, List<CheckPointData>>();
        foreach (string t in Enum.GetNames(typeof(LevelModeDifficultyType)))
        {
            string[] rows = Lines("Data/CheckPoint/" + t);
            // A difficulty with no table file gets no entry at all.
            if (rows == null)
            {
                continue;
            }
            List<CheckPointData> levels = new List<CheckPointData>();
            checkPoint[(LevelModeDifficultyType)Enum.Parse(typeof(LevelModeDifficultyType), t)] = levels;
            for (int i = 1; i < rows.Length; i++)
            {
                // Data row i pairs with computer-player table i - 1; for example, row 3 of table t
                // reads t_2. When that file is absent, Lines returns null and CheckPointData
                // receives null.
                levels.Add(new CheckPointData(rows[i], Lines("Data/CheckPoint/" + t + "_" + (i - 1))));
            }
        }

        dailyTaskData = new Dictionary<int, Daily>();
        growthTaskKindsData = new Dictionary<int, GrowthTaskKindsData>();
        string[] lines;
        // Files are numbered from 0, and the loop stops at the first missing number, so any file
        // after a gap is never read.
        for (int i = 0; (lines = Lines("Data/DailyTask/" + i)) != null; i++)
        {
            dailyTaskData[i] = new Daily(lines);
        }
        for (int i = 0; (lines = Lines("Data/GrowthTask/" + i)) != null; i++)
        {
            growthTaskKindsData[i] = new GrowthTaskKindsData(lines);
        }

        //角色与坐骑的 LWF 动画帧表
        CharacterSpriteAnimationHelperLWF.LoadAllAnimationInfo();
        MountScriptLWF.LoadAllAnimationInfos();
    }

    //文本资源的各行；文件不存在时为 null
    static string[] Lines(string path)
    {
        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            return null;
        }
        // Carriage returns are stripped and trailing newlines trimmed, so Windows line endings and
        // a final blank line add no empty rows. Blank lines in the middle still become rows.
        return asset.text.Replace("\r", "").TrimEnd('\n').Split('\n');
    }

    //一张表：跳过表头，每行一个对象
    static List<V> Rows<V>(string path, Func<string, V> make)
    {
        List<V> list = new List<V>();
        string[] rows = Lines(path);
        // The file must exist: Lines returns null for a missing file, and rows.Length would then
        // throw.
        for (int i = 1; i < rows.Length; i++)
        {
            list.Add(make(rows[i]));
        }
        return list;
    }

    static Dictionary<K, V> Table<K, V>(string path, Func<string, V> make, Func<V, K> key)
    {
        Dictionary<K, V> table = new Dictionary<K, V>();
        foreach (V v in Rows(path, make))
        {
            // When a key repeats, the last row wins, because the indexer overwrites.
            table[key(v)] = v;
        }
        return table;
    }

    //每个枚举名一个文件（没有的跳过）
    static Dictionary<K, V> Files<K, V>(string folder, Func<string[], V> make)
    {
        Dictionary<K, V> table = new Dictionary<K, V>();
        foreach (string name in Enum.GetNames(typeof(K)))
        {
            string[] lines = Lines(folder + name);
            if (lines != null)
            {
                // Parsing the name back always succeeds, because it came from GetNames of the same
                // type.
                table[(K)Enum.Parse(typeof(K), name)] = make(lines);
            }
        }
        return table;
    }
}
