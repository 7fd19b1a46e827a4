/*
 * Drives the wardrobe panel: four tab buttons each activate one panel (clothes, hats, faces,
 * effects) next to a shared info area. A tab press swaps the active panel and button sprites, then
 * one frame later asks that panel's manager to re-send its selection, which calls ShowClothesInfo.
 * ShowClothesInfo stores the price, currency, slot and buy callback, and the buy button later
 * checks the balance and invokes that callback. The static layout values are also read by
 * ClothesManager and ClothesScrollView.
 */
using UnityEngine;
using System.Collections;
using System;

public class ClothesSceneManager : MonoBehaviour {

  #region 资料

  /// <summary>
  /// These set the grid origin and per-cell step; the y step is negative, so each new row goes
  /// down.
  /// </summary>
  public static Vector3 ClothesPreInitPos = new Vector3(-1.7f, 1.3f, 0);
  public static Vector3 ClothesPreOffset = new Vector3(0.85f, -0.85f, 0);

  //Just 1 Line Can Cell 5 items
  public static int lineCellNum = 5;

  int _currentPanelNum;
  /// <summary>
  /// The setter recolours tab backgrounds only when the value changes.
  /// </summary>
  int currentPanelNum
  {
    get
    {
      return _currentPanelNum;
    }
    set
    {
      if (_currentPanelNum != value)
      {
        BtnCursorMove(_currentPanelNum, value);
      }
      _currentPanelNum = value;
    }
  }

  //GameObj
  public GameObject[] ClothesPanelObjs;
  public tk2dUIItem[] SwitchButton;
  public Transform BtnCursor;
  public static bool IsShow;
  #endregion

  public static ClothesSceneManager instance;

  public TextMesh ClothesNameText;
  public TextMesh ClothesAttributeText;

  public TextMesh ClothesSourceText;
  public tk2dTextMesh ClothesPriceText;
  public tk2dSprite ClothesPriceSprite;

  public GameObject ClothesSourceBG;

  public tk2dUIItem ClothesBuyBtn;
  #region Buy

  public delegate void BuyClothes(int clothesIndex);
  /// <summary>
  /// These fields hold the state from the last ShowClothesInfo call, used when the buy button is
  /// pressed.
  /// </summary>
  BuyClothes callBackMethod;
  CurrencyType currencyType;
  int clothesPrice;
  int clothesIndex;

  #endregion

  #region 初始化

  void Awake()
  {
    instance = this;
    // Runs in Awake, so the panel is positioned before any Start runs.
    ScreenAdaptation();
  }

  #endregion

  #region Event
  public tk2dSprite[] btnBG;
  public tk2dSprite clothSprite;
  public tk2dSprite hasBuySprite;
  public tk2dSprite notSuitSprite;
  public tk2dSprite suitSprite;
  void OnEnable()
  {
    for (int Index = 0; Index < SwitchButton.Length; Index++)
    {
      SwitchButton[Index].OnDownUIItem += SwitchButtonClick;
    }
    ClothesBuyBtn.OnClick += BuyClothesBtn;
  }

  void OnDisable()
  {
    for (int Index = 0; Index < SwitchButton.Length; Index++)
    {
      SwitchButton[Index].OnDownUIItem -= SwitchButtonClick;
    }
    ClothesBuyBtn.OnClick -= BuyClothesBtn;
  }

  #endregion

  void Start()
  {
    StartCoroutine("waitForClick");
  }

  void ScreenAdaptation()
  {
    // A positive scale shifts the panel right and down and enlarges it. A negative scale uses its
    // magnitude to shrink the panel, shift it left and down, and nudge the buy button. For
    // example, scale 2 adds 1.0 right, 0.24 down and 0.14 per scale axis.
    var scale = UISceneManager.screenOffsetScale;
    if (scale > 0)
    {
      this.transform.localPosition += Vector3.right * 0.5f * scale;
      this.transform.localPosition += Vector3.down * 0.12f * scale;

      this.transform.localScale += Vector3.one * 0.07f * scale;
    }
    else if (scale < 0)
    {
      scale = -scale;
      this.transform.localScale -= Vector3.one * 0.11f * scale;
      this.transform.localPosition += Vector3.left * 0.35f * scale;
      this.transform.localPosition += Vector3.down * 0.11f * scale;
      this.transform.FindChild("ClothesInfo/BuyBtn").localPosition += Vector3.left * 0.08f * scale;
      this.transform.FindChild("ClothesInfo/BuyBtn").localPosition += Vector3.down * 0.1f * scale;
    }
  }

