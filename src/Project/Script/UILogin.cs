/*
 * Login screen that turns button clicks into a login by firing KBEngine's "login" event. It shows
 * progress by mapping a UILoginState to status text, a loading sprite and whether the button panel
 * is visible. The channel button hands off to TJSDK's login, the other button logs in with the
 * device identifier, and each entry in btns logs in with its own label as both account and
 * password. The result comes back through the static instance, which LoginSystem uses to set
 * LogonFailure or LoginSuccess.
 */
using System.Collections;
using UnityEngine;
using KBEngine;
using Event = KBEngine.Event;

//开启登录流程
public class UILogin : MonoBehaviour
{
    public static UILogin instance;
    public enum UILoginState
    {
        NotLoggedIn,            //未登录
        IsAuthorizing,          //授权中
        IsLoggedIn,             //登录中
        LoginSuccess,           //登陆成功
        LogonFailure,           //登陆失败
    }

    private UILoginState _loginState;

    public tk2dUIItem Btn_other;
    public tk2dUIItem Btn_qudao;
    public tk2dSprite loadingSprite;

    public TextMesh stateText;

    private string[] loginAccounts = new string[]{"January","February","March","April","May","June","July","August","September"};
    public tk2dUIItem[] btns;
    public GameObject btnContent;



    /// <summary>
    /// Setting this property is what updates the screen. Scale is reset to one first because only
    /// IsAuthorizing shrinks the text to 0.8. NotLoggedIn and LogonFailure hide the spinner and
    /// show the buttons so the user can try again, and the three in-progress states do the
    /// opposite.
    /// </summary>
    public UILoginState loginState
    {
        get { return _loginState; }
        set
        {
            this._loginState = value;
            stateText.transform.localScale = Vector3.one;
            switch (this._loginState)
            {
                case UILoginState.NotLoggedIn:      //在主页面
                    stateText.text = string.Empty;
                    loadingSprite.renderer.enabled = false;
                    btnContent.gameObject.SetActive(true);
                    break;
                case UILoginState.IsAuthorizing:    //正在权限验证
                    // If loadMode is neither WEIXIN nor QQ, the text from the previous state
                    // stays.
                    if (GlobalData.loadMode == LoginMode.WEIXIN)
                    {
                        stateText.text = "正在获取微信权限…";
                    }
                    else if (GlobalData.loadMode == LoginMode.QQ)
                    {
                        stateText.text = "正在获取QQ权限…";
                    }
                    stateText.transform.localScale = Vector3.one * 0.8f;
                    loadingSprite.renderer.enabled = true;
                    btnContent.gameObject.SetActive(false);
                    break;
                case UILoginState.IsLoggedIn:       //正在登陆服务器
                    stateText.text = "正在登录中……";
                    loadingSprite.renderer.enabled = true;
                    btnContent.gameObject.SetActive(false);
                    break;
                case UILoginState.LoginSuccess:     //登录成功
                    stateText.text = "登录成功";
                    loadingSprite.renderer.enabled = true;
                    btnContent.gameObject.SetActive(false);
                    break;
                case UILoginState.LogonFailure:     //登陆失败
                    stateText.text = "登录失败";
                    loadingSprite.renderer.enabled = false;
                    btnContent.gameObject.SetActive(true);
                    break;
            }
        }
    }

    void Awake()
    {
        // Set in Awake so that LoginSystem callbacks can reach this screen.
        instance = this;
        ScreenAdaptation();
        MyDebug.EnableLog = false;
    }

    /// <summary>
    /// Acts only when screenOffsetScale is negative: the two buttons move apart horizontally by 0.4
    /// times its magnitude. For example, -0.5 moves Btn_other 0.2 right and Btn_qudao 0.2 left,
    /// while zero or a positive value leaves them in place.
    /// </summary>
    private void ScreenAdaptation()
    {
        float offsetScale = UISceneManager.screenOffsetScale;
        if (offsetScale < 0f)
        {
            offsetScale = -offsetScale;
            Btn_other.transform.localPosition += Vector3.right * 0.4f * offsetScale;
            Btn_qudao.transform.localPosition -= Vector3.right * 0.4f * offsetScale;
        }
    }

