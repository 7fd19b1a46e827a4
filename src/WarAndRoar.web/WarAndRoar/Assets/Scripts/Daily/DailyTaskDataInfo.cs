/*
 * Holds daily task definitions grouped by task type, built from text rows. Each Daily parses
 * several rows into TaskDailyData entries, each with a target, intro, goal type and reward list.
 */
using UnityEngine;
using System.Collections.Generic;


public class DailyTaskDataInfo : ScriptableObject
{
    public List<Daily> dailyTaskData;
  
}

public class Daily
{
    public List<TaskDailyData> taskDailyDatas;

    public Daily()
    {
    }
    /// <summary>
    /// Starts at index 1, so str[0] is never parsed. The parameterless constructor leaves
    /// taskDailyDatas null.
    /// </summary>
    public Daily(string[] str)
    {
        taskDailyDatas = new List<TaskDailyData>();
        for (int i = 1; i < str.Length; i++)
        {
            TaskDailyData taskDailyData = new TaskDailyData(str[i]);
            taskDailyDatas.Add(taskDailyData);
        }
    }
}

public class TaskDailyData
{
    //配置
    public int taskTarget;                      //任务目标
    public string taskIntro;                    //任务介绍
    public TaskGoalType taskGoalType;           //活跃度  1活跃度   
    public List<TaskAward> awardList = new List<TaskAward>();  //奖励列表

    public TaskDailyData()
    {

    }

    /// <summary>
    /// Reads fields 1 to 4 of a comma-separated row and ignores field 0. awardList is created at
    /// declaration, so it is empty rather than null after the parameterless constructor.
    /// </summary>
    public TaskDailyData(string str)
    {
        string[] s = str.Split(',');
        taskTarget = int.Parse(s[1]);
        taskIntro = s[2];
        taskGoalType = (TaskGoalType)System.Enum.Parse(typeof(TaskGoalType), s[3]);
        // Rewards are split on ';' and then on ':' into a currency and an amount, so 'x:100;y:5'
        // gives two awards of 100 and 5. An item without ':' throws on n[1].
        string[] m = s[4].Split(';');
        for (int i = 0; i < m.Length; i++)
        {
            string[] n = m[i].Split(':');
            TaskAward taskAward;
            taskAward = new TaskAward();
            taskAward.currency = (CurrencyType)System.Enum.Parse(typeof(CurrencyType),n[0]);
            taskAward.num = int.Parse(n[1]);
            awardList.Add(taskAward);
        }
    }
}
