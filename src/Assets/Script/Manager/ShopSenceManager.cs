/*
 * Builds and runs a shop screen. On Start, ShopSenceManager spawns one pooled ShopItem per entry
 * of its paired amount and price tables into three content pages, places them on a three-column
 * grid and restores each item's first-purchase flag from PlayerPrefs. A click on an item goes to
 * ShopItem.BtnClick, which checks the pay flag for diamond items, hands the item to
 * ShopSenceManager.ShopItemClick through the static instance, and then clears and saves the
 * first-purchase flag. ShopItemClick doubles the amount on a first purchase and credits the
 * account. Menu buttons switch the visible page through currentPageNum.
 */
using UnityEngine;

/// <summary>
/// ShopSenceManager fills shopType, shopIndex, buyValue, priceValue and isFirstBuy before calling
/// InitItem; the tk2dUIItem on the same object supplies the click.
/// </summary>
public class ShopItem:MonoBehaviour
{
    public ShopType shopType;
    public int shopIndex;
    public tk2dSprite shopSprite;
    public int buyValue;
    public int priceValue;
    public bool isFirstBuy;
    public Transform firstBuySprite;
    public TextMesh buyText;
    public TextMesh firstBuyText;
    public TextMesh priceText;
    tk2dUIItem btn;

    void Awake()
    {
        btn = GetComponent<tk2dUIItem>();
    }

    void OnEnable()
    {
        btn.OnClick += BtnClick;
    }

    void OnDisable()
    {
        btn.OnClick -= BtnClick;
    }

    /// <summary>
    /// Builds the labels from fields set beforehand. Diamond items never show the first-purchase
    /// badge here, though BtnClick still passes their flag to ShopItemClick.
    /// </summary>
    public void InitItem()
    {
        buyText.text =  string.Format("{0}个",buyValue);
        if (isFirstBuy && shopType != ShopType.Diamond)
        {
            firstBuyText.text = string.Format("首次购买奖励{0}个", buyValue);
            firstBuySprite.renderer.enabled = true;
        }
        else
        {
            buyText.transform.localPosition += Vector3.down * 0.14f;
            firstBuyText.text = string.Empty;
            firstBuySprite.renderer.enabled = false;
        }

        // Diamonds show a currency price, e.g. index 0 reads "￥6.00"; Coin and Manual items show
        // an "x" count with a left anchor and turn on the child "Sprite" icon beside it.
        if (shopType == ShopType.Diamond)
        {
            buyText.text += "钻石";
            shopSprite.SetSprite("diamond_" + shopIndex);
            priceText.text =  string.Format("￥{0}.00", priceValue);
        }
        else if (shopType == ShopType.Coin)
        {
            buyText.text += "金币";
            shopSprite.SetSprite("coin_" + shopIndex);
            priceText.anchor = TextAnchor.MiddleLeft;
            priceText.text = string.Format("x{0}", priceValue);
            priceText.transform.FindChild("Sprite").renderer.enabled = true;
        }
        else if (shopType == ShopType.Manual)
        {
            buyText.text += "体力";
            shopSprite.SetSprite("manual_" + shopIndex);
            priceText.anchor = TextAnchor.MiddleLeft;
            priceText.text = string.Format("x{0}", priceValue);
            priceText.transform.FindChild("Sprite").renderer.enabled = true;
        }
    }

    /// <summary>
    /// Order matters: the item is bought with the old isFirstBuy value so a first purchase is
    /// doubled, and only afterwards is the flag cleared.
    /// </summary>
    void BtnClick()
    {
    	UISoundMgr.instance.PlayerBtnSound();

        //判断是否支付
        if (shopType == ShopType.Diamond)
        {
            // Diamond items are blocked with a hint and nothing is bought while PayFlag is false;
            // Coin and Manual items skip this check.
            if (!KBEMgr.Instance.PlayerSystem.PayFlag)
            {
                UIHintManager.instance.CreateHint("此功能尚未开通，敬请期待。。。");
                return;
            }
        }

        ShopSenceManager.instance.ShopItemClick(this, isFirstBuy);

        if (isFirstBuy)
        {
            isFirstBuy = false;
            if (shopType == ShopType.Diamond)
            {
                // The key is the type prefix plus the index, e.g. "BuyDiamond_0", matching the
                // keys ShopSenceManager.InitItem reads.
                PlayerPrefs.SetString("BuyDiamond_" + shopIndex, isFirstBuy.ToString());
            }
            else if (shopType == ShopType.Coin)
            {
                PlayerPrefs.SetString("BuyCoin_" + shopIndex, isFirstBuy.ToString());
            }
            else if (shopType ==ShopType.Manual)
            {
                PlayerPrefs.SetString("BuyManual_" + shopIndex, isFirstBuy.ToString());
            }
            firstBuyText.text = string.Empty;
            firstBuySprite.renderer.enabled = false;
        }
    }
}

