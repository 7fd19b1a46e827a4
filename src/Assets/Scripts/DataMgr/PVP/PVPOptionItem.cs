/*
 * One card in the PVP mode list. SetData takes a PVPParam and derives a state: 1 for closed, 2 for
 * open and 3 for open and recommended. It then fills the name, intro text, award rows and entry
 * price. The state setter swaps sprites to their _0 variants for closed cards and shows the
 * recommended badge only for state 3. Clicking the enter button plays a sound and, for open cards,
 * passes the fee and game ID to PVPOptionMgr.EnterGame; closed cards only show a hint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PVPOptionItem : MonoBehaviour
{
    public TextMesh optionNameText;

    private string optionName;
    public tk2dUIItem enterBtn;
    public tk2dSprite bg;
    public tk2dSprite tuijian;
    private tk2dSprite enterBtnBG;
    private tk2dSprite enterBtnPrice;
    private tk2dSprite enterBtnName;
    private tk2dSprite enterBtnShuxian;
    private tk2dTextMesh enterBtnPriceText;
    private int priceValue;
    private CurrencyType priceType;

    private PVPParam pvpParam;
    public tk2dSprite awardNameBG;
    public Transform[] awardBars;
    private tk2dSprite[] awardBGSprites;
    private tk2dSprite[] awardSprites;
    private tk2dTextMesh[] awardValueTexts;

    private List<Award> awardList = new List<Award>();

    /// <summary>
    /// Starts at -1 so the first assignment always differs from it and triggers SetState.
    /// </summary>
    public int _optionState = -1;
    public int optionState
    {
        get { return _optionState; }
        set
        {
            if (_optionState != value)
            {
                _optionState = value;
                SetState(_optionState);
            }
        }
    }
    public TextMesh introText;

    #region UnityFunc

    void Awake()
    {
        // Each award bar needs children named BG, PriceSprite and ValueText. The enter button
        // needs BG, PriceSprite, NameSprite, Shuxian and PriceText.
        awardBGSprites = new tk2dSprite[awardBars.Length];
        awardSprites = new tk2dSprite[awardBars.Length];
        awardValueTexts = new tk2dTextMesh[awardBars.Length];

        for (int i = 0; i < awardBars.Length; i++)
        {
            awardBGSprites[i] = awardBars[i].FindChild("BG").GetComponent<tk2dSprite>();
            awardSprites[i] = awardBars[i].FindChild("PriceSprite").GetComponent<tk2dSprite>();
            awardValueTexts[i] = awardBars[i].FindChild("ValueText").GetComponent<tk2dTextMesh>();
        }

        enterBtnBG = enterBtn.transform.FindChild("BG").GetComponent<tk2dSprite>();
        enterBtnPrice = enterBtn.transform.FindChild("PriceSprite").GetComponent<tk2dSprite>();
        enterBtnName = enterBtn.transform.FindChild("NameSprite").GetComponent<tk2dSprite>();
        enterBtnShuxian = enterBtn.transform.FindChild("Shuxian").GetComponent<tk2dSprite>();
        enterBtnPriceText = enterBtn.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>();
    }

    void OnEnable()
    {
        enterBtn.OnClick += EnterBtnClick;
    }

    void OnDisable()
    {
        enterBtn.OnClick -= EnterBtnClick;
    }

    #endregion

    #region PVPOption

    void EnterBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        // States 2 and 3 may enter, state 1 shows a hint and lower states do nothing.
        if (optionState > 1)
        {
            PVPOptionMgr.instance.EnterGame(pvpParam.nEntryType, pvpParam.nEntryFee,pvpParam.nGameID);
        }
        else if (optionState == 1)
        {
            UIHintManager.instance.CreateHint("现在还没有开启此模式哦！");
        }
    }

    void Start ()
    {
	}

    public void SetData(PVPParam data)
    {
        pvpParam = data;
        // A recommend flag of 0 gives state 2 and a flag of 1 gives state 3; a closed game then
        // overrides either to 1. Any other flag on an open game leaves the state unchanged.
        if (pvpParam.nEnabledRecommend == 0)
        {
            optionState = 2;
        }
        else if (pvpParam.nEnabledRecommend == 1)
        {
            optionState = 3;
        }
        if (pvpParam.nGameOpen == 0)
        {
            optionState = 1;
        }
        optionNameText.text = pvpParam.sGameName;
        // Only the text before the first ';' is used, read as comma-separated type:count pairs.
        // For example, "1:100,2:5" yields two awards, the first of type 1 with count 100. Parts
        // that are not numbers throw from int.Parse.
        string awardInfo = pvpParam.sAwardValues.Split(';')[0];
        string[] awards = awardInfo.Split(',');
        foreach (string s in awards)
        {
            Award award = new Award();
            string[] AtN = s.Split(':');
            award.awardType = (AwardType)(int.Parse(AtN[0]));
            award.awardNum = int.Parse(AtN[1]);
            awardList.Add(award);
        }

        // Bars beyond the number of awards are hidden, and awards beyond the number of bars are
        // not shown.
        for (int i = 0; i < awardBars.Length; i++)
        {
            if (i < awardList.Count)
            {
                awardBars[i].gameObject.SetActive(true);
                if(optionState == 1) awardSprites[i].SetSprite((awardList[i].awardType).ToString()+"_0");
                else awardSprites[i].SetSprite((awardList[i].awardType).ToString() + "_1");
                awardValueTexts[i].text = awardList[i].awardNum.ToString();
            }
            else
            {
                awardBars[i].gameObject.SetActive(false);
            }
        }

        introText.text = Util_zh.NewlineOfText(introText, pvpParam.sStartInfo, 140);

        // Sprite names are built from the entry type read as an AwardType, with the suffix _0 for
        // closed cards and _1 otherwise.
        if (optionState == 1) {
            bg.SetSprite(((AwardType)pvpParam.nEntryType).ToString() + "ModelBG_0");
            enterBtnPrice.SetSprite(((AwardType)pvpParam.nEntryType).ToString()+"_0");
        }
        else {
            bg.SetSprite(((AwardType)pvpParam.nEntryType).ToString() + "ModelBG_1");
            enterBtnPrice.SetSprite(((AwardType)pvpParam.nEntryType).ToString() + "_1");
        }
        enterBtnPriceText.text = pvpParam.nEntryFee.ToString();
    }

    public PVPParam GetData()
    {
        return pvpParam;
    }

    void SetState(int state)
    {
        if (state <= 1)
        {
            // Replace swaps every '1' in the current sprite name for '0', which turns each _1
            // variant into its _0 counterpart. States above 1 leave the sprites unchanged.
            bg.SetSprite(bg.CurrentSprite.name.Replace('1','0'));
            awardNameBG.SetSprite(awardNameBG.CurrentSprite.name.Replace('1', '0'));
            for (int i = 0; i < awardBars.Length; i++)
            {
                awardBGSprites[i].SetSprite(awardBGSprites[i].CurrentSprite.name.Replace('1', '0'));
                awardSprites[i].SetSprite(awardSprites[i].CurrentSprite.name.Replace('1', '0'));
            }

            enterBtnBG.SetSprite(enterBtnBG.CurrentSprite.name.Replace('1', '0'));
            enterBtnPrice.SetSprite(enterBtnPrice.CurrentSprite.name.Replace('1', '0'));
            enterBtnShuxian.SetSprite(enterBtnShuxian.CurrentSprite.name.Replace('1', '0'));
            enterBtnName.SetSprite(enterBtnName.CurrentSprite.name.Replace('1', '0'));
        }
        tuijian.gameObject.SetActive(state == 3);
        // The button stays enabled for every state from 1 up, so closed cards still receive clicks
        // and show their hint.
        enterBtn.enabled = state >= 1;

    }
    #endregion
}
