/*
 * One row of character configuration, parsed from a comma-separated line or filled in the Unity
 * inspector. The string constructor fills the velocities, prices, skill lists and bonus values.
 * The per-skill inspector fields, invincibleTimeFont and reviveTimeFont are not set by it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
[Serializable]
public class RoleDataManager
{
    [Header("速度")]
    [SerializeField]
    public float velocityFront;
    public float velocity;
    [Header("最大速度")]
    [SerializeField]
    public float maxVelocityFront;
    public float maxVelocity;
    [Header("经验加成")]
    [SerializeField]
    public float expPlus;
    [Header("金币加成")]
    [SerializeField]
    public float goldBouns;
    [Header("碎片获得概率")]
    [SerializeField]
    public float pieceChance;
    [Header("减速减免")]
    [SerializeField]
    public float decAvoidVelocityPlus;
    [Header("无敌时间")]
    [SerializeField]
    public float invincibleTimeFont;
    public float invincibleTime;
    [Header("召唤坐骑星星")]
    [SerializeField]
    public float mountStarNeed;
    [Header("复活时间")]
    [SerializeField]
    public float reviveTimeFont;
    public float reviveTime;
    public CurrencyType currencyName;
    public int currencyNumber;
    /// <summary>
    /// A second, optional price, set only when column 7 is not empty.
    /// </summary>
    public CurrencyType _currencyName;
    public int _currencyNumber;
    [Header("技能1")]
    [SerializeField]
    public SkillName skillOneID = SkillName.Mine;
    public int skillOneLevel = 1;
    [Header("技能2")]
    [SerializeField]
    public SkillName skillTwoID = SkillName.Mine;
    public int skillTwoLevel = 1;
    [Header("技能3")]
    [SerializeField]
    public SkillName skillThreeID = SkillName.Mine;
    public int skillThreeLevel = 1;
    [Header("技能4")]
    [SerializeField]
    public SkillName skillFourID = SkillName.Mine;
    public int skillFourLevel = 1;
    [Header("技能5")]
    [SerializeField]
    public SkillName skillFiveID = SkillName.Mine;
    public int skillFiveLevel = 1;
    [Header("技能6")]
    [SerializeField]
    public SkillName skillSixID = SkillName.Mine;
    public int skillSixLevel = 1;

    public List<SkillName> skillID = new List<SkillName>();
    
    public List<int> limitlevel = new List<int>();
    public RoleDataManager() { }

    /// <summary>
    /// Column 0 is ignored. Columns 1-4 hold velocities, 5-6 and 7-8 two currency and amount pairs,
    /// 9-20 six skill pairs and 21-27 the bonuses, so a row needs at least 28 columns.
    /// </summary>
    public RoleDataManager(string str)
    {
        string[] strArray = str.Split(',');
        velocityFront = float.Parse(strArray[1]);
        velocity = float.Parse(strArray[2]);
        maxVelocityFront = float.Parse(strArray[3]);
        maxVelocity = float.Parse(strArray[4]);
        currencyName = (CurrencyType)Enum.Parse(typeof(CurrencyType), strArray[5]);
        currencyNumber = int.Parse(strArray[6]);
        // An empty column 7 leaves the second price at its defaults, and column 8 is not read.
        if (strArray[7]!=string.Empty)
        {
            _currencyName = (CurrencyType)Enum.Parse(typeof(CurrencyType), strArray[7]);
            _currencyNumber = int.Parse(strArray[8]);
        }
        // Odd columns hold skill names and even columns their level limits, so z = 9 and 10 give
        // skillID[0] and limitlevel[0], and z = 19 and 20 give skillID[5] and limitlevel[5].
        for (var z = 9; z < 21; z++)
        {
            //技能1~6
            if (z % 2 == 1)
            {
                // Enum.Parse accepts a name or a number; an unknown name throws ArgumentException.
                skillID.Add((SkillName)Enum.Parse(typeof(SkillName), strArray[z]));
            }
            else
            {
                
                limitlevel.Add(int.Parse(strArray[z]));
            }
        }

        expPlus = float.Parse(strArray[21]);
        goldBouns = float.Parse(strArray[22]);
        pieceChance = float.Parse(strArray[23]);
        decAvoidVelocityPlus = float.Parse(strArray[24]);
        invincibleTime = float.Parse(strArray[25]);
        mountStarNeed = float.Parse(strArray[26]);
        reviveTime = float.Parse(strArray[27]);
    }
}
