/*
 * Builds fixed category lists of SkillName values: attack, speed-up, slow-down and large skills,
 * held by a shared instance created on first request. A skill can sit in several lists.
 * BrutaImpact, GloveRice and ScalingCudgel are both attack and speed-up skills, and Electric is
 * both speed-up and slow-down.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillType
{
    /// <summary>
    /// Set by GetInstance on its first call; since the constructor is public, separate instances
    /// with the same contents can also be made.
    /// </summary>
    public static SkillType currentType;
    /// <summary>
    /// 攻击型技能
    /// </summary>
    public List<SkillName> attackSkill;

    /// <summary>
    /// 加速型技能
    /// </summary>
    public List<SkillName> accerateSkill;

    /// <summary>
    /// 减速型技能
    /// </summary>
    public List<SkillName> decelerateSkill;

    public List<SkillName> largeSkill;
    public SkillType()
    {
        attackSkill = new List<SkillName>();
        attackSkill.Add(SkillName.Brick);
        attackSkill.Add(SkillName.TrackingMissile);
        attackSkill.Add(SkillName.Wave);
        attackSkill.Add(SkillName.BoomerangRice);
        attackSkill.Add(SkillName.BoomerangFe);
        attackSkill.Add(SkillName.Mine);
        attackSkill.Add(SkillName.MineFe);
        attackSkill.Add(SkillName.BrutaImpact);
        attackSkill.Add(SkillName.GloveRice);
        attackSkill.Add(SkillName.ScalingCudgel);

        accerateSkill = new List<SkillName>();
        accerateSkill.Add(SkillName.Skate);
        accerateSkill.Add(SkillName.Charge);
        accerateSkill.Add(SkillName.Jindowin);
        accerateSkill.Add(SkillName.BrutaImpact);
        accerateSkill.Add(SkillName.GloveRice);
        accerateSkill.Add(SkillName.ScalingCudgel);
        accerateSkill.Add(SkillName.Electric);
        decelerateSkill = new List<SkillName>();
        decelerateSkill.Add(SkillName.Gun);
        decelerateSkill.Add(SkillName.BadEggs);
        decelerateSkill.Add(SkillName.Ball);
        decelerateSkill.Add(SkillName.Glue);
        decelerateSkill.Add(SkillName.Wool);
        decelerateSkill.Add(SkillName.Electric);

        largeSkill = new List<SkillName>();
        largeSkill.Add(SkillName.DuronBoring);
        largeSkill.Add(SkillName.TrackRain);
        largeSkill.Add(SkillName.Bamboo);
        largeSkill.Add(SkillName.GoldenCudgels);
    }

    /// <summary>
    /// True once currentType has been assigned.
    /// </summary>
    protected static bool hasInstance
    {
        get { return currentType != null; }
    }

    public static SkillType GetInstance()
    {
        if (!hasInstance)
        {
            currentType = new SkillType();
        }
        return currentType;
    }
}
