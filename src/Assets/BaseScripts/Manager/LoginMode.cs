/// <summary>
/// 登录方式：游客/测试账号、微信、QQ、渠道
/// </summary>
public enum LoginMode
{
    Other,
    WEIXIN,
    Wx,
    QQ,
    Qudao
}
