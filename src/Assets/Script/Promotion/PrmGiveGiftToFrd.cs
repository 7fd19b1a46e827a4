/*
 * Runs the cumulative gift-giving promotion. InitData reads the running gift total, the
 * comma-separated targets, the saved per-task values and the gift lists, then InitPanel spawns one
 * PrmGiveGiftToFrdTaskBar per target. Each time PrmDataSystem.UpdatePrmData fires for this
 * promotion type, the amount is added to the total and every bar is refreshed in order. A saved
 * value of -1 marks a claimed task and is never overwritten; other values are recomputed as the
 * total capped at each target. GetAward and GiftBoxBtnClick are called from the bars.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;

public class PrmGiveGiftToFrd : PrmTask
{
    public Transform barContent;
    public int taskCount;
    private int[] taskTargetValueArr;
    private int[] taskCurValueArr;

    public PrmGiveGiftToFrdTaskBar giveGiftBarPre;
    private PrmGiveGiftToFrdTaskBar[] giveGiftBarArr;

    private Vector3 barInitPos = new Vector3(0, 0.9f, 0);
    private Vector2 barOffset = new Vector2(0, -0.93f);

    /// <summary>
    /// Running count of gifts given. It is loaded once and then grows with each update, but this
    /// class does not save it.
    /// </summary>
    private int giveGiftValue;

    #region Singleton

    public static PrmGiveGiftToFrd instance;

    void Awake()
    {
        instance = this;
    }
    #endregion
    public UIScrollableArea_zh scroll;

    #region UnityCallBack
    void OnEnable()
    {
        PrmDataSystem.UpdatePrmData += UpdatePrmData;
    }

    void OnDisable()
    {
        PrmDataSystem.UpdatePrmData -= UpdatePrmData;
    }

    #endregion

    #region Custom

    /// <summary>
    /// Other promotion types share the event and are ignored. With targets 1,5,10, a total of 3
    /// gives values 1,3,3: bar 0 is ready, bar 1 shows 3/5, and bar 2 shows 0/10 because its
    /// predecessor is unfinished.
    /// </summary>
    void UpdatePrmData(int type, float newData)
    {
        if (type == prmType)
        {
            giveGiftValue += (int)newData;

            // Reset before the loop, because each ready bar adds one again in SetProgress.
            CompleteNum = 0;
            for (int i = 0; i < taskCount; i++)
            {
                // Claimed tasks keep -1; the rest become the total capped at their target.
                if (taskCurValueArr[i] >= 0)
                {
                    if (giveGiftValue >= taskTargetValueArr[i])
                    {
                        taskCurValueArr[i] = taskTargetValueArr[i];
                    }
                    else
                    {
                        taskCurValueArr[i] = giveGiftValue;
                    }
                }
                // Bars are refreshed in index order because each bar checks the state its
                // predecessor was just given.
                giveGiftBarArr[i].SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);
            }


        }
    }

    private List<List<Award>> giftList = new List<List<Award>>();

    private void InitData()
    {
        giveGiftValue = Convert.ToInt32(userDataDic["giveGiftValue"]);

        string strTgt = prmDataDic["taskTgt"] as string;
        string strCur = userDataDic["taskCur"] as string;
        string[] strTgtTmp = strTgt.Split(',');
        string[] strCurTmp = strCur.Split(',');

        // The target list sets the task count; the saved taskCur string and the gift list must
        // have at least as many entries.
        taskCount = strTgtTmp.Length;
        taskTargetValueArr = new int[taskCount];
        taskCurValueArr = new int[taskCount];
        giveGiftBarArr = new PrmGiveGiftToFrdTaskBar[taskCount];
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
        PrmGiveGiftToFrdTaskBar bar = null;
        CompleteNum = 0;
        for (int i = 0; i < taskCount; i++)
        {
            bar = giveGiftBarPre.Spawn();
            bar.transform.SetParent(barContent);
            bar.transform.localPosition = barInitPos + i * Vector3.up * barOffset.y;
            // The name must be set here, before the bar's Start copies it into its text.
            bar.attribute.taskName = "累计赠送 " + taskTargetValueArr[i] + " 礼包";

            if (taskCurValueArr[i] >= 0)
            {
                if (giveGiftValue >= taskTargetValueArr[i])
                {
                    taskCurValueArr[i] = taskTargetValueArr[i];
                }
                else
                {
                    taskCurValueArr[i] = giveGiftValue;
                }
            }

            bar.SetIndex(i);
            bar.SetProgress(taskCurValueArr[i], taskTargetValueArr[i]);

            bar.attribute.awardList = giftList[i];
            giveGiftBarArr[i] = bar;
        }

        // Fewer than three bars use the default length; five bars give 1.07 + 0.93 * 2 = 2.93.
        if (taskCount < 3)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
        }
    }

    public void GetAward(int index)
    {
        // -1 marks the task claimed so later refreshes skip it, and passing a total of 0 keeps the
        // bar's stored target.
        taskCurValueArr[index] = -1;
        CompleteNum--;
        giveGiftBarArr[index].SetProgress(taskCurValueArr[index], 0);
        PromotionManager.instance.OpenGetAwardPanel(giftList[index]);

        string strData = string.Empty;
        for (int i = 0; i < taskCount; i++)
        {
            strData = strData + taskCurValueArr[i] + ",";
        }
        // Saves all values joined by commas, so 1,5,6 becomes -1,5,6 after index 0 is claimed.
        // Only the -1 entries matter on reload, since the others are recomputed.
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
            transform.localPosition = Vector3.forward;
        }
    }

    public PrmGiveGiftToFrdTaskBar[] GetBarArr()
    {
        return giveGiftBarArr;
    }

    #endregion
}