    void OnEnable()
    {
        Btn_other.OnClickUIItem += OnButtonClick;
        Btn_qudao.OnClickUIItem += OnButtonClick;

        // Each btns entry is labelled from loginAccounts by index, so btns may hold at most nine
        // items.
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].transform.FindChild("Text").GetComponent<TextMesh>().text = loginAccounts[i];
            btns[i].OnClickUIItem += SpeLoginGame;
        }
    }

    void OnDisable()
    {
        Btn_other.OnClickUIItem -= OnButtonClick;
        Btn_qudao.OnClickUIItem -= OnButtonClick;

        // Removes the same handlers OnEnable added, so handlers are not doubled after the screen
        // is re-enabled.
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].OnClickUIItem -= SpeLoginGame;
        }
    }
    void Start()
    {
        Application.targetFrameRate = 60;
        CharacterSpriteAnimationHelperLWF.ClearTextureCache();
        
    }

    void Update()
    {

        // Escape exits through the SDK in Qudao mode and quits the application directly in every
        // other mode.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GlobalData.loadMode == LoginMode.Qudao)
            {
                TJSDK.Instance.YiJieSDK.Exit();
            }
            else
            {
                Application.Quit();
            }
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            CharacterSpriteAnimationHelperLWF.ClearTextureCache();
        }


    }

    void OnButtonClick(tk2dUIItem button)
    {
        if (button == Btn_other)//其他方式
        {
            MyDebug.Log("other_login");
            // Started by name, so the coroutine can also be stopped by that name.
            StartCoroutine("OtherLoginSystem");
        }
        else if (button == Btn_qudao)
        {
            MyDebug.Log("Qudao_login");
            GlobalData.loadMode = LoginMode.Qudao;
            TJSDK.Instance.CallLogin();
            this.SetLoggedState(UILoginState.IsLoggedIn);
        }

    }


    /// <summary>
    /// Shows the logging-in state and yields one frame so the UI can update before the login call.
    /// It then uses the device unique identifier as both account and password.
    /// </summary>
    IEnumerator OtherLoginSystem()
    {
        GlobalData.loadMode = LoginMode.Other;
        SetLoggedState(UILoginState.IsLoggedIn);

        yield return 1;

        LoginGame(SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceUniqueIdentifier);
    }

    IEnumerator WeixinLoginSystem()
    {
        GlobalData.loadMode = LoginMode.WEIXIN;
        SetLoggedState(UILoginState.IsAuthorizing);
        yield return 1;
        TJSDK.Instance.CallWXLogin();
    }


    /// <summary>
    /// Records the account with the SDK collector first. The third login argument is a fixed string
    /// encoded as UTF-8 bytes.
    /// </summary>
    void LoginGame(string strAccount, string strPasswd)
    {
        TJSDK.Instance.Collector.SetAccount(strAccount);
        Event.fireIn("login", new object[] { strAccount, strPasswd, System.Text.Encoding.UTF8.GetBytes("乱斗酷跑") });
    }

    void SpeLoginGame(tk2dUIItem btn)
    {
        // The loop finds the clicked button's index, and that index selects the name used as both
        // account and password.
        for (int i = 0; i < btns.Length; i++)
        {
            if(btn == btns[i])
            {
                GlobalData.loadMode = LoginMode.Other;
                SetLoggedState(UILoginState.IsLoggedIn);
                TJSDK.Instance.Collector.SetAccount(loginAccounts[i]);
                Event.fireIn("login", new object[] { loginAccounts[i], loginAccounts[i], System.Text.Encoding.UTF8.GetBytes("乱斗酷跑") });
            }
        }
    }

    /// <summary>
    /// Method form of the loginState property, for callers in other classes.
    /// </summary>
    public void SetLoggedState(UILoginState state)
    {
        this.loginState = state;
    }
}
