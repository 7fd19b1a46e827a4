/*
 * Handles KBEngine's account events after the login screen fires "login". It reports failure or
 * success back to UILogin, resets locally cached account data on a successful login and stores the
 * download link the server sends. The VerSion chosen in the inspector is copied to a static field
 * in Awake so it can be read without an instance.
 */
using System.Text;
using UnityEngine;
using KBEngine;
using Event = KBEngine.Event;

/// <summary>
/// Cast to int for the server request, Test is 0 and Dev is 1.
/// </summary>
public enum VerSion
{
    Test,
    Dev,
}
public class LoginSystem : MonoBehaviour
{
    public VerSion version;
    public static VerSion m_version;
    public static string downloadURL;

    Account account = null;

    public string localVersion = "16.01.01";

    void Awake()
    {
        m_version = version;
    }

    // Use this for initialization
    void Start()
    {
        InstallEvents();
    }

    private void InstallEvents()
    {
        Event.registerOut("onCreateAccountResult", this, "onCreateAccountResult");
        Event.registerOut("onLoginFailed", this, "onLoginFailed");
        Event.registerOut("onLoginSuccessfully", this,  "onLoginSuccessfully");
        Event.registerOut("onAppDownLoadLink", this,  "onAppDownLoadLink");
    }

    void  OnDestroy()
    {
        Event.deregisterOut(this);
    }

    public void onCreateAccountResult(ushort retcode, byte[] datas)
    {
        MyDebug.Log("onCreateAccountResult");
        // A nonzero retcode means failure, which is only logged.
        if (retcode != 0)
        {
            MyDebug.LogError("createAccount is error(注册账号错误)! err=" + KBEngineApp.app.serverErr(retcode));
            return;
        }
    }

    public void onLoginFailed(ushort failedcode)
    {
        // For code 20, the server's extra data bytes are appended to the log as ASCII text.
        if (failedcode == 20)
        {
            MyDebug.LogError("login is failed(登陆失败), err=" + KBEngineApp.app.serverErr(failedcode) + ", " + Encoding.ASCII.GetString(KBEngineApp.app.serverdatas()));
        }
        else
        {
            MyDebug.LogError("login is failed(登陆失败), err=" + KBEngineApp.app.serverErr(failedcode));
        }
        UILogin.instance.SetLoggedState(UILogin.UILoginState.LogonFailure);
    }

    public void onLoginSuccessfully(ulong rndUUID, int eid, string serverVersion, Account accountEntity)
    {
        MyDebug.Log("login is successfully!(登陆成功!)");
        account = (Account)KBEngineApp.app.player();
        // This callback can arrive for an account that is not the local player. Only the local
        // player's login clears cached data and shows success.
        if (!accountEntity.isPlayer())
        {
            return;
        }

        // 每次登录由服务器发来的数据重建账号数据
        LoadingSaveData.Clear();
        AccountInformation.Clear();

        MyDebug.Log("login is successfully!(登陆成功!)");
        UILogin.instance.SetLoggedState(UILogin.UILoginState.LoginSuccess);
    }


    /// <summary>
    /// Needs account to have been set by onLoginSuccessfully first. The version is sent as its enum
    /// integer.
    /// </summary>
    private void ReqAppDownLoadLink()
    {
        account.reqAppDownLoadLink(1, (int)m_version);
    }


    public void onAppDownLoadLink(string downloadlink)
    {
        // Stored in a static field so other code can read the link without this instance.
        downloadURL = downloadlink;
    }
}
