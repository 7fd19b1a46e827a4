/*
 * Runs the cumulative diamond-spending promotion, where progress is the account's Diamonds_used
 * minus a baseline saved the first time the promotion loads. InitData sets the baseline and parses
 * targets, saved per-task values and gift lists, then InitPanel spawns one PrmPayDiamondTaskBar
 * per target. While the component is enabled, any change to Diamonds_used recomputes progress and
 * refreshes every bar in order. A saved value of -1 marks a claimed task and is kept; GetAward and
 * GiftBoxBtnClick are called from the bars.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PrmPayDiamond : PrmTask
{
    public Transform barContent;
    public int taskCount;
    private int[] taskTargetValueArr;
    private int[] taskCurValueArr;

    public PrmPayDiamondTaskBar payDiamondBarPre;
    private PrmPayDiamondTaskBar[] payDiamondBarArr;

    private Vector3 barInitPos = new Vector3(0, 0.9f, 0);
    private Vector2 barOffset = new Vector2(0, -0.93f);

    /// <summary>
    /// Diamonds_used at the moment the promotion was first loaded; a negative saved value means no
    /// baseline has been taken yet.
    /// </summary>
    private int payDiamondInitValue;
    /// <summary>
    /// Diamonds spent since the baseline; with a baseline of 100 and Diamonds_used of 250, this is
    /// 150.
    /// </summary>
    private int payDiamondValue;

    #region Singleton

    public static PrmPayDiamond instance;

    void Awake()
    {
        instance = this;
    }
    #endregion
    public UIScrollableArea_zh scroll;

    #region UnityCallBack
    void OnEnable()
    {
        AccountInformation.GetInstance().ValueUpdateEvent += OnValueUpdateEventArgs;
    }

    void OnDisable()
    {
        AccountInformation.GetInstance().ValueUpdateEvent -= OnValueUpdateEventArgs;
    }

    #endregion

    #region Custom

    private List<List<Award>> giftList = new List<List<Award>>();

    private void InitData()
    {
        payDiamondInitValue = Convert.ToInt32(userDataDic["payDiamondInitValue"]);
        // Taking and saving the current total here means diamonds spent before the promotion do
        // not count, and later loads reuse the same baseline.
        if(payDiamondInitValue < 0)
        {
            payDiamondInitValue = AccountInformation.GetInstance().Diamonds_used;
            PrmDataSystem.FreshUserOtherData(prmType, "payDiamondInitValue", payDiamondInitValue);
        }
        payDiamondValue = AccountInformation.GetInstance().Diamonds_used - payDiamondInitValue;

        string strTgt = prmDataDic["taskTgt"] as string;
        string strCur = userDataDic["taskCur"] as string;
        string[] strTgtTmp = strTgt.Split(',');
        string[] strCurTmp = strCur.Split(',');

        // The target count sets the task count; taskCur and the gift list need at least that many
        // entries.
        taskCount = strTgtTmp.Length;
        taskTargetValueArr = new int[taskCount];
        taskCurValueArr = new int[taskCount];
        payDiamondBarArr = new PrmPayDiamondTaskBar[taskCount];
        for (int i = 0; i < taskCount; i++)
        {
            taskTargetValueArr[i] = int.Parse(strTgtTmp[i]);
            taskCurValueArr[i] = int.Parse(strCurTmp[i]);
        }

        List<object> giftListObjs = prmDataDic["gift"] as List<object>;
        string strTmp = null;
        for (int i = 0; i < giftListObjs.Count; i++)
        {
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
        HandleData();
    }

    void HandleData()
    {
        InitPanel();
    }

    void InitPanel()
    {
        PrmPayDiamondTaskBar bar = null;
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            bar = payDiamondBarPre.Spawn();
            bar.transform.SetParent(barContent);
            bar.transform.localPosition = barInitPos + i * Vector3.up * barOffset.y;
            // Set before the bar's Start reads it into its text.
            bar.attribute.taskName = "累计消耗 " + taskTargetValueArr[i] + " 钻石";

            // Claimed tasks stay -1; others become spending capped at their target, so 150 against
            // targets 100,200 gives 100 and 150.
            if (taskCurValueArr[i] >= 0)
            {
                if (payDiamondValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = payDiamondValue;
                }
            }

            bar.SetIndex(i);
            bar.SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);

            bar.attribute.awardList = giftList[i];
            payDiamondBarArr[i] = bar;
        }

        // Below three bars the default length is used; four bars give 1.07 + 0.93 = 2.00.
        if (taskCount < 3)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
        }
    }

    private void OnValueUpdateEventArgs(object obj, ValueUpdateEventArgs valueUpdateEventArgs)
    {
        // Only a real change to Diamonds_used triggers a refresh; other account keys are ignored.
        if (valueUpdateEventArgs.key == "Diamonds_used" && valueUpdateEventArgs.oldValue != valueUpdateEventArgs.newValue)
        {
            FreshPanelData();
        }
    }

    void FreshPanelData()
    {
        payDiamondValue = AccountInformation.GetInstance().Diamonds_used - payDiamondInitValue;
        // Reset because each ready bar adds one again during SetProgress.
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            if (taskCurValueArr[i] >= 0)
            {
                if (payDiamondValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = payDiamondValue;
                }
            }
            // Refreshed in index order so each bar sees the state just given to the bar before it.
            payDiamondBarArr[i].SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
        }
    }

    public void GetAward(int index)
    {
        // -1 keeps the task claimed through later refreshes, and a total of 0 keeps the bar's
        // stored target.
        taskCurValueArr[index] = -1;
        CompleteNum--;
        payDiamondBarArr[index].SetProgress(taskCurValueArr[index], 0);
        PromotionManager.instance.OpenGetAwardPanel(giftList[index]);

        string strData = string.Empty;
        for (int i = 0; i < taskCount; i++)
        {
            strData = strData + taskCurValueArr[i] + ",";
        }
        // Removes the trailing comma before the values are saved as taskCur.
        strData = strData.Remove(strData.Length - 1);
        PrmDataSystem.FreshUserOtherData(prmType, "taskCur", strData);
    }

    public void GiftBoxBtnClick(int index, Vector3 pos)
    {
        PromotionManager.instance.ShowGiftBoxInfoPanel(pos, giftList[index]);
    }

    void ShowPanel(bool isShow)
    {
        if (isShow)
        {
            transform.localPosition = Vector3.zero;

            if (taskCount < 3)
            {
                scroll.ContentLength = 1.01f;
            }
            else
            {
                scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
            }
        }
        else
        {
            // Hiding moves the panel one unit along z rather than disabling it, so the
            // subscription made in OnEnable stays active.
            transform.localPosition = Vector3.forward;
        }
    }

    public PrmPayDiamondTaskBar[] GetBarArr()
    {
        return payDiamondBarArr;
    }

    #endregion
}
