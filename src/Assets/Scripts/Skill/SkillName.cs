//技能；角色 r 的第 k(1~6) 个技能为 (SkillName)((r - 1) * 6 + k)，k 与 skillLevels[k - 1] 对应
public enum SkillName
{
    /// <summary>
    /// Null takes 0, so BadEggs is 1 = (1 - 1) * 6 + 1, the first skill of role 1, and Shuriken is
    /// 7, the first skill of role 2.
    /// </summary>
    Null,
    BadEggs, Charge, Glue, GloveRice, Wool, Kaqiu,
    Shuriken, Messfiled, EarthTrap, BoomerangFe, Leafattack, Bamboo,
    MasterBall, Jindowin, Burstmagic, ScalingCudgel, Doublemagic, GoldenCudgels,
    Bubble, Doublegear, Machinegun, Machinehook, Electric, Hotfire,
    Arrowmagic, Ball, Boomerang, BoomerangRice, Brick, BrutaImpact, Chainsaw, Dart, Decemagic, DuronBoring,
    ENail, Electrode, FirePower, FireRain, Fracture, Glove, Gun, Mine, MineFe, Mount, Rocker, Shelling,
    Shit, Silentmagic, Skate, Skateboard, Spitfire, Tear, TrackRain, TrackingMissile, Voltrush, Wave
}

//技能在角色技能栏（skillLevels）中的位置
public enum SkillIndex
{
    /// <summary>
    /// Values count from 0, so Shuriken here is 0 while SkillName.Shuriken is 7.
    /// </summary>
    Shuriken,
    Skateboard,
    Silentmagic
}