/// <summary>
/// Owns the shop page state and the purchase logic; ShopItem reaches it through the static
/// instance.
/// </summary>
public class ShopSenceManager : MonoBehaviour
{
    int _currentPageNum;

    public GameObject[] ShopPages;

    public Transform[] ShopContents;
    public tk2dUIItem[] ShopMenuBtns;

    public ShopItem shopItemPre;
    ShopItem tmpShopItem;

    public Transform BG;

    /// <summary>
    /// The tables pair by index: get*[i] is the amount and payFor*[i] the price, so each pair must
    /// have equal length (7, 7 and 4); e.g. coin index 1 gives 3800 for 60.
    /// </summary>
    int[] getCoin = {600, 3800, 6600, 13800,36000,75000,152000 };
    int[] getDiamond = {60, 198, 348, 818, 2068, 4128, 8428};
    int[] getManual = { 15,55,138,248};

    int[] payForCoin = { 10, 60, 100, 200, 500, 1000, 2000 };
    int[] payForDiamond = {6, 18, 30, 68, 168, 328, 648 };
    int[] payForManual = { 20, 68, 168, 288 };

    /// <summary>
    /// Reused by GetItemPos; Vector3 is a struct, so each caller receives its own copy.
    /// </summary>
    Vector3 tmpPos = Vector3.zero;

    public static ShopSenceManager instance;

    public int currentPageNum
    {
        get { return _currentPageNum; }
        set
        {
            // Skips equal values. _currentPageNum starts at 0, so page 0 is taken as the one
            // shown, and the index must be valid in both ShopPages and ShopMenuBtns.
            if (_currentPageNum != value)
            {
                ShopPages[_currentPageNum].SetActive(false);
                ShopMenuBtns[_currentPageNum].GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_0");
                _currentPageNum = value;
                ShopPages[_currentPageNum].SetActive(true);
                ShopMenuBtns[_currentPageNum].GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_1");
            }
        }
    }

    void Awake()
    {
        instance = this;
        ScreenAdaptation();
        // The pool is created here so it exists before Start's InitItem spawns from it.
        shopItemPre.CreatePool();
    }

    void ScreenAdaptation()
    {
        // A positive value widens BG on x by 0.2 per unit; a negative value shrinks child "Scene"
        // uniformly, e.g. -0.5 lowers each axis by 0.05.
        float floatScale = UISceneManager.screenOffsetScale;
        if (floatScale > 0)
        {
            BG.localScale += Vector3.right*0.2f*floatScale;
        }
        else if (floatScale < 0)
        {
            floatScale = -floatScale;
            transform.FindChild("Scene").localScale -= Vector3.one * 0.1f * floatScale;
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < ShopMenuBtns.Length; i++)
        {
            // Hooked to press-down events, so pages switch on touch down rather than on release.
            ShopMenuBtns[i].OnDownUIItem += ShopMenuBtnClick;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < ShopMenuBtns.Length; i++)
        {
            ShopMenuBtns[i].OnDownUIItem -= ShopMenuBtnClick;
        }
    }

    // Use this for initialization
    void Start()
    {

        InitItem();
    }

