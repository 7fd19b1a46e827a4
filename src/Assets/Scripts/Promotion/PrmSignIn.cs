/*
 * A 28-day sign-in calendar promotion. InitData, invoked through Promotion.AnalysisData, parses
 * the per-day award, resign-cost and gift tables and the saved sign-in strings. HandleData then
 * finds today's offset from the cycle's first day, derives each day's state, saves it and builds
 * the grid in InitPanel. In signIns, 0 is future, 1 is today and claimable, 2 is missed and 3 is
 * claimed; in reSignIns, 0 is none, 1 is resignable and 2 is resigned. Claiming today or paying to
 * resign a missed day updates both arrays, saves them again as comma-separated strings through
 * PrmDataSystem and lowers CompleteNum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PrmSignIn : Promotion
{
    /// <summary>
    /// Length of one cycle. Every per-day array and saved string holds this many entries, and the
    /// calendar restarts once this many days have passed since firstDay.
    /// </summary>
    const int cycleDays = 28;
    DateTime firstDay;
    /// <summary>
    /// signIns is the working per-day state. svrSignIns holds the loaded saved values, which are
    /// only copied across when above 1.
    /// </summary>
    int[] signIns;
    int[] svrSignIns;
    int[] reSignIns;
    int[] svrReSignIns;
    int[] awardTypes;
    int[] awardValues;
    int[] payTypes;
    int[] payValues;
    DateTime today;
    TimeSpan timeSpan;
    int offDays;
    /// <summary>
    /// Index of today's cell while it can be claimed, set in HandleData; -1 until then.
    /// </summary>
    int signIndex = -1;
    /// <summary>
    /// Earliest day still waiting for a paid resign, or -1 when there is none. It is set by
    /// ReSignBtnClick and FreshReSignPanel and read by the confirm handler.
    /// </summary>
    int resignIndex = -1;
    public PrmSignInBtn cubeBtnPre;
    List<PrmSignInBtn> cubeBtnList = new List<PrmSignInBtn>();
    public Transform cubeContent;
    /// <summary>
    /// Cell i sits at column i % cubeWidth and row i / cubeWidth. It steps right by cubeOffset.x
    /// and down by -cubeOffset.y from cubeInitPos.
    /// </summary>
    Vector3 cubeInitPos = new Vector3(-2.59f, 2.4f, 0);
    Vector2 cubeOffset = new Vector2(0.86f, -0.78f);
    int cubeWidth = 7;
    public Transform selectCircle;
    public TextMesh infoPanelResetText;
    public TextMesh infoPanelReSignText;


    /// <summary>
    /// totalReSignNum counts days that are or were resignable, reSignNum those still open, and
    /// hasReSignNum those already paid for; all three feed the "n/m" texts.
    /// </summary>
    int totalReSignNum;
    int reSignNum;
    int hasReSignNum;

    public tk2dUIItem getSignInAwardBtn;
    public tk2dUIItem reSignInBtn;

    public Transform reSignPanel;
    public tk2dUIItem reSignPanelConfirmBtn;
    public tk2dUIItem reSignPanelCancelBtn;

    public static PrmSignIn instance;
    /// <summary>
    /// One award list per entry in prmDataDic["gift"]. A day whose award type is 10 or more uses
    /// giftList[type - 10].
    /// </summary>
    List<List<Award>> giftList = new List<List<Award>>();

    void Awake()
    {
        instance = this;
        // The cell prefab pool is prepared here so that InitPanel can Spawn the day cells.
        cubeBtnPre.CreatePool();
    }

    void OnEnable()
    {
        getSignInAwardBtn.OnClick += GetAwardBtnClick;
        reSignInBtn.OnClick += ReSignBtnClick;
        reSignPanelConfirmBtn.OnClick += ReSignPanelConfirmBtnClick;
        reSignPanelCancelBtn.OnClick += ReSignPanelCancelBtnClick;
    }

    void OnDisable()
    {
        getSignInAwardBtn.OnClick -= GetAwardBtnClick;
        reSignInBtn.OnClick -= ReSignBtnClick;
        reSignPanelConfirmBtn.OnClick -= ReSignPanelConfirmBtnClick;
        reSignPanelCancelBtn.OnClick -= ReSignPanelCancelBtnClick;
    }

    void Start()
    {
    }

    /// <summary>
    /// Runs by name through SendMessage from Promotion.AnalysisData, after userDataDic and
    /// prmDataDic are filled. Each comma-separated string must carry at least cycleDays integers,
    /// or parsing throws.
    /// </summary>
    void InitData()
    {
        signIns = new int[cycleDays];
        svrSignIns = new int[cycleDays];
        reSignIns = new int[cycleDays];
        svrReSignIns = new int[cycleDays];
        awardTypes = new int[cycleDays];
        awardValues = new int[cycleDays];
        payTypes = new int[cycleDays];
        payValues = new int[cycleDays];
        string jsonSignIn = userDataDic["signIn"] as string;
        string ReSignIn = userDataDic["reSignIn"] as string;

        string awardType = prmDataDic["awardType"] as string;
        string awardValue = prmDataDic["awardValue"] as string;
        string payType = prmDataDic["payType"] as string;
        string payValue = prmDataDic["payValue"] as string;

        List<object> gift = prmDataDic["gift"] as List<object>;


        string tmp = null;
        // Each gift entry is serialized back to JSON and re-read as a dictionary: keys are award
        // type numbers and values are counts. Keys go through float.Parse, so "2" and "2.0" both
        // give type 2.
        for (int i = 0; i < gift.Count; i++)
        {
            tmp = MiniJSON.Json.Serialize(gift[i]);

            List<Award> subGifts = new List<Award>();
            Dictionary<string, object> awardInfo = Util_zh.JsonToDic(tmp);
            foreach (string keys in awardInfo.Keys)
            {
                Award award;
                award = new Award();
                award.awardType = (AwardType)(int)float.Parse(keys);
                award.awardNum = Convert.ToInt32(awardInfo[keys]);
                subGifts.Add(award);


            }
            giftList.Add(subGifts);
        }


        string[] tmpSignIns = jsonSignIn.Split(',');
        string[] tmpReSignIns = ReSignIn.Split(',');
        string[] tmpAwardType = awardType.Split(',');
        string[] tmpAwardValue = awardValue.Split(',');
        string[] tmpPayType = payType.Split(',');
        string[] tmpPayValue = payValue.Split(',');
		
        // Only the svr* copies come from the saved strings; signIns and reSignIns are derived from
        // them in HandleData.
        for (int i = 0; i < cycleDays; i++)
        {
            svrSignIns[i] = int.Parse(tmpSignIns[i]);
            svrReSignIns[i] = int.Parse(tmpReSignIns[i]);
            awardTypes[i] = int.Parse(tmpAwardType[i]);
            awardValues[i] = int.Parse(tmpAwardValue[i]);
            payTypes[i] = int.Parse(tmpPayType[i]);
            payValues[i] = int.Parse(tmpPayValue[i]);

        }

        StartCoroutine("HandleData");
        
    }

    IEnumerator HandleData()
    {
        // Waits one frame before reading the network time and touching the UI. In a Unity
        // coroutine, a plain value like this resumes on the next frame.
        yield return 1;

        DateTime tmp = Util_zh.GetTimer(KBEMgr.Instance.NetTime);
        // Dates are cut to midnight so that offDays counts whole calendar days.
        today = new DateTime(tmp.Year, tmp.Month, tmp.Day);
        int firtDayTicks = Convert.ToInt32(userDataDic["firstDay"]);
        // A stored firstDay of 0 means no cycle has started. Today becomes day 0, any loaded state
        // is dropped, and the new start is saved.
        if (firtDayTicks == 0)
        {
            firstDay = today;
            svrSignIns = new int[cycleDays];
            svrReSignIns = new int[cycleDays];
            int ticks = Util_zh.GetTimestamp(firstDay);
            PrmDataSystem.FreshUserOtherData(prmType, "firstDay", ticks);
        }
        else
        {
            DateTime tmpFst = Util_zh.GetTimer(firtDayTicks);
            firstDay = new DateTime(tmpFst.Year, tmpFst.Month, tmpFst.Day);
        }
        // Example: firstDay on the 3rd and today on the 10th gives offDays 7, so day 7 is today
        // and days 0 to 6 are past.
        offDays = (int)(today - firstDay).TotalDays;
        // After a full cycle everything restarts from today. The cleared resign list is saved here
        // as 28 zeros; the sign-in string is saved further down once it is recomputed.
        if (offDays >= cycleDays)
        {
            offDays = 0;
            firstDay = today;
            signIns = new int[cycleDays];
            svrSignIns = new int[cycleDays];
            reSignIns = new int[cycleDays];
            svrReSignIns = new int[cycleDays];
            int ticks = Util_zh.GetTimestamp(firstDay);
            PrmDataSystem.FreshUserOtherData(prmType, "firstDay", ticks);
            string tmpUpdateStr = string.Empty;
            for (int i = 0; i < cycleDays; i++)
            {
                tmpUpdateStr += reSignIns[i] + ",";
            }
            tmpUpdateStr = tmpUpdateStr.Remove(tmpUpdateStr.Length - 1);
            PrmDataSystem.FreshUserOtherData(prmType, "reSignIn", tmpUpdateStr);
        }

        // The claim button starts disabled and greyed; only the branch that finds today still
        // unclaimed turns it back on.
        getSignInAwardBtn.enabled = false;
        getSignInAwardBtn.transform.FindChild("TextSprite").renderer.enabled = false;
        getSignInAwardBtn.GetComponent<tk2dSprite>().SetSprite("GetAwardBtnSprite_0");
        for (int i = 0; i < cycleDays; i++)
        {
            // Saved states 2 and 3 are kept, so a claimed day stays claimed. Otherwise the state
            // comes from the day's position: later days get 0, today gets 1 and earlier days get
            // 2.
            if (svrSignIns[i] > 1)
            {
                signIns[i] = svrSignIns[i];
            }
            else if (i > offDays)
            {
                signIns[i] = 0;
            }
            else if (i == offDays)
            {
                signIns[i] = 1;
                signIndex = i;
                getSignInAwardBtn.enabled = true;
                getSignInAwardBtn.transform.FindChild("TextSprite").renderer.enabled = true;
                getSignInAwardBtn.GetComponent<tk2dSprite>().SetSprite("GetAwardBtnSprite");
            }
            else
            {
                signIns[i] = 2;
            }
        }

        // A missed day with no saved resign record becomes resignable. A saved 2 means the day was
        // resigned, so it is shown as claimed (3). Example: day 4 missed and day 5 resigned gives
        // totals 2, open 1, paid 1.
        for (int i = 0; i < cycleDays; i++)
        {
            if (svrReSignIns[i] > 0)
            {
                reSignIns[i] = svrReSignIns[i];
            }
            else
            {
                if (signIns[i] == 2)
                {
                    reSignIns[i] = 1;
                }
            }
            if (reSignIns[i] == 1 || reSignIns[i] == 2)
            {
                totalReSignNum++;
                if (reSignIns[i] == 1)
                {
                    reSignNum++;
                }
                else if (reSignIns[i] == 2)
                {
                    hasReSignNum++;
                    signIns[i] = 3;
                }
            }
        }
        // With nothing left to resign, the resign button is disabled and shows its greyed sprite.
        if (reSignNum <= 0)
        {
            reSignInBtn.enabled = false;
            reSignInBtn.transform.FindChild("TextSprite").renderer.enabled = false;
            reSignInBtn.GetComponent<tk2dSprite>().SetSprite("ResignBtnSprite_0");
        }
        // Days left in the cycle: offDays 7 gives 21.
        infoPanelResetText.text = (cycleDays - offDays) + " 天后重置签到";
        infoPanelReSignText.text = "已补签 " + hasReSignNum + "/" + (totalReSignNum);
        // The recomputed states are saved right away, so a past day stored as 1 is saved as 2.
        string tmpUpdateStr2 = string.Empty;
        for (int i = 0; i < cycleDays; i++)
        {
            tmpUpdateStr2 += signIns[i] + ",";
        }
        tmpUpdateStr2 = tmpUpdateStr2.Remove(tmpUpdateStr2.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "signIn", tmpUpdateStr2);

        // InitPanel reads signIns, so it must run after the states above are final.
        InitPanel();
    }

    /// <summary>
    /// Spawns one cell per day. Each SetState call with 1 or 2 raises CompleteNum through
    /// PrmSignInBtn, so the count of claimable and missed days is built here.
    /// </summary>
    void InitPanel()
    {

        PrmSignInBtn cubeBtn = null;
        for (int i = 0; i < cycleDays; i++)
        {
            cubeBtn = cubeBtnPre.Spawn();
            cubeBtn.transform.SetParent(cubeContent);
            // Example: i = 9 lands in column 2, row 1, at (-0.87, 1.62, 0) inside cubeContent.
            cubeBtn.transform.localPosition = cubeInitPos + (i % cubeWidth) * Vector3.right * cubeOffset.x + (i / cubeWidth) * Vector3.up * cubeOffset.y;
            // The selection circle marks the first claimable day, 0.01 along -z from its cell.
            if (!selectCircle.renderer.enabled)
            {
                if (signIns[i] == 1)
                {
                    selectCircle.renderer.enabled = true;
                    selectCircle.position = cubeBtn.transform.position + Vector3.back * 0.01f;
                }
            }
            cubeBtn.SetState(signIns[i]);
            cubeBtn.SetIndex(i);
            cubeBtn.SetAward(awardTypes[i], awardValues[i]);
            cubeBtnList.Add(cubeBtn);

        }
        // With no claimable day, the circle goes to a missed day. The loop does not stop at the
        // first match, so the last missed day wins.
        if (!selectCircle.renderer.enabled)
        {
            for (int i = 0; i < cycleDays; i++)
            {
                if (signIns[i] == 2)
                {
                    selectCircle.renderer.enabled = true;
                    selectCircle.position = cubeBtnList[i].transform.position + Vector3.back * 0.01f;
                }
            }
        }

    }

    /// <summary>
    /// Shows the panel at the origin or hides it by moving it one unit along z. It is reached by
    /// name through Promotion.showPanel.
    /// </summary>
    void ShowPanel(bool isShow)
    {

        if (isShow)
        {
            transform.localPosition = Vector3.zero;
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }

    /// <summary>
    /// Only gift-box days open the info panel; award type 12, for example, shows giftList[2].
    /// </summary>
    public void SignInCubeBtnClick(int index)
    {
        if (awardTypes[index] >= 4)
        {
            PromotionManager.instance.ShowGiftBoxInfoPanel(cubeBtnList[index].transform.position, giftList[awardTypes[index] - 10]);
        }

    }

    /// <summary>
    /// Claims today's award. Types below 4 open the award panel with type and amount; gift types
    /// use the matching giftList entry. The day then becomes 3, CompleteNum drops by one and the
    /// whole sign-in string is saved.
    /// </summary>
    void GetAwardBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        if (signIndex >= 0)
        {
            if (awardTypes[signIndex] < 4)
            {
                PromotionManager.instance.OpenGetAwardPanel(awardTypes[signIndex], awardValues[signIndex]);
            }
            else
            {
                PromotionManager.instance.OpenGetAwardPanel(giftList[awardTypes[signIndex] - 10]);
            }
            signIns[signIndex] = 3;
            CompleteNum--;

            string tmpUpdateStr = string.Empty;
            for (int i = 0; i < cycleDays; i++)
            {
                tmpUpdateStr += signIns[i] + ",";
            }
            tmpUpdateStr = tmpUpdateStr.Remove(tmpUpdateStr.Length - 1);
            PrmDataSystem.FreshUserOtherData(prmType, "signIn", tmpUpdateStr);

            cubeBtnList[signIndex].SetState(signIns[signIndex]);

            getSignInAwardBtn.enabled = false;
            getSignInAwardBtn.transform.FindChild("TextSprite").renderer.enabled = false;
            getSignInAwardBtn.GetComponent<tk2dSprite>().SetSprite("GetAwardBtnSprite_0");
            selectCircle.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Opens the resign panel for the earliest resignable day. Pay type 1 shows a coin icon and pay
    /// type 2 a diamond icon, next to the cost and the resign count.
    /// </summary>
    void ReSignBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        reSignPanel.gameObject.SetActive(true);
        resignIndex = -1;
        for (int i = 0; i < cycleDays; i++)
        {
            if (reSignIns[i] == 1)
            {
                resignIndex = i;
                break;
            }
        }
        if (resignIndex >= 0)
        {
            if (payTypes[resignIndex] == 1)
            {
                reSignPanel.FindChild("Info/PayTypeSprite").GetComponent<tk2dSprite>().SetSprite("coin");
            }
            else if (payTypes[resignIndex] == 2)
            {
                reSignPanel.FindChild("Info/PayTypeSprite").GetComponent<tk2dSprite>().SetSprite("diamond");
            }
            reSignPanel.FindChild("Info/PayTypeSprite/PayValueText").GetComponent<TextMesh>().text = payValues[resignIndex].ToString();
            reSignPanel.FindChild("Info/ReSignTextSprite/ReSignText").GetComponent<TextMesh>().text = hasReSignNum + "/" + totalReSignNum;
        }
    }

    /// <summary>
    /// Relies on resignIndex from ReSignBtnClick or FreshReSignPanel. If the player has enough gold
    /// or diamonds for the day's cost, the resign is applied through FreshReSignPanel; otherwise
    /// the day is left unchanged and the panel closes.
    /// </summary>
    void ReSignPanelConfirmBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        if (payTypes[resignIndex] == 1)
        {
            if (AccountInformation.GetInstance().Gold >= payValues[resignIndex])
            {
                AccountInformation.GetInstance().Gold = -payValues[resignIndex];
                FreshReSignPanel(resignIndex);
            }
            else
            {
                AccountInformation.GetInstance().Gold = -payValues[resignIndex];
                ReSignPanelCancelBtnClick();
                return;
            }

        }
        else if (payTypes[resignIndex] == 2)
        {
            if (AccountInformation.GetInstance().Diamonds >= payValues[resignIndex])
            {
                AccountInformation.GetInstance().Diamonds = -payValues[resignIndex];
                FreshReSignPanel(resignIndex);
            }
            else
            {
                AccountInformation.GetInstance().Diamonds = -payValues[resignIndex];
                ReSignPanelCancelBtnClick();
                return;
            }
        }

    }

    /// <summary>
    /// Marks the day resigned and claimed and lowers CompleteNum. The selection circle then moves
    /// to a claimable day, else to the last missed day, else stays hidden.
    /// </summary>
    void FreshReSignPanel(int index)
    {
        reSignIns[index] = 2;
        hasReSignNum++;
        signIns[index] = 3;
        CompleteNum--;
        selectCircle.renderer.enabled = false;
        for (int i = 0; i < cycleDays; i++)
        {
            if (!selectCircle.renderer.enabled)
            {
                if (signIns[i] == 1)
                {
                    selectCircle.renderer.enabled = true;
                    selectCircle.position = cubeBtnList[i].transform.position + Vector3.back * 0.01f;
                }
            }
        }
        if (!selectCircle.renderer.enabled)
        {
            for (int i = 0; i < cycleDays; i++)
            {
                if (signIns[i] == 2)
                {
                    selectCircle.renderer.enabled = true;
                    selectCircle.position = cubeBtnList[i].transform.position + Vector3.back * 0.01f;
                }
            }
        }
        cubeBtnList[index].SetState(signIns[index]);

        // Both arrays are saved in full after each resign, the resign list first and then the
        // sign-in list.
        string tmpUpdateReSignIn = string.Empty;
        for (int i = 0; i < cycleDays; i++)
        {

            tmpUpdateReSignIn += reSignIns[i] + ",";
        }
        tmpUpdateReSignIn = tmpUpdateReSignIn.Remove(tmpUpdateReSignIn.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "reSignIn", tmpUpdateReSignIn);


        string tmpUpdateSignIn = string.Empty;
        for (int i = 0; i < cycleDays; i++)
        {
            tmpUpdateSignIn += signIns[i] + ",";
        }
        tmpUpdateSignIn = tmpUpdateSignIn.Remove(tmpUpdateSignIn.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "signIn", tmpUpdateSignIn);

        // The award is granted the same way as a normal claim: types below 4 directly, others from
        // giftList[type - 10].
        if (awardTypes[index] < 4)
        {
            PromotionManager.instance.OpenGetAwardPanel(awardTypes[index], awardValues[index]);
        }
        else
        {
            PromotionManager.instance.OpenGetAwardPanel(giftList[awardTypes[index] - 10]);
        }

        // Looks for the next resignable day. If one exists, the open panel is refreshed for it;
        // otherwise the resign button is disabled and the panel closes.
        resignIndex = -1;
        for (int i = 0; i < cycleDays; i++)
        {
            if (reSignIns[i] == 1)
            {
                resignIndex = i;
                break;
            }
        }
        if (resignIndex >= 0)
        {

            if (payTypes[resignIndex] == 1)
            {
                reSignPanel.FindChild("Info/PayTypeSprite").GetComponent<tk2dSprite>().SetSprite("coin");
            }
            else if (payTypes[resignIndex] == 2)
            {
                reSignPanel.FindChild("Info/PayTypeSprite").GetComponent<tk2dSprite>().SetSprite("diamond");
            }
            reSignPanel.FindChild("Info/PayTypeSprite/PayValueText").GetComponent<TextMesh>().text = payValues[resignIndex].ToString();
            reSignPanel.FindChild("Info/ReSignTextSprite/ReSignText").GetComponent<TextMesh>().text = hasReSignNum + "/" + totalReSignNum;
        }
        else
        {
            reSignInBtn.enabled = false;
            reSignInBtn.transform.FindChild("TextSprite").renderer.enabled = false;
            reSignInBtn.GetComponent<tk2dSprite>().SetSprite("ResignBtnSprite_0");
            ReSignPanelCancelBtnClick();
        }

        infoPanelReSignText.text = "已补签 " + hasReSignNum + "/" + (totalReSignNum);
    }

    /// <summary>
    /// Also used by the other handlers to close the panel, so the button sound plays on those paths
    /// too.
    /// </summary>
    void ReSignPanelCancelBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        reSignPanel.gameObject.SetActive(false);
    }

}
