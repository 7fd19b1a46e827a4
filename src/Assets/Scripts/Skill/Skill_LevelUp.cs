/*
 * Answers upgrade queries for character skills and mount skills, and performs the upgrades. The
 * constructor copies references to dictionaries from LoadingResources (static skill and role
 * tables) and LoadingSaveData (player progress), taking whatever they hold at the first
 * GetInstance call. Each query resolves the skill's name from the owner's current level row and
 * reads the player's skill level. It then indexes the per-level SkillData list with level - 1 for
 * the current level or level for the next one. An upgrade spends currency, raises the saved level,
 * sends it to the server and reports the purchase.
 */
using UnityEngine;
using System.Collections.Generic;
public class Skill_LevelUp
{
	private static Skill_LevelUp Instance;

    private Dictionary<SkillName, SkillData> skills;
    private Dictionary<SkillName, SkillStr> skillStrs;

    /// <summary>
    /// roles_save comes from save data and holds each character's level and level_skill; roles_get
    /// comes from resource tables and holds per-level skill names and limits.
    /// </summary>
    private Dictionary<BaseCharacterID, RoleAttribute> roles_save;
    private Dictionary<BaseCharacterID, RoleID> roles_get;

    /// <summary>
    /// mounts is indexed by the id the mount methods receive; mount_get maps a mount's MOUNTID to
    /// its per-level table.
    /// </summary>
    private List<MountData> mounts;
    private Dictionary<MOUNTID, MountLevel> mount_get;

    private TomatoTools tomato;

    private Skill_LevelUp()
    {
        skills = Singleton<LoadingResources>.Instance.skillData;
        skillStrs = Singleton<LoadingResources>.Instance.skillIntroduceData;
        roles_save = LoadingSaveData.GetInstance().roleDynamicData;
        roles_get = Singleton<LoadingResources>.Instance.roleSaveData;
        mounts = LoadingSaveData.GetInstance().mountData;
        mount_get = Singleton<LoadingResources>.Instance.mountSaveData;

        tomato = new TomatoTools();
    }

    private static bool hasInstance
    {
        get { return Instance != null; }
    }

    public static Skill_LevelUp GetInstance()
    {
        if (!hasInstance)
        {
            Instance = new Skill_LevelUp();
        }
        return Instance;
    }

    /// <summary>
    /// 升级
    /// </summary>
    public bool OnLevelUp(BaseCharacterID baseCharacterID, int skillID)
    {
        // The cost comes from the current level's record, so upgrading from level 2 charges
        // skilldata[1].num_1 of currency_1; currency_2 is not charged.
        SkillAttribute attribute = GetCurrency(baseCharacterID, skillID);

        // CurrencyAdd with a negative amount performs the spend; a false result returns before the
        // level changes, so nothing is saved.
        if (!CurrencyManager.GetInstance().CurrencyAdd(attribute.currency_1, -attribute.num_1))
        {
            return false;
        }
        roles_save[baseCharacterID].level_skill[skillID]++;
        // The server call receives the enum value minus one as the character index, so a
        // BaseCharacterID of 3 is sent as 2.
        KBEMgr.Instance.reqUpdateCharacterInfo((int)baseCharacterID - 1, roles_save[baseCharacterID].ConvertToSavedDictionary(), roles_save[baseCharacterID]);
        TJSDK.Instance.Collector.OnPurchase("角色技能升级", 1, attribute.num_1);
        return true;

    }
    public SkillAttribute GetCurrency(BaseCharacterID baseCharacterID, int skillID)
    {
        int currnetMasterLevel = GetSkillLevel(baseCharacterID, skillID);
        SkillName name = GetName(baseCharacterID, skillID);
        // An unlearned skill at level 0 is priced from level 1's record, so learning it costs the
        // same as going from level 1 to 2.
        if (currnetMasterLevel <= 0)
        {
            currnetMasterLevel = 1;
        }
        return skills[name].skilldata[currnetMasterLevel - 1];
    }

    /*--------------------------------mount skill part---------------------------------------*/

