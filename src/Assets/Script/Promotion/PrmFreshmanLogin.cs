/*
 * Runs a login promotion with cycleDays days, seven by default. InitData parses the saved per-day
 * flags and the per-day gift lists. HandleData waits a frame, marks today's login on the first
 * unmarked day and saves the flags. InitPanel then spawns one PrmFreshmanLoginTaskBar per day.
 * Each flag is 0 for not yet earned, 1 for earned but unclaimed and -1 for claimed, and bars get
 * it with a target of 1. GetAward, called from a bar, marks the day claimed, opens the award panel
 * and saves the flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PrmFreshmanLogin : PrmTask
{
    public Transform barContent;
    /// <summary>
    /// One entry per day, parsed from the comma-separated loginArr string; that string needs at
    /// least cycleDays entries.
    /// </summary>
    private int[] loginsArr;

    public PrmFreshmanLoginTaskBar loginBarPre;
    private PrmFreshmanLoginTaskBar[] loginBarArr;

    public UIScrollableArea_zh scroll;

    private Vector3 barInitPos = new Vector3(0, 1.76f, 0);
    private Vector2 barOffset = new Vector2(0, -0.83f);

    private DateTime today;
    private DateTime loginDay;

    #region Singleton

    public static PrmFreshmanLogin instance;

    void Awake()
    {
        instance = this;
    }
    #endregion

    #region Custom

    public int cycleDays = 7;
    /// <summary>
    /// Gift lists by day index. InitPanel reads entry i for day i, so the config needs at least
    /// cycleDays entries.
    /// </summary>
    private List<List<Award>> giftList = new List<List<Award>>();

    private void InitData()
    {
        loginsArr = new int[cycleDays];
        loginBarArr = new PrmFreshmanLoginTaskBar[cycleDays];

        string strLoginArr = userDataDic["loginArr"] as string;
        string[] strLoginArrTmp = strLoginArr.Split(',');
        for (int i = 0; i < cycleDays; i++)
        {
            loginsArr[i] = int.Parse(strLoginArrTmp[i]);
        }

        List<object> giftListObjs = prmDataDic["gift"] as List<object>;
        string strTmp = null;
        for (int i = 0; i < giftListObjs.Count; i++)
        {
            // Each gift entry is serialized again and parsed as a dictionary whose keys are
            // award-type numbers and whose values are counts. Parsing the key through float
            // accepts forms such as "3" and "3.0".
            strTmp = Json.Serialize(giftListObjs[i]);
            List<Award> list = new List<Award>();
            Dictionary<string, object> dicTmp = Util_zh.JsonToDic(strTmp);
            foreach (string _key in dicTmp.Keys)
            {
                Award award = new Award();
                award.awardType = (AwardType)(int)(float.Parse(_key));
                award.awardNum = Convert.ToInt32(dicTmp[_key]);
                list.Add(award);
            }
            giftList.Add(list);
        }
        StartCoroutine(HandleData());
    }

    IEnumerator HandleData()
    {
        // Yielding a non-null value waits one frame before the network time is read.
        yield return 1;

        DateTime now = Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime);
        Debug.Log("now:" + now);
        today = new DateTime(now.Year, now.Month, now.Day);
        int loginDayTicks = Convert.ToInt32(userDataDic["loginDay"]);
        
        // A stored loginDay of 0 means none was saved yet. It is set to yesterday so that the
        // check below treats today as a new login day.
        if (loginDayTicks == 0)
        {
            loginDay = today - new TimeSpan(1, 0, 0, 0);
            int ticks = Util_zh.GetTimestamp(loginDay);
            Debug.Log("today:" + today);
            Debug.Log("loginDay:" + loginDay);
            Debug.Log("ticks:" + ticks);
            PrmDataSystem.FreshUserOtherData(prmType, "loginDay", ticks); 
        }
        else
        {
            DateTime tmpFst = Util_zh.GetTimer(loginDayTicks);
            loginDay = new DateTime(tmpFst.Year, tmpFst.Month, tmpFst.Day);
            Debug.Log("loginDayTicks:" + loginDayTicks);
            Debug.Log("loginDay:" + loginDay);
            Debug.Log("tmpFst:" + tmpFst);
            Debug.Log("loginsArr[i]:" + Json.Serialize(loginsArr));
        }

        // On a new day only the first 0 entry turns to 1, so 1,1,0,0,0,0,0 becomes 1,1,1,0,0,0,0.
        // When no entry is 0, nothing changes, not even loginDay.
        if (loginDay != today)
        {
            for (int i = 0; i < cycleDays; i++)
            {
                if (loginsArr[i] == 0)
                {
                    loginsArr[i] = 1;
                    loginDay = today;
                    int ticks = Util_zh.GetTimestamp(loginDay);
                    PrmDataSystem.FreshUserOtherData(prmType, "loginDay", ticks);

                    break;
                }
            }
        }

        string tmpUpdateStr = string.Empty;
        for (int i = 0; i < cycleDays; i++)
        {
            tmpUpdateStr = tmpUpdateStr + loginsArr[i] + ",";
        }
        // Drops the trailing comma left by the join loop.
        tmpUpdateStr = tmpUpdateStr.Remove(tmpUpdateStr.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "loginArr", tmpUpdateStr);

        Debug.Log("tmpUpdateStr:" + tmpUpdateStr);

        InitPanel();
    }

    void InitPanel()
    {
        PrmFreshmanLoginTaskBar bar = null;
        for (int i = 0; i < cycleDays; i++)
        {
            bar = loginBarPre.Spawn();
            bar.transform.SetParent(barContent);
            // Bars step down by 0.83 from y 1.76, so day 3 (i = 2) sits at 1.76 - 1.66 = 0.10.
            bar.transform.localPosition = barInitPos + i * Vector3.up * barOffset.y;

            bar.SetIndex(i);
            bar.SetProgress(loginsArr[i], 1);

            // The award list is set after SetProgress but before the bar's Start, which is where
            // the bar reads it.
            bar.attribute.awardList = giftList[i];
            loginBarArr[i] = bar;
        }

        if (cycleDays <= 5)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            // Up to five bars fit the default length; with 7 days the length is 0.58 + 0.83 * 2 =
            // 2.24.
            scroll.ContentLength = 0.58f - barOffset.y * (cycleDays - 5);
        }
    }

    /// <summary>
    /// Marks the day claimed with -1, and passing 0 as the total keeps the bar's target of 1. The
    /// flags are saved only at the end, so the award panel opens before the claim is stored.
    /// </summary>
    public void GetAward(int index)
    {
        loginsArr[index] = -1;
        CompleteNum--;
        loginBarArr[index].SetProgress(loginsArr[index], 0);
        PromotionManager.instance.OpenGetAwardPanel(giftList[index]);

        string strData = string.Empty;
        for (int i = 0; i < cycleDays; i++)
        {
            strData = strData + loginsArr[i] + ",";
        }
        strData = strData.Remove(strData.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "loginArr", strData);
    }

    void ShowPanel(bool isShow)
    {
        if (isShow)
        {
            transform.localPosition = Vector3.zero;

            if (cycleDays <= 5)
            {
                scroll.ContentLength = 1.01f;
            }
            else
            {
                scroll.ContentLength = 0.58f - barOffset.y * (cycleDays - 5);
            }
        }
        else
        {
            // Hiding moves the panel one unit along z instead of disabling it, so its bars and
            // state stay in place.
            transform.localPosition = Vector3.forward;
        }
    }


    #endregion

}
