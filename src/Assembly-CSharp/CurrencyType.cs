//货币种类：配置表按名字解析，技能表按序号解析
public enum CurrencyType
{
    /// <summary>
    /// Member order matters because skill tables parse by index, so inserting a value shifts every
    /// later one.
    /// </summary>
    Coin,
    Diamonds,
    Physical,
    Gold,
    MountBluePieces,
    MountVioletPieces,
    MountGoldenPieces,
    ClothPieces,
    LevelPrimaryUpGem,
    LevelIntermediateUpGem,
    LevelSeniorUpGem
}