    /// <summary>
    /// 升级
    /// </summary>
    public bool OnLevelUp(int id)
    {
        // Unlike the character version there is no clamp here, so a mount skill level of 0 would
        // index -1 and throw.
        int currnetMasterLevel = GetSkillLevel(id);
        SkillName name = GetName(id);
        SkillAttribute attribute = skills[name].skilldata[currnetMasterLevel - 1];
        if (!CurrencyManager.GetInstance().CurrencyAdd(attribute.currency_1, -attribute.num_1))
        {
            return false;
        }
        // Here the purchase is reported before the level changes, the reverse of the character
        // path.
        TJSDK.Instance.Collector.OnPurchase("坐骑技能升级", 1, attribute.num_1);
        mounts[id].skillLevel++;
        KBEMgr.Instance.reqUpdateMountInfo(id, mounts[id].ConvertToSavedDictionary(), mounts[id]);

        return true;
    }
    public SkillAttribute GetCurrency(int id)
    {
        int currnetMasterLevel = GetSkillLevel(id);
        SkillName name = GetName(id);
        return skills[name].skilldata[currnetMasterLevel - 1];
    }

    /*--------------------------------mount skill part---------------------------------------*/


    /// <summary>
    /// 获得名称
    /// </summary>
    public SkillName GetName(BaseCharacterID baseCharacterID, int skillID)
    {
        // The name depends on the character's own level: roleData[level - 1] is that level's row
        // and skillID picks a slot in it, so one slot can name different skills at different
        // character levels.
        return roles_get[baseCharacterID].roleData[GetMasterLevel(baseCharacterID) - 1].skillID[skillID];
    }

    /*--------------------------------mount skill part---------------------------------------*/
    public SkillName GetName(int id)
    {
        // The mount id selects the player's mount, whose mountId picks the static table, and the
        // mount's level picks the row holding its single skill name.
        return mount_get[mounts[id].mountId].mountLevel[GetMasterLevel(id) - 1].skillName;
    }
    /*--------------------------------mount skill part---------------------------------------*/

    /// <summary>
    /// 介绍文字
    /// </summary>
    public SkillStr GetWord(BaseCharacterID baseCharacterID, int skillID, int strLength)
    {
        SkillStr skillStr = skillStrs[GetName(baseCharacterID, skillID)];
        // TextDeal's result replaces intro on the SkillStr stored in skillStrs itself, so later
        // lookups of the same skill receive the processed text.
        skillStr.intro = tomato.TextDeal(skillStr.intro, strLength);

        return skillStr;
    }

    /*--------------------------------mount skill part---------------------------------------*/
    public SkillStr GetWord(int id, int strLength)
    {
        SkillStr skillStr = skillStrs[GetName(id)];
        skillStr.intro = tomato.TextDeal(skillStr.intro, strLength);

        return skillStr;
    }
    /*--------------------------------mount skill part---------------------------------------*/


    /// <summary>
    /// 获得当前数据
    /// </summary>
    public string[] GetWord_CurrentData(BaseCharacterID baseCharacterID, int skillID)
    {
        int currnetMasterLevel = GetSkillLevel(baseCharacterID, skillID);
        SkillName name = GetName(baseCharacterID, skillID);
        // Returns null for an unlearned skill, while GetCurrency falls back to level 1 in that
        // case.
        if (currnetMasterLevel == 0)
        {
            return null;
        }
        return skills[name].skilldata[currnetMasterLevel - 1].attribute_ui;
    }
    /*----------------------------mount skill part---------------------------------------*/
    public string[] GetWord_CurrentData(int id)
    {
        int currnetMasterLevel = GetSkillLevel(id);
        SkillName name = GetName(id);
        return skills[name].skilldata[currnetMasterLevel - 1].attribute_ui;
    }
    /*----------------------------mount skill part---------------------------------------*/