    /// <summary>
    /// Diamond, coin and Manual items go into ShopContents 0, 1 and 2.
    /// </summary>
    void InitItem()
    {
        bool isFirst = false;
        for (int i = 0; i < getDiamond.Length; i++)
        {
            tmpShopItem = shopItemPre.Spawn();
            tmpShopItem.transform.SetParent(ShopContents[0]);
            tmpShopItem.transform.localPosition = GetItemPos(i);
            tmpShopItem.buyValue = getDiamond[i];
            tmpShopItem.priceValue = payForDiamond[i];
            tmpShopItem.shopType = ShopType.Diamond;
            tmpShopItem.shopIndex = i;
            // With no saved key, only the first three items of each type start as first-purchase;
            // e.g. index 3 defaults to false, and a saved "False" overrides the default.
            isFirst = i <3?true:false;
            tmpShopItem.isFirstBuy = bool.Parse(PlayerPrefs.GetString("BuyDiamond_" + i, isFirst.ToString()));
            tmpShopItem.InitItem();
        }
        for (int i = 0; i < getCoin.Length; i++)
        {
            tmpShopItem = shopItemPre.Spawn();
            tmpShopItem.transform.SetParent(ShopContents[1]);
            tmpShopItem.transform.localPosition = GetItemPos(i);
            tmpShopItem.buyValue = getCoin[i];
            tmpShopItem.priceValue = payForCoin[i];
            tmpShopItem.shopType = ShopType.Coin;
            tmpShopItem.shopIndex = i;
            isFirst = i < 3 ? true : false;
            tmpShopItem.isFirstBuy = bool.Parse(PlayerPrefs.GetString("BuyCoin_" + i, isFirst.ToString()));
            tmpShopItem.InitItem();
        }
        for (int i = 0; i < getManual.Length; i++)
        {
            tmpShopItem = shopItemPre.Spawn();
            tmpShopItem.transform.SetParent(ShopContents[2]);
            tmpShopItem.transform.localPosition = GetItemPos(i);
            tmpShopItem.buyValue = getManual[i];
            tmpShopItem.priceValue = payForManual[i];
            tmpShopItem.shopType = ShopType.Manual;
            tmpShopItem.shopIndex = i;
            isFirst = i < 3 ? true : false;
            tmpShopItem.isFirstBuy = bool.Parse(PlayerPrefs.GetString("BuyManual_" + i, isFirst.ToString()));
            tmpShopItem.InitItem();
        }
    }

    /// <summary>
    /// Three columns at x -2.63, 0 and 2.63, rows from y 0.98 down 1.87 each; e.g. index 4 gives x
    /// 2.63*(1-1)=0 and y -1.87*1+0.98=-0.89.
    /// </summary>
    Vector3 GetItemPos(int index)
    {
        tmpPos.x = 2.63f*(index % 3 - 1);
        tmpPos.y = -1.87f * (index / 3) + 0.98f;
        return tmpPos;
    }

    public void SwitchPage(int index)
    {
        currentPageNum = index;
    }

    /// <summary>
    /// Maps an index to its button and reuses the sender lookup, so both paths end in the same page
    /// switch.
    /// </summary>
    public void ShopMenuBtnClick(int Index)
    {
        ShopMenuBtnClick(ShopMenuBtns[Index]);
    }
    /// <summary>
    /// Finds the sender's position among the menu buttons and switches to that page; an unknown
    /// sender changes nothing.
    /// </summary>
    void ShopMenuBtnClick(tk2dUIItem button)
    {
        for (int i = 0; i < ShopMenuBtns.Length; i++)
        {
            if (button == ShopMenuBtns[i])
            {
                SwitchPage(i);
            }
        }
    }

    /// <summary>
    /// Plays the buy sound, then handles the item by type: diamonds are credited and reported to
    /// PrmDataSystem when its type 2 entry exists, coins and Manual are priced in diamonds. E.g. a
    /// first coin purchase at index 0 doubles 600 to 1200 for a price of 10.
    /// </summary>
    public void ShopItemClick(ShopItem shopItem,bool isFirstBuy = false)
    {
        UISoundMgr.instance.PlayBuyThingsSound();

        int buyValue = shopItem.buyValue;
        if (isFirstBuy)
        {
            buyValue*=2;
        }
        if (shopItem.shopType == ShopType.Diamond)
        {
             AccountInformation.GetInstance().Diamonds = buyValue;
             if (PrmDataSystem.ExistPrmType(2))
             {
                 PrmDataSystem.TriggerPrmDataUpdate(2, buyValue);
             }
        }
        else if (shopItem.shopType == ShopType.Coin)
        {
            if (AccountInformation.GetInstance().Diamonds >= shopItem.priceValue)
            {
                AccountInformation.GetInstance().Diamonds = -shopItem.priceValue;
                AccountInformation.GetInstance().Gold = buyValue;
            }
            else
            {
                AccountInformation.GetInstance().Diamonds = -shopItem.priceValue;
            }
        }
        else if (shopItem.shopType == ShopType.Manual)
        {
            //判断是否还可以添加体力
            if (ManualManager.Instance.isAddManual())
            {
                if (AccountInformation.GetInstance().Diamonds >= shopItem.priceValue)
                {
                    AccountInformation.GetInstance().Diamonds = -shopItem.priceValue;
                    ManualManager.Instance.AddManual(buyValue);
                }
                else
                {
                    AccountInformation.GetInstance().Diamonds = -shopItem.priceValue;
                }
            }
            else
            {
                UIHintManager.instance.CreateHint("您的体力已达到上限！");
            }
        }
        
    }
}
