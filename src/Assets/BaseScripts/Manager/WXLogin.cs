/// <summary>
/// 微信登录得到的用户信息
/// </summary>
public class WXLogin
{
    /// <summary>
    /// The strings start empty rather than null, so readers need no null check.
    /// </summary>
    public string mUserName = string.Empty;
    public string mCity = string.Empty;
    public string mHeadimgUrl = string.Empty;
    public int mSex;
}
