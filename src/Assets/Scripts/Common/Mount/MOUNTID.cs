//坐骑；宠物编号 PetType = MOUNTID - 1，名字即 Mount/、LWFSprites/Mounts/ 下的资源名
public enum MOUNTID
{
    Null,
    LadyBug,
    Caterpillar,
    Alpaca,
    Bear,
    Dino,
    GreenMan,
    Dragon,
    Car,
    Tank,
    Bulk
}

//宠物蛋品质，即 nestData 的下标
public enum EggQuality
{
    Level_None,
    Level_B,
    Level_A
}
