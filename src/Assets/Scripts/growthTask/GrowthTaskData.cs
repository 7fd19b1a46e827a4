/*
 * Defines the growth-task configuration: an asset holding a list of task kinds, each kind holding
 * an ordered list of task steps parsed from text. GrowthTaskKindsData skips the first string of
 * its array. GrowthTaskData reads comma-separated fields 1 to 4 of its row.
 */
using System.Collections.Generic;
using UnityEngine;

//任务奖励成长任务配置表.asset
public class GrowthTaskDataInfo : ScriptableObject {
    //外key 种类索引
    public List<GrowthTaskKindsData> growthTaskKindsData;
}
//每一种成长任务(注册登录类型...)
public class GrowthTaskKindsData {
    public List<GrowthTaskData> growthTaskData;
    public GrowthTaskKindsData() {}
    public GrowthTaskKindsData(string[] str) {
        growthTaskData = new List<GrowthTaskData>();
        //从1开始 因为0的key被种类定义了
        for (int i = 1; i < str.Length; i++) {
            // Step order follows the string order, so the list index of a step is the index that
            // progress values in GrowthTaskIDs refer to.
            GrowthTaskData dailyTaskData = new GrowthTaskData(str[i]);
            growthTaskData.Add(dailyTaskData);
        }
    }
}
//注册/绑定/升级
public class GrowthTaskData {
    public int target;
    public TaskGoalType taskGoalType;
    public string explain;
    public List<TaskAward> awardList = new List<TaskAward>();

    public GrowthTaskData() { }
    //只解析 目标条数/说明/货币奖励 
    public GrowthTaskData(string str) {
        // Field 0 is never read. Field 1 is the target, field 2 the explanation, field 3 a
        // TaskGoalType name and field 4 the rewards. A comma inside the explanation would shift
        // every later field.
        string[] strArray = str.Split(',');//20150,50;x1000
        this.target = int.Parse(strArray[1]);
        this.explain = strArray[2];
        taskGoalType = (TaskGoalType)System.Enum.Parse(typeof(TaskGoalType), strArray[3]);
        // Rewards are separated by ';' and each is 'CurrencyName:amount'. Enum.Parse throws
        // ArgumentException on a name that is not a CurrencyType, and int.Parse throws
        // FormatException on a bad amount.
        string[] str1 = strArray[4].Split(';');//20150:50;2:1000
        for (int i = 0; i < str1.Length; i++) {
            string[] str2 = str1[i].Split(':');//Diamonds:50
            TaskAward taskAward = new TaskAward {
                currency = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), str2[0]),
                num = int.Parse(str2[1])
            };
            awardList.Add(taskAward);
        }
    }
}
