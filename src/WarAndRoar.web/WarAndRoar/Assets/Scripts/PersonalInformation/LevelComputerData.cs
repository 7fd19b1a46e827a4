/*
 * Describes one computer-controlled racer: identity, costume pieces, mount, levels, speed range
 * and chase distances. Entries are set in the inspector or parsed from a comma-separated row.
 */
using UnityEngine;


[System.Serializable]
public class LevelComputers
{
    public NPCID npc;                       //NPC的ID
    public string roleName;                 //名称
    public ClothID clothID;       //衣服的属性ID
    public FaceAccessoryID faceAccessoryID;  //面部
    public HeadAccessoryID headAccessoryID;    //头饰
    public ExhaustAccessoryID exhaustAccessoryID;  //尾气

    public MOUNTID mountID;                     //坐骑

    public int roleLevel;                       //NPC等级
    public int mountLevel;                      //坐骑等级

    public float averageSpeed;                  //平均速度
    public float rangeSpeed;                  //速度浮动范围
    public float fallMeetDistance;              //追尾距离
    public float exceedMeetDistance;                  //追尾距离

    public int playerLevel;                     //玩家等级
    public int jumpLevel;                       //跳跃等级
    public LevelComputers()
    {

    }
    /// <summary>
    /// Fields 1 to 15 are read and field 0 is skipped, so a row needs 16 fields. NPC and mount IDs
    /// go through Enum.Parse, which accepts a name or a number.
    /// </summary>
    public LevelComputers(string str)
    {
        string[] s = str.Split(',');
        npc = (NPCID)System.Enum.Parse(typeof(NPCID), s[1]);
        roleName = s[2];
        // The costume IDs are integers cast straight to their enums, and the cast does not check
        // the value, so '7' becomes (ClothID)7 even if no member has that value.
        clothID = (ClothID)(int.Parse(s[3]));
        faceAccessoryID = (FaceAccessoryID)(int.Parse(s[4]));
        headAccessoryID = (HeadAccessoryID)(int.Parse(s[5]));
        exhaustAccessoryID = (ExhaustAccessoryID)(int.Parse(s[6]));
        mountID = (MOUNTID)System.Enum.Parse(typeof(MOUNTID), s[7]);
        roleLevel = int.Parse(s[8]);
        mountLevel = int.Parse(s[9]);
        // float.Parse uses the current thread culture for these four values.
        averageSpeed = float.Parse(s[10]);
        rangeSpeed = float.Parse(s[11]);
        fallMeetDistance = float.Parse(s[12]);
        exceedMeetDistance = float.Parse(s[13]);
        playerLevel = int.Parse(s[14]);
        jumpLevel = int.Parse(s[15]);
    }

}
