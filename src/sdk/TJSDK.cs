/*
 * Holds one statistics collector and one channel SDK wrapper, both created by Setup. The login and
 * result methods only forward to the wrapper, so Setup has to run before them or they reach a null
 * field.
 */
using UnityEngine;

/// <summary>
/// SDK 管理：TalkingData 统计（Collector）与易接渠道 SDK（YiJieSDK）。
/// 它所在的对象名为 "TJSDK"，渠道 SDK 把结果发给它的 LoginResult/ExitResult/PayResult。
/// </summary>
public class TJSDK : MonoSingleton<TJSDK>
{
    public TJCollector Collector;
    public YiSDK YiJieSDK;

    public void Setup()
    {
        Collector = new TJCollector();
        YiJieSDK = new YiSDK();
    }

    // 渠道登录
    public void CallLogin()
    {
        // Init runs again on every login request, right before Login.
        YiJieSDK.Init();
        YiJieSDK.Login();
    }

    // 微信登录（未接入）
    public void CallWXLogin()
    {
        Debug.Log("WeiXin login is not available");
    }

    public void LoginResult(string result)
    {
        YiJieSDK.LoginResult(result);
    }

    public void ExitResult(string result)
    {
        YiJieSDK.ExitResult(result);
    }

    public void PayResult(string result)
    {
        YiJieSDK.PayResult(result);
    }
}
