/*
 * Bridges the game to a native Android SDK through P/Invoke for login, logout, exit, payment and
 * role-data reporting. Each call looks up the current Unity activity and passes its raw pointer
 * with the arguments. Results come back as JSON strings, with a "result" code, to LoginResult,
 * PayResult and ExitResult, which are named as listeners on the "TJSDK" game object. Init must run
 * first: it registers the login listener and clears the pending purchase. Pay records the price,
 * SetDiamondValue records the diamond total, and PayResult applies that total once the purchase
 * succeeds.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.Text.RegularExpressions;


/// <summary>
/// SDK接入类
/// </summary>
public class YiSDK
{
	public const string CP_LOGIN_CHECK_URL = "http://paysdk-test.example:5555/cp/user/paylog/checkLoginP";
    public const string CP_PAY_CHECK_URL = "http://paysdk-test.example:5555/cp/user/paylog/get?orderId=";
    /// <summary>
    /// Handed to the native pay call as its callback URL on every Pay.
    /// </summary>
    public const string CP_PAY_SYNC_URL = "http://203.0.113.16:30040/";

	/// <summary>
	/// Set only by LoginCheck. While bDebug is true, LoginCheck sets it without any network check.
	/// </summary>
	private bool bLogined = false;
    public SFOnlineUser User;

    /// <summary>
    /// -1 means no purchase is pending. Pay sets the price and SetDiamondValue sets the diamonds.
    /// PayResult resets both after success or failure.
    /// </summary>
    public int currentPayment;
    public int currentDiamond;

    /// <summary>
    /// Each native entry point takes the Android activity pointer first. The string pairs name the
    /// Unity object and the method that receives the reply.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void exit(System.IntPtr context, string gameObject, string listener);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void onCreate_listener(System.IntPtr context, string gameObject, string listener);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void login(System.IntPtr context, string customParams);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void logout(System.IntPtr context, string customParams);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void charge(System.IntPtr context, string gameObject, string itemName, int unitPrice, int count, string callBackInfo, string callBackUrl, string payResultListener);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void pay(System.IntPtr context, string gameObject, int unitPrice, string unitName, int count, string callBackInfo, string callBackUrl, string payResultListener);

    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void payExtend(System.IntPtr context, string gameObject, int unitPrice, string unitName, string itemCode, string remain, int count, string callBackInfo, string callBackUrl, string payResultListener);

    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void setRoleData(System.IntPtr context, string roleId, string roleName, string roleLevel, string zoneId, string zoneName);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void setData(System.IntPtr context, string key, string value);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void setLoginListener(System.IntPtr context, string gameObject, string listener);

    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern void extend(System.IntPtr context, string data, string gameObject, string listener);
    [System.Runtime.InteropServices.DllImport("gangaOnlineUnityHelper")]
    private static extern bool isMusicEnabled(System.IntPtr context);

    /// <summary>
    /// When true, LoginCheck skips the HTTP verification entirely.
    /// </summary>
    private bool bDebug = true;

    public YiSDK()
    {
    }

    public void Init()
    {
        // Login replies are routed to LoginResult on the "TJSDK" object.
        SetLoginListener("TJSDK", "LoginResult");
        currentPayment = -1;
        currentDiamond = -1;
    }

    public void Login()
    {
        // The using blocks release the Java class and activity references once the native call
        // returns; every SDK call here repeats this pattern.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            Debug.Log("login");
            // "Login" is sent as the custom parameters string; LoginResult reads a customParams
            // field from the reply.
            login(jo.GetRawObject(), "Login");
        }
    }

    public void Logout()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            Debug.Log("logout");
            logout(jo.GetRawObject(), string.Empty);
        }
    }

    public void Exit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The exit reply comes back as JSON to ExitResult on the "TJSDK" object.
            exit(jo.GetRawObject(), "TJSDK", "ExitResult");
        }
    }

    public void ExitResult(string result)
    {
        Debug.Log("------------ExitResult=" + result);
        SFJSONObject json = new SFJSONObject(result);
        string result_code = (string)json.get("result");
        string r = (string)(json.get("data"));
        // Code "0" quits only when data is "true" and keeps running when it is "false". Code "1"
        // quits unconditionally. Any other code is ignored.
        if("0"==result_code)
        {
            if(r.Equals("true"))
            {
                Application.Quit();
            }else if(r.Equals("false"))
            {
            }
        }else if("1"==result_code)
        {
            Application.Quit();
        }
    }

    public void Pay(int unitPrice, string unitName, string callBackInfo)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            Debug.Log("pay");
            // The count is always 1, and the result goes to PayResult on the "TJSDK" object.
            pay(jo.GetRawObject(), "TJSDK", unitPrice, unitName, 1, callBackInfo, CP_PAY_SYNC_URL, "PayResult");
            // Recorded after the native call returns; PayResult treats -1 as no pending purchase.
            currentPayment = unitPrice;
        }
    }

    public void SetCreateListener(string objName, string funcName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            onCreate_listener(jo.GetRawObject(), objName, funcName);
        }
    }

    public void SetLoginListener(string objName, string funcName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            setLoginListener(jo.GetRawObject(), objName, funcName);
        }
    }

    public void LoginResult(string result)
    {
        Debug.Log("------------loginResult=" + result);
        string content = null;
        SFJSONObject json = new SFJSONObject(result);
        string result_code = (string)json.get("result");
        string customParams = (string)json.get("customParams");
        // Code "0" is ignored, "1" is success and "2" is failure; the content strings built below
        // are not used afterwards.
        if ("0" == result_code)
        {
        }
        else if ("1" == result_code)
        {
            UILogin.instance.SetLoggedState(UILogin.UILoginState.LoginSuccess);
            SFJSONObject userinfo = (SFJSONObject)json.get("userinfo");
            string username = null;
            if (userinfo != null)
            {
                // long.Parse throws if the id field is missing or not numeric, which aborts the
                // rest of the success path.
                var id = long.Parse((string)(userinfo.get("id")));
                var channelId = (string)(userinfo.get("channelid"));
                var channelUserId = (string)(userinfo.get("channeluserid"));
                username = (string)(userinfo.get("username"));
                var token = (string)(userinfo.get("token"));
                var productCode = (string)(userinfo.get("productcode"));
                User = new SFOnlineUser(id, channelId, channelUserId, username, token, productCode);
                Debug.Log("## id:" + id + " channelId:" + channelId + " ChannelUserId:"+ channelUserId + " UserName:"+ username +" ProductCode:"+productCode);
            }

            // username stays null when the reply carries no userinfo.
            MonoSingleton<TJSDK>.Instance.Collector.SetAccountName(username);

            content = "login result = login success" + customParams;
            // Fires the game's "login" event with the channel user id as both of the first two
            // arguments, followed by a fixed name as UTF-8 bytes. This reads User from the
            // userinfo block above.
            KBEngine.Event.fireIn("login", new object[] {
            User.getChannelUserId(),
            User.getChannelUserId(),
            Encoding.UTF8.GetBytes("乱斗酷跑")});
			// Reports role level "1" under the "loginGameRole" operation through SetUCData.
			SetUCData ("loginGameRole", "1");

        }
        else if ("2" == result_code)
        {
            UILogin.instance.SetLoggedState(UILogin.UILoginState.LogonFailure);
            content = "login result = login failed" + customParams;
        }

    }


    /// <summary>
    /// Only the level is required; the other role fields default to fixed values.
    /// </summary>
    public void SetData(string roleLevel, string roleId = "1", string roleName = "avater", string zoneId = "1", string zoneName = "world")
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The same role fields are sent twice: once through setRoleData and once as a JSON
            // "gameinfo" entry through setData.
            setRoleData(jo.GetRawObject(), roleId, roleName, roleLevel, zoneId, zoneName);

            SFJSONObject jo1 = new SFJSONObject();
            jo1.put("roleId", roleId);
            jo1.put("roleName", roleName);
            jo1.put("roleLevel", roleLevel);
            jo1.put("zoneId", zoneId);
            jo1.put("zoneName", zoneName);
            setData(jo.GetRawObject(), "gameinfo", jo1.ToString());
        }
        // Also reports a "levelup" operation carrying the new level.
        SetUCData("levelup", roleLevel);
    }

    /// <summary>
    /// Sends a fixed role profile under the operation key opr; only roleLevel varies between calls.
    /// </summary>
    public void SetUCData(string opr, string level)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            SFJSONObject jo1 = new SFJSONObject();
            jo1.put("roleId", "1");
            jo1.put("roleName", "avater");
            jo1.put("roleLevel", level);
            jo1.put("zoneId", "1");
            jo1.put("zoneName", "world");
            jo1.put("balance", "0");
            jo1.put("vip", "1");
            jo1.put("partyName", "无帮派");
            jo1.put("roleCTime", "21322222");
            jo1.put("roleLevelMTime", "54456556");
            setData(jo.GetRawObject(), opr, jo1.ToString());
        }
    }

    private void LoginCheck()
    {

        // With bDebug on, no URL is built and no request is made.
        if (bDebug) { bLogined = true; return; }

        string url = createLoginURL();
        Debug.Log("LoginCheck url:" + CP_LOGIN_CHECK_URL);
        // A null URL means User was never set, which leaves bLogined unchanged.
        if (url == null) { return; }

        string result = ExecuteHttpGet(url);
        Debug.Log("LoginCheck result:" + result);

        // Only an exact "SUCCESS" body counts as verified.
        if (result == null || "SUCCESS" != result)
        {
            bLogined = false;
        }
        else
        {
            bLogined = true;
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // On success, reports fixed role data through both native calls, the same way
                // SetData does.
                setRoleData(jo.GetRawObject(), "1", "avater", "30", "1", "1");

                SFJSONObject jo1 = new SFJSONObject();
                jo1.put("roleId", "1");
                jo1.put("roleName", "猎人");
                jo1.put("roleLevel", "100");
                jo1.put("zoneId", "1");
                jo1.put("zoneName", "阿狸一区");
                setData(jo.GetRawObject(), "gameinfo", jo1.ToString());
            }
        }

    }


    private string createLoginURL()
    {
        // Returns null until a successful LoginResult has created User.
        if (User == null) { return null; }
        StringBuilder stb = new StringBuilder();
        stb.Append(CP_LOGIN_CHECK_URL);
        stb.Append("?app=");
        stb.Append(User.getProductCode());
        stb.Append("&sdk=");
        stb.Append(User.getChannelId());
        stb.Append("&uin=");
        // The user id and token are percent-encoded; the product and channel codes are appended as
        // they are.
        stb.Append(ToUrlEncode(User.getChannelUserId()));
        stb.Append("&sess=");
        stb.Append(ToUrlEncode(User.getToken()));
        return stb.ToString();
    }

    private string ExecuteHttpGet(string str)
    {
        WebClient MyWebClient = new WebClient();
        // DownloadData blocks until the response arrives and throws on network or HTTP errors;
        // nothing here catches that.
        byte[] pageData = MyWebClient.DownloadData(str);
        return Encoding.UTF8.GetString(pageData);
    }

    public string ToUrlEncode(string strCode)
    {
        StringBuilder sb = new StringBuilder();
        byte[] byStr = System.Text.Encoding.UTF8.GetBytes(strCode);
        // Matches a single ASCII letter or digit, so only those bytes pass through unchanged.
        System.Text.RegularExpressions.Regex regKey = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9]+$");

        for (int i = 0; i < byStr.Length; i++)
        {
            // Each UTF-8 byte is tested on its own. For example, "é" encodes to bytes C3 A9 and
            // becomes "%c3%a9", and a space (byte 32) becomes "%20".
            string strBy = Convert.ToChar(byStr[i]).ToString();
            if (regKey.IsMatch(strBy))
            {
                //是字母或者数字，则不进行转换  
                sb.Append(strBy);
            }
            else
            {
                // Convert.ToString with base 16 gives lowercase hex with no leading zeros.
                sb.Append("%" + System.Convert.ToString(byStr[i], 16));
            }
        }
        return (sb.ToString());
    }

    public void SetDiamondValue(int diamond)
    {
        // Expected to be set before the pay reply arrives; PayResult applies it only when both
        // this and the price are set.
        currentDiamond = diamond;
    }

    public void PayResult(string result)
    {
        Debug.Log("------------PayResult=" + result);
        string content = null;
        SFJSONObject json = new SFJSONObject(result);
        string result_code = (string)json.get("result");
        string m = (string)json.get("data");
        if ("0" == result_code)
        {
            content = "pay result = pay success " + m;
            // A success reply with no recorded price or diamond total changes nothing and leaves
            // both values as they are.
            if (currentPayment != -1 && currentDiamond != -1)
            {
                AccountInformation.GetInstance().Diamonds = currentDiamond;
                if (PrmDataSystem.ExistPrmType((UInt16)PrmType.BUY_HIGH_PRIVILEGE_REWARD))
                {
                    // Passes the new diamond total on only when a BUY_HIGH_PRIVILEGE_REWARD entry
                    // exists.
                    PrmDataSystem.TriggerPrmDataUpdate((UInt16)PrmType.BUY_HIGH_PRIVILEGE_REWARD, currentDiamond);
                }
                currentPayment = -1;
                currentDiamond = -1;
            }

        }
        else if ("1" == result_code)
        {
            content = "pay result = pay failure" + m;
            // A failure drops the pending purchase, so a later success reply will not apply this
            // diamond total.
            currentPayment = -1;
            currentDiamond = -1;
        }
        else if ("2" == result_code)
        {
            // Code "2" keeps the pending price and diamonds, so a later success reply can still
            // apply them.
            content = "pay result = pay order No" + m;
        }
        Debug.Log("pay result = pay " + content);
    }

}
