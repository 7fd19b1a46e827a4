/*
 * Shows the results of a PVP match. StatResult spawns one pooled PVPPlayerResultBar for each
 * result dictionary, fills it, marks the local player's bar and then calls StatData. StatData
 * applies that bar's experience, awards, cups and tickets to AccountInformation and to the
 * daily-task save data. If the ladder credit tier rose since Awake, a tier-up button appears first
 * and pressing it runs Move; otherwise Move runs directly and animates the header, experience bar
 * and player bars. The tier comparison depends on Awake reading the credit before the match
 * changes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PVPEndStat : MonoBehaviour {

    public Transform panel;
    public tk2dSprite headSprite;
    public tk2dSprite titleTextBG;
    public tk2dSprite titleText;
    public tk2dSprite titleTextBGLight;
    public Transform BG;
    public Transform midInfo;
    public Transform midUpInfo;
    public tk2dUIItem confirmBtn;
    public TextMesh expText;
    public tk2dClippedSprite expClip;
    public Transform expClipLight;

    /// <summary>
    /// Pooled in Awake; StatResult spawns one bar per player.
    /// </summary>
    public PVPPlayerResultBar pvpPlayerResultBarPre;

    /// <summary>
    /// A loop temporary; after StatResult it refers to the last spawned bar.
    /// </summary>
    PVPPlayerResultBar tmpResult;

    List<PVPPlayerResultBar> playerResultList = new List<PVPPlayerResultBar>();

    /// <summary>
    /// Set only when a bar's dbid equals KBEMgr's own DBID. StatData reads it without a check, so
    /// the result list must include the local player.
    /// </summary>
    PVPPlayerResultBar barOfme;

    public static PVPEndStat instance;

    /// <summary>
    /// Tier computed in Awake from the credit before the match; nPvpCreditDan is the tier
    /// afterward, set only in ladder mode.
    /// </summary>
    int oPvpCreditDan;
    int nPvpCreditDan;
    /// <summary>
    /// True makes Move skip its opening 1-second wait, because on that path the player has already
    /// pressed the tier button.
    /// </summary>
    bool isPvpCreditDanGradeUp = false;
    public tk2dUIItem PvpCreditDanBtn;

	// Use this for initialization
	void Awake () 
    {
        instance = this;
        pvpPlayerResultBarPre.CreatePool();
        oPvpCreditDan = AccountInformation.GetPvpCreditDan(KBEMgr.Instance.GetPvpCredit());
	}

    void OnEnable()
    {
        confirmBtn.OnClick += ConfirmBtnClick;
        PvpCreditDanBtn.OnClick += ShowMove;
    }

    void OnDisable()
    {
        confirmBtn.OnClick -= ConfirmBtnClick;
        PvpCreditDanBtn.OnClick -= ShowMove;
    }

    /// <summary>
    /// Pressing Space starts the tier-up effect coroutine at any time, and each run instantiates
    /// another effect object.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine("ShowPvpCreditGradeUpEffect");
        }
    }

    public void StatResult(List<Dictionary<string, object>> result)
    {
        for (int i = 0; i < result.Count; i++)
        {
            tmpResult = pvpPlayerResultBarPre.Spawn();

            // Bars sit under Panel/MainInfo, 0.74 units apart; for example bar 2 is at y = -1.48.
            // Move later resets them and tweens them back to these heights.
            tmpResult.transform.SetParent(transform.FindChild("Panel/MainInfo"));
            tmpResult.transform.localPosition = Vector3.down * i * 0.74f;

            // Values arrive as objects and are converted field by field; a missing key throws from
            // the dictionary indexer.
            tmpResult.dbid = System.Convert.ToInt64(result[i]["dbid"]);
            tmpResult.name = result[i]["name"].ToString();
            tmpResult.rank = System.Convert.ToInt32(result[i]["rank"]);
            tmpResult.spendTime = (float)System.Convert.ToDouble(result[i]["spendTime"]);
            tmpResult.winCount = System.Convert.ToInt32(result[i]["winCount"]);
            tmpResult.awardInfo = result[i]["reward"].ToString();

            // If no PVPSystem player matches the dbid, characterIndex keeps whatever value the bar
            // already held.
            for (int j = 0; j < KBEMgr.Instance.PVPSystem.mPlayers.Count; j++ )
            {
                if (tmpResult.dbid == KBEMgr.Instance.PVPSystem.mPlayers[j].mDbid)
                {
                    tmpResult.characterIndex = (int)KBEMgr.Instance.PVPSystem.mPlayers[j].mCharacter.baseCharacterID;
                }
            }

            if (tmpResult.dbid == KBEMgr.Instance.GetDBID())
            {
                tmpResult.isMe = true;
                barOfme = tmpResult;
            }

            // InitBar parses awardInfo before the bar is hidden, so EXPValue and awardList are
            // ready when StatData reads them.
            tmpResult.InitBar();

            tmpResult.gameObject.SetActive(false);
            playerResultList.Add(tmpResult);
        }

        StatData();

    }

    void ConfirmBtnClick()
    {
        CameraMove_zh.Instance.Quit();
    }

    void StatData()
    {
        /////////////PVP结算处理
        int oldLevel = AccountInformation.GetInstance().Level;
        // Level is read only after Exp is assigned, so the text below shows the level that results
        // from this assignment.
        AccountInformation.GetInstance().Exp = barOfme.EXPValue;
        midUpInfo.FindChild("Level").GetComponent<TextMesh>().text = AccountInformation.GetInstance().Level.ToString();
        // Only coin, diamond and manual awards are in awardList; experience, cups and tickets are
        // separate fields on the bar.
        for (int i = 0; i < barOfme.awardList.Count; i++)
        {
            ///金币
            if (barOfme.awardList[i].awardType == AwardType.coin)
            {
                AccountInformation.GetInstance().Gold = barOfme.awardList[i].awardNum;

                if (GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    LoadingSaveData.GetInstance().dailyTaskSaveData.getCoins_PVPLadder += barOfme.awardList[i].awardNum;
                }
            }
            ///钻石
            else if (barOfme.awardList[i].awardType == AwardType.diamond)
            {
                AccountInformation.GetInstance().Diamonds = barOfme.awardList[i].awardNum;

                if (GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    LoadingSaveData.GetInstance().dailyTaskSaveData.getDiamonds_PVPLadder += barOfme.awardList[i].awardNum;
                }
            }
            ///体力
            else if (barOfme.awardList[i].awardType == AwardType.manual)
            {
                AccountInformation.GetInstance().Physical = barOfme.awardList[i].awardNum;
            }
        }
        // Credit gains appear as "+N" only when the change is positive; in ladder mode the new
        // tier is read after the match for the comparison.
        if (GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            if (barOfme.changePvpCredit > 0)
            {
                LoadingSaveData.GetInstance().dailyTaskSaveData.getScores_PVPLadder += barOfme.changePvpCredit;
                transform.FindChild("Panel/Title/AddGrade").GetComponent<TextMesh>().text = "+" + barOfme.changePvpCredit;
            }

            nPvpCreditDan = AccountInformation.GetPvpCreditDan(KBEMgr.Instance.GetPvpCredit());
            isPvpCreditDanGradeUp = nPvpCreditDan > oPvpCreditDan;
        }

        if (GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            AccountInformation.GetInstance().CupNum += barOfme.CupValue;
            AccountInformation.GetInstance().CupNum += barOfme.exCupValue;
        }
        // Ticket counts are added in every mode, while cups are added only in ladder mode.
        AccountInformation.GetInstance().Ticket_1000g += barOfme.ticket_1000g;
        AccountInformation.GetInstance().Ticket_10d += barOfme.ticket_10d;

        // Outside ladder mode nPvpCreditDan keeps its default 0 and is compared as is.
        if (nPvpCreditDan > oPvpCreditDan)
        {
            StartCoroutine("ShowPvpCreditGradeUpEffect");
        }
        else
        {
            StartCoroutine("Move");
        }
       
    }

    IEnumerator ShowPvpCreditGradeUpEffect()
    {
        yield return new WaitForSeconds(0.5f);

        PvpCreditDanBtn.gameObject.SetActive(true);
        // The button stays disabled during the 0.5 s fade and is enabled once the effect is
        // attached.
        PvpCreditDanBtn.enabled = false;

        PvpCreditDanBtn.gameObject.AlphaTo(0, 0.7f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        PvpCreditDanBtn.enabled = true;
        // The effect prefab is loaded by the path "GameScene/Effect_" plus the new tier number.
        GameObject effect = Instantiate(Resources.Load("GameScene/Effect_" + nPvpCreditDan)) as GameObject;
        effect.transform.SetParent(PvpCreditDanBtn.transform);
        effect.transform.localPosition = Vector3.back * 0.03f;
    }

    /// <summary>
    /// The tier button's click handler: it hides the button and starts Move.
    /// </summary>
    void ShowMove()
    {
        PvpCreditDanBtn.gameObject.SetActive(false);
        StartCoroutine("Move");
    }

    IEnumerator Move()
    {

        if (!isPvpCreditDanGradeUp)
            yield return new WaitForSeconds(1.0f);

        StatResultManager.instance.progress.gameObject.SetActive(false);

        BG.gameObject.SetActive(true);
        BG.gameObject.AlphaTo( 0, 0.8f, 0.3f);
        panel.gameObject.SetActive(true);

        // The head starts 2 units lower at half scale, then moves up by 2 and grows back to full
        // scale over 0.5 s.
        headSprite.transform.localPosition += Vector3.down * 2f;
        headSprite.transform.localScale = Vector3.one * 0.5f;
        headSprite.gameObject.SetActive(true);

        Ease easeType = Ease.OutBack;
        float time = 0.5f;
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, easeType, time, Vector3.up * 2f, headSprite.gameObject, true, 0f);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.InCirc, time, Vector3.one, headSprite.gameObject, false, 0f);
        yield return new WaitForSeconds(.5f);
        // The title background grows from zero height, then the title text and the light fade in,
        // 0.2 s after each other.
        titleTextBG.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
        titleTextBG.renderer.enabled = true;
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutCirc, 0.2f, Vector3.one, titleTextBG.gameObject, false, 0f);
        yield return new WaitForSeconds(.2f);
        titleText.color = new Color(1, 1, 1, 0);
        titleText.renderer.enabled = true;
        titleText.gameObject.AlphaTo( 0, 1, 0.2f);
        yield return new WaitForSeconds(.2f);
        titleTextBGLight.color = new Color(1, 1, 1, 0);
        titleTextBGLight.renderer.enabled = true;
        titleTextBGLight.gameObject.AlphaTo( 0, 1, 0.5f);

        yield return new WaitForSeconds(.3f);

        midUpInfo.localPosition += Vector3.down * 0.2f;
        midInfo.gameObject.SetActive(true);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, easeType, 0.2f, Vector3.up * 0.2f, midUpInfo.gameObject, true, 0f);

        yield return new WaitForSeconds(.2f);

        // Progress is measured against a fixed total of 1000 experience.
        StartCoroutine(AddEXP(barOfme.EXPValue, 1000));

        for (int i = 0; i < playerResultList.Count; i++)
        {
            // Bars start stacked at the origin, separated only in z, then tween down to y = -0.74
            // × i, 0.2 s apart.
            playerResultList[i].transform.localPosition = new Vector3(0, 0, 0.1f * i);
            playerResultList[i].gameObject.SetActive(true);
            Util_zh.DoTweenHandle(mITweenType.MoveTo, easeType, 0.4f, new Vector3(0, -0.74f * i, 0), playerResultList[i].gameObject, true, 0f);
            yield return new WaitForSeconds(0.2f);
        }

        confirmBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// 经验增加的动画过程
    /// </summary>
    IEnumerator AddEXP(float value, float total)
    {
        // Runs 21 steps with i × 0.05 going from 0 to 1, holding each step for two frames. For
        // example, value 300 gives progress 0.3; at i = 10 the text reads "+150", the clip rect x
        // is 0.15 − 1 = -0.85 and the light x is 1.3775 × 0.15 − 0.57125 ≈ -0.365.
        float progress = value / total;

        float tmpValue = 0;
        float tmpProgress = 0;
        for (int i = 0; i < 21; i++)
        {
            tmpValue = value * i * 0.05f;
            tmpProgress = progress * i * 0.05f;

            expText.text = "+" + (int)tmpValue;
            expClip.ClipRect = new Rect(tmpProgress - 1, 0, 1, 1);
            expClipLight.localPosition = new Vector3(1.3775f * tmpProgress - 0.57125f, 0, -0.02f);
            yield return 1;
            yield return 1;
        }
    }
}
