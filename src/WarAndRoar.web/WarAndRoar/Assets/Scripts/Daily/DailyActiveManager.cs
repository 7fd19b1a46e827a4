/*
 * Picks one daily task per task type, keeps it for the rest of the server day, and reports which
 * picks have reached their targets. Task definitions come from LoadingResources and progress from
 * the saved data, both read in Awake. Call InitDailyTaskID before CheckDailyTask, and call
 * CheckDailyTask before GetActivity.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyActiveManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so reading it from another object's Awake may still see null.
    /// </summary>
    public static DailyActiveManager instance;
    Dictionary<int, Daily> dailyTaskData;
    DailyTaskSaveData dailyTaskSaveData;
    int activity;

    public delegate void DateFresh(int key);
    /// <summary>
    /// A static event, so subscribers stay attached across scenes until they unsubscribe.
    /// </summary>
    public static event DateFresh DailyEvent;

    void Awake()
    {
        instance = this;
        dailyTaskData = Singleton<LoadingResources>.Instance.dailyTaskData;//从加载文件中读取
        dailyTaskSaveData = LoadingSaveData.GetInstance().dailyTaskSaveData;//从数据文件读取
    }

   

    /// <summary>
    /// The null check avoids a NullReferenceException when nothing is subscribed.
    /// </summary>
    public static void TriggerDailyEvent(int key)
    {
        if (DailyEvent != null)
            DailyEvent(key);
    }

    //初始化当前每日的任务
    public List<int> InitDailyTaskID()
    {
        // Compares the saved day string with the current server day in yyyy-MM-dd form. On the
        // same day it returns the stored picks unchanged; the returned list is the saved list
        // itself.
        if (dailyTaskSaveData.dateTime != Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime).ToString("yyyy-MM-dd"))
        {
            dailyTaskSaveData.Initial();
            dailyTaskSaveData.dailyTask.Clear();
            for (int i = 0; i < dailyTaskData.Count; i++)
            {
                // Treats the dictionary keys as 0 to Count-1. Range excludes its upper bound, so
                // with 4 tasks of a type the pick is 0 to 3; three types could give [2,0,3].
                int key = UnityEngine.Random.Range(0, dailyTaskData[i].taskDailyDatas.Count);
                dailyTaskSaveData.dailyTask.Add(key);
            }
        }
        return dailyTaskSaveData.dailyTask;
    }
    //初始化任务的内容
    public TaskDailyData InitDailyTask(int type, int key)
    {
        return dailyTaskData[type].taskDailyDatas[key];
    }


    //检查任务的个数
    public List<int> CheckDailyTask()
    {
        activity = 0;
        List<int> taskComplete = new List<int>();
        for (int i = 0; i < dailyTaskSaveData.dailyTask.Count; i++)
        {
            // For each type, the saved progress of the picked task is compared with its target. If
            // types 0 and 2 pass, with goal types worth 10 and 20 as integers, the result is [0,2]
            // and activity is 30.
            if (dailyTaskSaveData.dailyTaskData[i][dailyTaskSaveData.dailyTask[i]] >=
                dailyTaskData[i].taskDailyDatas[dailyTaskSaveData.dailyTask[i]].taskTarget)
            {
                taskComplete.Add(i);
                activity += (int)dailyTaskData[i].taskDailyDatas[dailyTaskSaveData.dailyTask[i]].taskGoalType;
            }
        }
        return taskComplete;
    }

    //查询当前完成每日任务的记号
    public int ThisTaskSchedule(int type, int key)
    {
        return dailyTaskSaveData.dailyTaskData[type][key];
    }

    /// <summary>
    /// Returns the total from the last CheckDailyTask call, or 0 before any call.
    /// </summary>
    public int GetActivity()
    {
        return activity;
    }
}
