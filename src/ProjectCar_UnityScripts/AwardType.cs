//奖励种类：服务器与活动配置里的数字键（PVP 入场费种类 0 体力 1 金币 2 钻石）
public enum AwardType
{
    manual,
    coin,
    diamond,
    pet,
    cloth,
    hat,
    face,
    effect
}
