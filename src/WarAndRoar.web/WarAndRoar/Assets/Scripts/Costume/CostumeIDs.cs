//服装；<角色名>Base 为角色默认装，<名>F 为女角色穿的样式
public enum ClothID
{
    none,
    Default,
    DustBase,
    NinjaBase,
    Pirate,
    PirateF,
    Knight,
    KnightF,
    Cowboy,
    CowboyF
}

public enum HeadAccessoryID
{
    none,
    DustBase,
    NinjaBase,
    AttaBase,
    Crown,
    Cap,
    Helmet,
    Bow,
    Horns,
    Halo
}

public enum FaceAccessoryID
{
    none,
    DustBase,
    NinjaBase,
    WhiteBandanaBase,
    Glasses,
    Mask,
    Beard,
    Mustache,
    Goggles,
    Scar
}

//拖尾特效；None 与 Null 同为"无"
public enum ExhaustAccessoryID
{
    Null,
    /// <summary>
    /// None equals Null (0), so the two compare equal and cannot both appear as switch case labels.
    /// </summary>
    None = 0,
    /// <summary>
    /// TW1 is 1 and each following entry is one higher, so TWn has value n. ResourceLoading builds
    /// the Exhaust/ path from these names.
    /// </summary>
    TW1,
    TW2,
    TW3,
    TW4,
    TW5,
    TW6,
    TW7,
    TW8,
    TW9
}

//配件种类，即 reqUpdateCostumeInfo 的 type
public enum CostumeType
{
    /// <summary>
    /// Head is 0.
    /// </summary>
    Head
}

//配件存档值
public enum CostumeLockType
{
    /// <summary>
    /// An unset value is 0, which names no member. Own is stored as 1.
    /// </summary>
    Own = 1
}

//加成种类（TemporaryData 用 1~18）：经验、金币、攻击/加速/减速技能机率、减速减免、复活时间、无敌时间
public enum AttributeBounsType
{
    /// <summary>
    /// ExpPlus is 1, so GoldBouns is 2 and PTBouns is 8.
    /// </summary>
    ExpPlus = 1,
    GoldBouns,
    ATSCBouns,
    ASCBouns,
    DSCBouns,
    DLBouns,
    RTBouns,
    PTBouns
}
