/*
 * Drives the task screen's two tabs by rebuilding every task bar when the tab changes, when a
 * daily or growth event fires, or when a reward is claimed. TaskBtnHeadClick(int) highlights the
 * chosen header and shows its content root. It then destroys the old bars and spawns new ones from
 * DailyActiveManager or GrowthTaskManager data. AddBar keeps barList and barKeys in step, so a
 * bar's list position maps back to the task key its claim button needs.
 */
using UnityEngine;
using System.Collections.Generic;

//任务界面（UIScene 第 2 屏）：页签 0 每日任务（DailyActiveManager），1 成长任务（GrowthTaskManager）
public class TaskSenceManager : MonoBehaviour
{
    public tk2dUIItem[] TaskBtnHeads;
    public Transform[] TaskContents;
    public Transform taskBarPre;
    public TextMesh activityText;

    private float BarOffsetY = 0.9f;
    private int curHeadIndex;
    private List<Transform> barList = new List<Transform>();
    private List<int> barKeys = new List<int>();

    public static TaskSenceManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        for (int i = 0; i < TaskBtnHeads.Length; i++)
        {
            TaskBtnHeads[i].OnDownUIItem += TaskBtnHeadClick;
        }
        DailyActiveManager.DailyEvent += FreshTask;
        GrowthTaskManager.GrowthEvent += FreshTask;
    }

    void OnDisable()
    {
        for (int i = 0; i < TaskBtnHeads.Length; i++)
        {
            TaskBtnHeads[i].OnDownUIItem -= TaskBtnHeadClick;
        }
        DailyActiveManager.DailyEvent -= FreshTask;
        GrowthTaskManager.GrowthEvent -= FreshTask;
    }

    void TaskBtnHeadClick(tk2dUIItem btn)
    {
        TaskBtnHeadClick(System.Array.IndexOf(TaskBtnHeads, btn));
    }

    void FreshTask(int key)
    {
        // The event's key is ignored; the whole current tab is rebuilt.
        TaskBtnHeadClick(curHeadIndex);
    }

    public void TaskBtnHeadClick(int index)
    {
        curHeadIndex = index;
        for (int i = 0; i < TaskBtnHeads.Length; i++)
        {
            TaskBtnHeads[i].GetComponent<tk2dSprite>().SetSprite(i == index ? "SwitchBtnBG_1" : "SwitchBtnBG_0");
            TaskContents[i].gameObject.SetActive(i == index);
        }
        for (int i = 0; i < barList.Count; i++)
        {
            Destroy(barList[i].gameObject);
        }
        // Old bars must be cleared before AddBar runs, because AddBar derives each bar's position
        // and name from barList.Count.
        barList.Clear();
        barKeys.Clear();
        if (index == 0)
        {
            DailyActiveManager daily = DailyActiveManager.instance;
            // Slot order comes from the id list: bar i gets key i, and ids[i] picks which daily
            // task fills that slot.
            List<int> ids = daily.InitDailyTaskID();
            for (int i = 0; i < ids.Count; i++)
            {
                TaskDailyData data = daily.InitDailyTask(i, ids[i]);
                AddBar(i, data.taskIntro, daily.ThisTaskSchedule(i, ids[i]), data.taskTarget, data.awardList);
            }
            daily.CheckDailyTask();
            activityText.text = "活跃度：" + daily.GetActivity();
        }
        else
        {
            GrowthTaskManager growth = GrowthTaskManager.instance;
            for (int i = 0; i < growth.GetGrowthTaskLength(); i++)
            {
                if (growth.IsFinish(i))
                {
                    // A finished growth line shows its last step, one before its schedule value.
                    // It is passed -1, so the bar reads as claimed and the claim button stays
                    // hidden for any target of 0 or more.
                    GrowthTaskData last = growth.InitGrowthTask(i, growth.GetGrowthTaskSchedule()[i] - 1);
                    AddBar(i, last.explain, -1, last.target, last.awardList);
                }
                else
                {
                    GrowthTaskData data = growth.InitGrowthTask(i, growth.GetGrowthTaskSchedule()[i]);
                    AddBar(i, data.explain, growth.ThisTaskSchedule(i), data.target, data.awardList);
                }
            }
        }
    }

    //schedule < 0 为已领取
    void AddBar(int key, string explain, int schedule, int target, List<TaskAward> awardList)
    {
        Transform bar = taskBarPre.Spawn();
        bar.SetParent(TaskContents[curHeadIndex]);
        // Bars stack downward from y 1.5 in 0.9 steps; for example, the third bar (count 2) sits
        // at -0.3.
        bar.localPosition = Vector3.up * (1.5f - barList.Count * BarOffsetY);
        bar.name = "TaskBar_" + barList.Count;
        bar.FindChild("Explain").GetComponent<TextMesh>().text = explain;
        // Progress is capped at the target; for example, 7 of 5 shows 5/5.
        bar.FindChild("Schedule").GetComponent<TextMesh>().text = schedule < 0 ? "已领取" : System.Math.Min(schedule, target) + "/" + target;
        string award = string.Empty;
        for (int i = 0; i < awardList.Count; i++)
        {
            award += awardList[i].currency + " x" + awardList[i].num + " ";
        }
        bar.FindChild("Award").GetComponent<TextMesh>().text = award.TrimEnd();
        tk2dUIItem getBtn = bar.FindChild("GetBtn").GetComponent<tk2dUIItem>();
        getBtn.gameObject.SetActive(schedule >= target);
        getBtn.OnClickUIItem += GetBtnClick;
        barList.Add(bar);
        barKeys.Add(key);
    }

    void GetBtnClick(tk2dUIItem btn)
    {
        UISoundMgr.instance.PlayerBtnSound();
        // Unsubscribing first stops a second click from claiming again before the tab is rebuilt.
        btn.OnClickUIItem -= GetBtnClick;
        // The button is a direct child of its bar, so the bar's barList position gives the task
        // key stored beside it.
        int key = barKeys[barList.IndexOf(btn.transform.parent)];
        if (curHeadIndex == 0)
        {
            // Daily rewards are credited and the save is uploaded here, while growth claims are
            // handed to GrowthTaskManager.ReceiveReward.
            DailyTaskSaveData saveData = LoadingSaveData.GetInstance().dailyTaskSaveData;
            TaskDailyData data = DailyActiveManager.instance.InitDailyTask(key, saveData.dailyTask[key]);
            for (int i = 0; i < data.awardList.Count; i++)
            {
                CurrencyManager.GetInstance().CurrencyAdd(data.awardList[i].currency, data.awardList[i].num);
            }
            GetAwardManager.instance.ShowAward(data.awardList, false);
            saveData.dailyTaskData[key][saveData.dailyTask[key]] = -1;
            saveData.completeTaskNumber++;
            saveData.UploadData();
        }
        else
        {
            GrowthTaskManager.instance.ReceiveReward(key, GrowthTaskManager.instance.GetGrowthTaskSchedule()[key]);
        }
        // Rebuilding the tab refreshes every bar's progress and claim button after the claim.
        TaskBtnHeadClick(curHeadIndex);
    }
}
