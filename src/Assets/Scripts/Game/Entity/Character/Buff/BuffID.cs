/// <summary>
/// Buff identifiers, each buff's positive or negative category, and the player actions that can be
/// disabled.
/// </summary>
public enum BuffID
{
    NULL,
    ADDSPEED,
    SUBSPEED,
    SHIELD,
    SUBNEGATIVE,
    DECEMAGIC,
    DISABLEJUMPONE,
    DISABLEJUMPTWO,
    DISABLESKILLONE,
    DISABLESKILLTWO
}

public enum BuffCategory
{
    POSITIVE,
    NEGATIVE
}

//可被禁用的操作：一段跳、二段跳、技能键1、技能键2
public enum OperateType
{
    JUMPONE,
    JUMPTWO,
    SKILLONE,
    SKILLTWO
}
