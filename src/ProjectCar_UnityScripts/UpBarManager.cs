/*
 * Top bar that keeps the coin and diamond labels in step with AccountInformation and sends the buy
 * buttons to the shop. Awake publishes instance and remembers the bar's local position. OnEnable
 * and OnDisable add and remove the same button and account-event handlers. Start fills in the
 * player name, hides the back button and draws the currency once. The three buy handlers share
 * OpenShop, which plays the button sound, switches UISceneManager to scene 4 and then selects the
 * shop page.
 */
using UnityEngine;

//顶部栏：场景名、返回按钮、玩家名、货币栏，购买金币/钻石/体力按钮打开商城对应页
public class UpBarManager : MonoBehaviour
{
    public TextMesh SceneNameText;
    public tk2dUIItem BackBtn;
    public TextMesh PlayerNameText;
    public Transform currencyBar;
    public TextMesh CoinText;
    public TextMesh DiamondText;
    public tk2dUIItem BuyCoinBtn;
    public tk2dUIItem BuyDiamondBtn;
    public tk2dUIItem BuyManualBtn;

    private Vector3 showPos;

    public static UpBarManager instance;

    void Awake()
    {
        instance = this;
        // Recorded once, so ShowUpperMenuBar can put the bar back here after it has been moved.
        showPos = transform.localPosition;
    }

    void OnEnable()
    {
        BackBtn.OnClick += BackBtnClick;
        BuyCoinBtn.OnClick += BuyCoinBtnClick;
        BuyDiamondBtn.OnClick += BuyDiamondBtnClick;
        BuyManualBtn.OnClick += BuyManualBtnClick;
        AccountInformation.GetInstance().ValueUpdateEvent += OnValueUpdateEventArgs;
    }

    void OnDisable()
    {
        BackBtn.OnClick -= BackBtnClick;
        BuyCoinBtn.OnClick -= BuyCoinBtnClick;
        BuyDiamondBtn.OnClick -= BuyDiamondBtnClick;
        BuyManualBtn.OnClick -= BuyManualBtnClick;
        AccountInformation.GetInstance().ValueUpdateEvent -= OnValueUpdateEventArgs;
    }

    void Start()
    {
        PlayerNameText.text = GlobalData.mainPlayerName;
        ShowBackButton(false);
        ShowCurrency();
    }

    private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
    {
        // Any key other than these two is ignored, so the labels change only when coins or
        // diamonds change.
        if (valueUpdateEventArgs.key == "CoinValue" || valueUpdateEventArgs.key == "DiamondValue")
        {
            ShowCurrency();
        }
    }

    void ShowCurrency()
    {
        // Both values are read afresh instead of using the event's newValue, so one redraw serves
        // either key.
        CoinText.text = AccountInformation.GetInstance().Gold.ToString();
        DiamondText.text = AccountInformation.GetInstance().Diamonds.ToString();
    }

    public void ShowSceneName(string sceneName)
    {
        SceneNameText.text = sceneName;
    }

    public void ShowBackButton(bool isShow)
    {
        BackBtn.gameObject.SetActive(isShow);
    }

    public void ShowUpperMenuBar()
    {
        transform.localPosition = showPos;
    }

    void BackBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        UISceneManager.Instance.BackBtnClick();
    }

    public void BuyDiamondBtnClick()
    {
        OpenShop((int)ShopType.Diamond);
    }

    public void BuyCoinBtnClick()
    {
        OpenShop((int)ShopType.Coin);
    }

    public void BuyManualBtnClick()
    {
        OpenShop((int)ShopType.Manual);
    }

    void OpenShop(int page)
    {
        UISoundMgr.instance.PlayerBtnSound();
        // The scene is switched before the page is chosen on ShopSenceManager.instance.
        UISceneManager.Instance.SwitchSence(4);
        ShopSenceManager.instance.SwitchPage(page);
    }
}