    /// <summary>
    /// 获得下级数据
    /// </summary>
    public string[] GetWord_NextData(BaseCharacterID baseCharacterID, int skillID)
    {
        int currnetMasterLevel = GetSkillLevel(baseCharacterID, skillID);
        SkillName name = GetName(baseCharacterID, skillID);
        // The next level's record sits at index currnetMasterLevel: level 1 returns skilldata[1],
        // and at level 3 of 3 records there is none, so null is returned.
        if (currnetMasterLevel < skills[name].skilldata.Count)
        {
            return skills[name].skilldata[currnetMasterLevel].attribute_ui;
        }
        return null;
    }
    /*--------------------------------mount skill part---------------------------------------*/
    public string[] GetWord_NextData(int id)
    {
        int currnetMasterLevel = GetSkillLevel(id);
        SkillName name = GetName(id);
        if (currnetMasterLevel < skills[name].skilldata.Count)
        {
            return skills[name].skilldata[currnetMasterLevel].attribute_ui;
        }
        return null;
    }
    /*-------------------------------mount skill part----------------------------------------*/

    /// <summary>
    /// 是否是满级
    /// </summary>
    public bool IsMaxLevel(BaseCharacterID baseCharacterID, int skillID)
    {
        int currnetMasterLevel = GetSkillLevel(baseCharacterID, skillID);
        SkillName name = GetName(baseCharacterID, skillID);
        // Max means the skill level has reached the number of level records, for example 5 of 5.
        if (currnetMasterLevel >= skills[name].skilldata.Count)
        {
            return true;
        }
        return false;
    }
    /*---------------------------mount skill part-----------------------------------*/
    public bool IsMaxLevel(int id)
    {
        int currnetMasterLevel = GetSkillLevel(id);
        SkillName name = GetName(id);
        if (currnetMasterLevel >= skills[name].skilldata.Count)
        {
            return true;
        }
        return false;
    }
    /*----------------------------mount skill part-----------------------------------*/

    /// <summary>
    /// 判断升级按钮是否可用
    /// </summary>
    public bool IsLevelUpEnable(BaseCharacterID baseCharacterID, int skillID)
    {
        int currnetLevel = GetSkillLevel(baseCharacterID, skillID);
        int currnetMasterLevel = GetMasterLevel(baseCharacterID);
        // The cap is limitlevel[skillID] in the row for the character's current level; upgrading
        // stays enabled while the skill level is below it.
        int limitLevel = roles_get[baseCharacterID].roleData[currnetMasterLevel - 1].limitlevel[skillID];
        if (currnetLevel >= limitLevel)
        {
            return false;
        }
        return true;
    }
    /*-------------------------mount skill part------------------------*/
    public bool IsLevelUpEnable(int id)
    {
        int currnetLevel = GetSkillLevel(id);
        int currnetMasterLevel = GetMasterLevel(id);
        Debug.Log("mounts [id].mountId.... :" + mounts[id].mountId);
        Debug.Log("level.... :" + currnetLevel);
        // A mount's cap is the single limitLevel in the row for its current level.
        int limitLevel = mount_get[mounts[id].mountId].mountLevel[currnetMasterLevel - 1].limitLevel;
        Debug.Log("limitlevel:" + limitLevel);
        if (currnetLevel >= limitLevel)
        {
            return false;
        }
        return true;
    }
    /*------------------------------mount skill part------------------------*/

    /// <summary>
    /// 获得当前等级
    /// </summary>
    private int GetMasterLevel(BaseCharacterID baseCharacterID)
    {
        // Character level, used to pick the row in the static role table.
        return roles_save[baseCharacterID].level;
    }
    /*---------------------------mount skill part----------------------*/
    private int GetMasterLevel(int id)
    {
        return mounts[id].level;
    }
    /*---------------------------mount skill part----------------------*/

    /// <summary>
    /// 获得技能等级
    /// </summary>
    public int GetSkillLevel(BaseCharacterID baseCharacterID, int skillID)
    {
        // The raw saved value, 0 for an unlearned skill, which the query methods above treat
        // differently.
        return roles_save[baseCharacterID].level_skill[skillID];
    }
    /*-------------------------mount skill sign----------------*/
    public int GetSkillLevel(int id)
    {
        return mounts[id].skillLevel;
    }
    /*-------------------------mount skill sign-----------------------*/
}
