/*
 * Holds one racer's setup and stats, and draws a random skill slot for that racer. Init must run
 * after the public IDs, levels and bonus fields are assigned. It reads the per-level role row,
 * applies the dl/pt/rt bonuses, builds the MountBean, enables Character and schedules the sprite
 * swap 0.02 s later. SkillChanceDeal fills one normalized chance list per rank key 1 to 4, but
 * only when roleID is not Null. GetSkillChance chooses the list for the racer's current rank and
 * returns a 1-based slot drawn by weight through RandomForMuch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterAttribute : MonoBehaviour
{
    public long dbid;//玩家数据库ID

    public float accelerateBeltVelocity = 3f;
    public float decelerateBeltVelocity = 2.5f;

    public BaseCharacterID roleID;
    public NPCID npc;
    public ClothID clothID;
    public FaceAccessoryID faceAccessoryID;
    public HeadAccessoryID headAccessoryID;
    public ExhaustAccessoryID exhaustAccessoryID;

    public int characterID;
    public int roleLevel;
    public int playerLevel;
    public string playerName;

    public int mountLevel;
    public MOUNTID mountID;
    public int mountSkillLevel;

    public float velocity;
    public float maxVelocity;
    public float decAvoidVelocityPlus;
    public float invincibleTime;
    public float mountStarNeed;
    public float deathTime;

    public List<SkillName> skillIDs;
    public List<int> skillLevels;

    public SkillName skillOneID ;
    public int skillOneLevel;

    public SkillName skillTwoID;
    public int skillTwoLevel;

    public SkillName skillThreeID;
    public int skillThreeLevel;

    public SkillName skillFourID;
    public int skillFourLevel;

    public SkillName skillFiveID;
    public int skillFiveLevel;

    public SkillName skillSixID;
    public int skillSixLevel;

    public float addAccelerateVelocity;
    public float decAccelerateVelocity;
    /// <summary>
    /// Per-level rows for the role, indexed by roleLevel - 1.
    /// </summary>
    private List<RoleDataManager> roleData;
    private Character character;

    public MountBean mountBean;

    public int meplot = -1;
    
    private Dictionary<int, FloatData> skillChance;
    /// <summary>
    /// Keyed 1 to 4 by rank; each list holds one normalized chance per skill counted by
    /// GetSkillNum.
    /// </summary>
    private Dictionary<int, List<float>> currentSkillChance = new Dictionary<int, List<float>>();
    public float attackSkill;
    public float accerateSkill;
    public float decelerateSkill;
    public float dlbouns;
    public float rtbouns;
    public float ptbouns;
    private float largeSkill;

    private float maxTotal;
    private TomatoTools tomatoTools;

    private CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;

    void Awake()
    {
        tomatoTools = new TomatoTools();
        characterSpriteAnimationHelperLWF = this.GetComponent<CharacterSpriteAnimationHelperLWF>();    
    }

    public void Init()
    {
        // Adds 0.01 per characterID to z so racers at the same spot get distinct depths;
        // characterID 3 adds 0.03.
        transform.position=new Vector3(transform.position.x,transform.position.y,transform.position.z+0.01f*characterID);
        if(roleID != BaseCharacterID.Null)
        {
            // Roles not listed here keep whatever RunType the helper already holds.
            switch(roleID)
            {
                case BaseCharacterID.Dust:
                    characterSpriteAnimationHelperLWF.RunType=-1;
                    break;
                case BaseCharacterID.Ninja:
                    characterSpriteAnimationHelperLWF.RunType=2;
                    break;
                case BaseCharacterID.MonkeyKing:
                    characterSpriteAnimationHelperLWF.RunType=10;
                    break;
                case BaseCharacterID.Chip:
                    characterSpriteAnimationHelperLWF.RunType=6;
                    break;
            }

            // roleLevel is 1-based, so it must be at least 1; level 1 reads row 0.
            roleData = Singleton<LoadingResources>.Instance.roleSaveData[roleID].roleData;
            Debug.Log("roleLevel : " + roleLevel + ", roleData : " + roleData.Count);

            //赋值技能配置
            velocity = roleData[roleLevel-1].velocity;
            maxVelocity = roleData[roleLevel-1].maxVelocity;
            decAvoidVelocityPlus = roleData[roleLevel-1].decAvoidVelocityPlus;
            invincibleTime = roleData[roleLevel-1].invincibleTime;
            mountStarNeed = roleData[roleLevel-1].mountStarNeed;
            deathTime = roleData[roleLevel - 1].reviveTime;
            skillIDs = roleData[roleLevel - 1].skillID;

            // These saved skill levels decide how many chances SkillChanceDeal builds, through
            // GetSkillNum.
            skillLevels = LoadingSaveData.GetInstance().roleDynamicData[roleID].level_skill;
            SkillChanceDeal();
        }
        else
        {
            characterSpriteAnimationHelperLWF.RunType=-1;
        }
        Transform p = transform.FindChild("People").FindChild("DisplayName");
        // Local z depends on the racer's world z; with z = 0.03 it becomes 0.08 - 0.03 - 1.2 =
        // -1.15.
        p.localPosition = new Vector3(0f, 3.35f, 0.08f - transform.position.z - 1.2f);
        // Every racer shows its name except the one whose characterID equals MasterPlot.
        if (characterID != MonoSingleton<KBEMgr>.Instance.PVPSystem.MasterPlot)
            p.GetComponent<TextMesh>().text = playerName;
        // A value of -1 for decAvoidVelocityPlus becomes 0; an invincibleTime of -1 or 0 becomes
        // 1.
        if (decAvoidVelocityPlus == -1f)
            decAvoidVelocityPlus = 0;
        if (invincibleTime == -1 || invincibleTime == 0)
            invincibleTime = 1;
        // deathTime is reset to 1 whatever reviveTime held, so rtbouns scales from 1: rtbouns 0.2
        // gives 0.8.
        deathTime = 1;
        this.decAvoidVelocityPlus += dlbouns;
        // Multiplies by the bonus ratio, so invincibleTime 2 with ptbouns 0.5 gives 3.
        invincibleTime *= (1 + ptbouns);
        deathTime *= (1 - rtbouns);
        // mountLevel is also 1-based and indexes the mount's level list at mountLevel - 1.
        mountBean = new MountBean(Singleton<LoadingResources>.Instance.mountSaveData[mountID].mountLevel[mountLevel-1]);
        // Invoke finds the method by its string name, so renaming ReplaceCharacter silently stops
        // the swap.
        Invoke("ReplaceCharacter", 0.02f);
        character = GetComponent<Character>();
        character.enabled = true;
    }

    /// <summary>
    /// A player role gets its base, clothes, face accessory and head accessory; otherwise, if an
    /// NPC is set, only the NPC base is applied.
    /// </summary>
    private void ReplaceCharacter()
    {
        if(roleID != BaseCharacterID.Null)
        {
            characterSpriteAnimationHelperLWF.ReplaceCharacterBase(roleID);
            characterSpriteAnimationHelperLWF.ReplaceCharacterClothes(clothID,roleID);
            characterSpriteAnimationHelperLWF.ReplaceCharacterFaceAccessory(faceAccessoryID);
            characterSpriteAnimationHelperLWF.ReplaceCharacterHeadAccessory(headAccessoryID);
        }else if(npc != NPCID.Null)
        {
            characterSpriteAnimationHelperLWF.ReplaceCharacterBase(npc);
        }
    }

    /// <summary>
    /// Returns the role enum name, or the NPC enum name when roleID is Null.
    /// </summary>
    public string GetName()
    {
        if(roleID != BaseCharacterID.Null)
        {
            return roleID.ToString();
        }else
        {
            return npc.ToString();
        }
    }

    /// <summary>
    /// For each of the four rank rows, this takes the role's floatData[i] and keeps its first count
    /// weights. Each weight is divided by the total that GetTotalChance reports for that count. If
    /// that total is 4, weights 2, 1, 1 become 0.5, 0.25, 0.25. Each list is stored under key i +
    /// 1.
    /// </summary>
    private void SkillChanceDeal()
    {
        skillChance = Singleton<LoadingResources>.Instance.skillChanceData;
        int count = 6;

        for (int i = 0; i < 4; i++)
        {
            List<float> list1 = new List<float>();
            FloatSkillChance floatSkillChance = skillChance[(int)roleID].floatData[i];
            count = GetSkillNum();
            float total = floatSkillChance.GetTotalChance(count);
            float chance;
            for (int j = 0; j < count; j++)
            {
                chance = floatSkillChance.data[j] / total;
                list1.Add(chance);
                maxTotal += chance;
            }
            currentSkillChance.Add(i + 1, list1);
        }
    }

    /// <summary>
    /// Counts the skills whose level is above 0, so levels {3,0,1,0,0,0} give 2; returns 4 when
    /// there is no level list.
    /// </summary>
    private int GetSkillNum()
    {
        if (skillLevels == null)
        {
            return 4;
        }
        else
        {
            int count = 0;
            for (int i = 0; i < skillLevels.Count; i++)
            {
                if (skillLevels[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Maps slot id 1 to 6 to its skill field. Slot 5 returns 0 while roleLevel is in [0,10), and
    /// slot 6 while it is in [0,20). Otherwise the chance gets the bonus of every category that
    /// contains the skill, so 0.2 with attackSkill 0.05 gives 0.25.
    /// </summary>
    private float SkillRandomDataDeal(float chance,int id)
    {
        SkillName skillName = SkillName.Null;
        switch (id)
        {
            case 1:
                skillName = skillOneID;
                break;
            case 2:
                skillName = skillTwoID;
                break;
            case 3:
                skillName = skillThreeID;
                break;
            case 4:
                skillName = skillFourID;
                break;
            case 5:
                skillName = skillFiveID;
                if (CompareNumber(roleLevel, 0, 10))
                {
                    return 0;
                }
                break;
            case 6:
                skillName = skillSixID;
                if (CompareNumber(roleLevel, 0, 20))
                {
                    return 0;
                }
                break;
        }

        float result = chance;

        if (SkillType.GetInstance().attackSkill.Contains(skillName))
        {
            result += attackSkill;
        }
        if (SkillType.GetInstance().accerateSkill.Contains(skillName))
        {
            result += accerateSkill;
        }
        if (SkillType.GetInstance().decelerateSkill.Contains(skillName))
        {
            result += decelerateSkill;
        }
        if (SkillType.GetInstance().largeSkill.Contains(skillName))
        {
            result += largeSkill;
        }
        return result;
    }

    public int GetSkillChance()
    {
        // In test mode, when a skill is locked, the main player always gets the locked slot.
        if (TestTool_zh.instance.IsSkillLock && this.transform == CharacterAttributeOfMainPlayer.instance.mainPlayer)
            return TestTool_zh.instance.LockSkillNum;

        // The rank must be 1 to 4, because other keys are absent and the dictionary lookup throws.
        int rank = CharacterMessage.intance.GetRank(transform);
        return RandomForMuch(currentSkillChance[rank])+1;
    }

    /// <summary>
    /// Draws a value between 0 and the sum of the weights, then walks the half-open intervals
    /// [lastTotal, lastTotal + w) and skips zero weights. With weights 0.5, 0.25, 0.25, a draw of
    /// 0.6 returns index 1. The method returns 0 when no interval holds the draw, as with an empty
    /// or all-zero list.
    /// </summary>
    public int RandomForMuch(List<float> chance)
    {
        float total = 0f;
        for (int i = 0; i < chance.Count;i++ )
        {
            total += chance[i];
        }
        float currentRandom = tomatoTools.GetFloatRandom(0, total);
        float lastTotal = 0f;
        for (int i = 0; i < chance.Count; i++)
        {
            if (chance[i] != 0)
            {
                if (CompareNumber(currentRandom, lastTotal, lastTotal + chance[i]))
                {
                    return i;
                }
            }
            lastTotal += chance[i];
        }
        return 0;
    }

    /// <summary>
    /// True only for min &lt;= target &lt; max.
    /// </summary>
    private bool CompareNumber(float target,float min,float max)
    {
        if (target >= min)
        {
            if (target < max)
            {
                return true;
            }
        }
        return false;
    }
}