  IEnumerator waitForClick()
  {
    //wait for scene ready
    yield return 3;
    // Selects the first tab by default once the coroutine resumes.
    SwitchButtonClick(SwitchButton[0]);
  }
  void SwitchButtonClick(tk2dUIItem button)
  {
    for (int Index = 0; Index < SwitchButton.Length; Index++)
    {
      if (button == SwitchButton[Index])
      {
        // The old currentPanelNum is used to hide its panel and reset its button before the index
        // is updated.
        ClothesPanelObjs[currentPanelNum].SetActive(false);
        ClothesPanelObjs[Index].SetActive(true);
        SwitchButton[currentPanelNum].GetComponent<tk2dSprite>().SetSprite(ChangeButtonName(currentPanelNum, 0));
        SwitchButton[Index].transform.GetComponent<tk2dSprite>().SetSprite(ChangeButtonName(Index, 1));
        currentPanelNum = Index;

        // The panel's ShowInfo is deferred to a later frame, after the newly activated panel is
        // enabled.
        StartCoroutine("waitForClick2", Index);

        break;
      }
    }
  }
  IEnumerator waitForClick2(int i)
  {
    yield return 1;
    // Indexes follow the SwitchButton and ClothesPanelObjs order; any index other than 0-3 does
    // nothing.
    switch (i)
    {
      case 0:
        ClothesPanelObjs[i].GetComponent<ClothesManager>().ShowInfo();
        break;

      case 1:
        ClothesPanelObjs[i].GetComponent<HatsManager>().ShowInfo();
        break;
      case 2:
        ClothesPanelObjs[i].GetComponent<FacesManager>().ShowInfo();
        break;
      case 3:
        ClothesPanelObjs[i].GetComponent<EffectsManager>().ShowInfo();
        break;
    }
  }


  #region button && panel 动画处理 
  /// <summary>
  /// NameNum 0 gives the idle sprite name and 1 the selected one; an unknown button number returns
  /// null.
  /// </summary>
  string ChangeButtonName(int ButtonNum, int NameNum)
  {
    string buttonName = null;

    switch (ButtonNum)
    {
      case 0:
        buttonName = "ClothesBtn_" + NameNum;
        break;

      case 1:
        buttonName = "HatBtn_" + NameNum;
        break;
      case 2:
        buttonName = "FaceBtn_" + NameNum;
        break;
      case 3:
        buttonName = "EffectBtn_" + NameNum;
        break;
    }

    return buttonName;
  }
  void BtnCursorMove(int oldValue, int newValue)
  {
    btnBG[oldValue].SetSprite("BtnBG_0");
    btnBG[newValue].SetSprite("BtnBG_1");
  }
  /// <summary>
  /// Inserts a newline after every n-th character: with n 10, a 25-character string gets breaks
  /// after characters 10 and 20.
  /// </summary>
  string TextDeal(string str, int n)
  {
    string _str = string.Empty;
    for (int i = 0; i < str.Length; i++)
    {
      if ((i + 1) % n == 0)
      {
        _str += str[i] + "\n";
      }
      else
      {
        _str += str[i];
      }
    }
    return _str;
  }
  #endregion 

  #region ShowClothesInfo
  public void ShowClothSprite(string spriteName)
  {
    clothSprite.SetSprite(spriteName);
  }
  public void ShowClothesInfo(string getType, CurrencyType currencyType_0, int num, string spriteName, string name, string introduce, string attribute, BuyClothes callback, int index, bool isLock = true, int suitNum = (int)CommonEnums.Sex.Robot)
  {
    ClothesNameText.text = name;

    ClothesAttributeText.text = TextDeal(attribute, 10);
    callBackMethod = callback;
    clothesPrice = num;
    clothesIndex = index;
    currencyType = currencyType_0;
    ClothesSourceBG.SetActive(false);
    ClothesBuyBtn.gameObject.SetActive(false);
    // The sex labels appear only when suitNum isn't Robot, that is, when an item's sex was passed
    // in.
    notSuitSprite.gameObject.SetActive(suitNum != (int)CommonEnums.Sex.Robot);
    suitSprite.gameObject.SetActive(suitNum != (int)CommonEnums.Sex.Robot);

    if (suitNum == (int)CommonEnums.Sex.Robot)
    {
      // Items acquired by buying show the price and buy button while locked; any other getType is
      // shown as the source text.
      if (getType == "购买")
      {
        ClothesBuyBtn.gameObject.SetActive(isLock);
        ClothesPriceSprite.SetSprite(currencyType.ToString());
        ClothesPriceText.text = num.ToString();
      }
      else
      {
        ClothesSourceBG.SetActive(isLock);
        ClothesSourceText.text = getType.ToString();
      }
      // The owned marker is the inverse of isLock.
      hasBuySprite.gameObject.SetActive(!isLock);
    }
    else
    {
      hasBuySprite.gameObject.SetActive(false);
      ClothesBuyBtn.gameObject.SetActive(false);
      if (suitNum == (int)CommonEnums.Sex.Female)
      {
        suitSprite.SetSprite("suitFemale");
      }
      else if (suitNum == (int)CommonEnums.Sex.Male)
      {
        suitSprite.SetSprite("suitMale");
      }
    }

  }

  void BuyClothesBtn()
  {
    switch (currencyType)
    {
      //消费金币
      case CurrencyType.Coin:
        // The callback and the hiding of the button run only when the balance covers the price.
        if (AccountInformation.GetInstance().Gold >= clothesPrice)
        {
          callBackMethod(clothesIndex);
          ClothesBuyBtn.gameObject.SetActive(false);
        }
        AccountInformation.GetInstance().Gold = -clothesPrice;
        break;
      //消费宝石
      case CurrencyType.Diamonds:
        if (AccountInformation.GetInstance().Diamonds >= clothesPrice)
        {
          callBackMethod(clothesIndex);
          ClothesBuyBtn.gameObject.SetActive(false);
        }
        AccountInformation.GetInstance().Diamonds = -clothesPrice;
        break;
      default:

        break;
    }

  }
  #endregion
}
