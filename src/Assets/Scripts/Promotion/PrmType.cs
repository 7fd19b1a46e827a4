//活动种类（服务器活动的 type）：0 签到 1 新手登录 2 累计充值 3 赠送礼包 4 累计消费 5 竞技第一
public enum PrmType
{
    BUY_HIGH_PRIVILEGE_REWARD = 2
}
