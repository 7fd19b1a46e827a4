/*
 * Drives three popups: windows_1 confirms a purchase, windows_2 warns that a resource is short,
 * and windows_3 shows a result. While enabled, it listens to AccountInformation value updates.
 * Whenever an update for a known resource key carries deal true, it records that resource in
 * currencyType and opens windows_2 with a matching message. A single click handler serves all four
 * buttons. btn_3 reads the currencyType set by the last shortage warning to decide which shop to
 * open.
 */
using UnityEngine;
using System;

public class ConfirmManager_ZalviLio : MonoBehaviour {

    public static ConfirmManager_ZalviLio instance;

    private AccountInformation accountInformation;
    /// <summary>
    /// Callback type that receives the auxiliary obj value.
    /// </summary>
    public delegate void BuyBack(object obj);
    public GameObject windows_1;
    public GameObject windows_2;
    public GameObject windows_3;

    public tk2dUIItem btn_1;
    public tk2dUIItem btn_2;
    public tk2dUIItem btn_3;
    public tk2dUIItem btn_4;

    private BuyBack GetSomeThings;
    private CurrencyType currencyType;
    private int num;
    private object obj;         //辅助空间
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Each subscription here is matched by an unsubscription in OnDisable, so a disabled panel
    /// receives no events and re-enabling adds no duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        AccountInformation.GetInstance().ValueUpdateEvent += OnValueUpdateEventArgs;
        btn_1.OnClickUIItem += OnClick;
        btn_2.OnClickUIItem += OnClick;
        btn_3.OnClickUIItem += OnClick;
        btn_4.OnClickUIItem += OnClick;
    }
    void OnDisable()
    {
        AccountInformation.GetInstance().ValueUpdateEvent -= OnValueUpdateEventArgs;
        btn_1.OnClickUIItem -= OnClick;
        btn_2.OnClickUIItem -= OnClick;
        btn_3.OnClickUIItem -= OnClick;
        btn_4.OnClickUIItem -= OnClick;
    }
	void Start () 
    {

    }

    void OnDestroy()
    {

    }
	/// <summary>
	/// Keys are compared as exact strings, so a renamed key in the dispatching model silently stops
	/// these branches. deal is cast to bool, which throws if it is null or not a bool.
	/// </summary>
	private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
    {
        if (valueUpdateEventArgs.key == "AccountLevel")
        {
            // The previous gold bonus from this type is removed before the new one is added, so
            // the level bonuses do not stack. The new bonus is looked up by the account's current
            // Level.
            TemporaryData.GetInstance().DecBouns(typeof(ConfirmManager_ZalviLio));
            TemporaryData.GetInstance().AddBouns(AttributeBounsType.GoldBouns, typeof(ConfirmManager_ZalviLio), Singleton<LoadingResources>.Instance.accountLevelData[AccountInformation.GetInstance().Level].glodBouns);
            LoadingSaveData.GetInstance().growthTaskSaveData.accountLevel = (int)valueUpdateEventArgs.newValue;
        }
        if (valueUpdateEventArgs.key == "CoinValue")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.Coin;
                // FindChild searches only direct children of windows_2 for one named "InfoText".
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 金币不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "DiamondValue")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.Diamonds;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 钻石不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "ManualValue")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.Physical;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 体力不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "MountBluePieces")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.MountBluePieces;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 蓝色碎片不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "MountVioletPieces")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.MountVioletPieces;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 紫色碎片不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "MountGoldenPieces")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.MountGoldenPieces;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 金色碎片不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "ClothPieces")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.ClothPieces;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 时装碎片不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        // The three upgrade-gem keys show the same message but record different currency types.
        if (valueUpdateEventArgs.key == "LevelPrimaryUpGem")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.LevelPrimaryUpGem;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 升级碎片不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "LevelIntermediateUpGem")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.LevelIntermediateUpGem;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 升级碎片不足！";
                windows_2.gameObject.SetActive(true);
            }
        }
        if (valueUpdateEventArgs.key == "LevelSeniorUpGem")
        {
            if ((bool)valueUpdateEventArgs.deal)
            {
                currencyType = CurrencyType.LevelSeniorUpGem;
                windows_2.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 升级碎片不足！";
                windows_2.gameObject.SetActive(true);
            }
        }

    }
    /// <summary>
    /// All four buttons share this handler, which tells them apart by reference comparison.
    /// </summary>
    void OnClick(tk2dUIItem o)
    {
        if (o == btn_1)
        {
            windows_1.gameObject.SetActive(false);
            // Only Coin and Diamonds have cases, so confirming with any other currency only closes
            // windows_1.
            switch (currencyType)
            {
                case CurrencyType.Coin:
                    if (AccountInformation.GetInstance().Gold > num)
                    {
                        windows_3.gameObject.SetActive(true);
                        GetSomeThings(obj);
                    }
                    AccountInformation.GetInstance().Gold -=  num;
                    break;
                case CurrencyType.Diamonds:
                    if (AccountInformation.GetInstance().Diamonds > num)
                    {
                        windows_3.gameObject.SetActive(true);
                        GetSomeThings(obj);
                    }
                    AccountInformation.GetInstance().Diamonds -= num;
                    break;

            }
        }
        if (o == btn_2)
        {
            windows_1.gameObject.SetActive(false);
        }
        // Closes the shortage prompt and opens the shop for coin, diamond or stamina shortages.
        // For the other resources, nothing further happens here.
        if (o == btn_3)
        {
            windows_2.gameObject.SetActive(false);
            if(currencyType == CurrencyType.Coin)
            {

                UpBarManager.instance.BuyCoinBtnClick();
            }
            else if(currencyType == CurrencyType.Diamonds)
            {
                UpBarManager.instance.BuyDiamondBtnClick();
            }
            else if(currencyType == CurrencyType.Physical)
            {
                UpBarManager.instance.BuyManualBtnClick();
            }

            // Whatever the currency, this step closes the PVP option panel when it is open.
            if (PVPOptionMgr.instance.isOpen)
            {
                PVPOptionMgr.instance.ClosePanel();

            }
        }
        // Only closes the result popup.
        if (o == btn_4)
        {
            windows_3.gameObject.SetActive(false);
        }
    }

    



    string TextDeal(string str,int n)
    {
        string tempStr1 = String.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if ((i + 1) % n == 0)
            {
                tempStr1 = tempStr1 + str[i] + "\n";
            }
            else
                tempStr1 += str[i];
        }
        return tempStr1;
    }

}
