/*
 * Scene component that gives other scripts access to growth-task configuration and save data
 * through a static instance set in Awake. Progress for a kind is its entry in GrowthTaskIDs, the
 * index of the next unclaimed step. ReceiveReward pays that step, shows it, advances the index and
 * uploads; IsFinish reports when the index has passed the last step. The static GrowthEvent lets
 * save data notify listeners about a changed kind without a reference to the manager.
 */
using System.Collections.Generic;
using UnityEngine;
//成长任务
public class GrowthTaskManager : MonoBehaviour {
    public static GrowthTaskManager instance;

    public delegate void DateFresh(int key);
    public static event DateFresh GrowthEvent;

    //成长任务配置表
    private Dictionary<int, GrowthTaskKindsData> growthTaskData;
    //成长任务存档
    private GrowthTaskSaveData growthTaskSaveData;

    void Awake()
    {
        instance = this;
        // Both sources are cached once, so LoadingResources and LoadingSaveData must be loaded
        // before this component wakes.
        growthTaskData = Singleton<LoadingResources>.Instance.growthTaskKindsData;
        growthTaskSaveData = LoadingSaveData.GetInstance().growthTaskSaveData;
    }
    /// <summary>
    /// 获取成长任务种类长度
    /// </summary>
    /// <returns></returns>
    public int GetGrowthTaskLength()
    {
        return growthTaskData.Count;
    }
    /// <summary>
    /// 获取当前任务进度
    /// </summary>
    /// <returns></returns>
    public List<int> GetGrowthTaskSchedule()
    {
        return growthTaskSaveData.GrowthTaskIDs;
    }
    /// <summary>
    /// 初始化每一个成长任务
    /// </summary>
    public GrowthTaskData InitGrowthTask(int key, int value)
    {
        return growthTaskData[key].growthTaskData[value]; 
    }
    /// <summary>
    /// 当前任务状态
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public int ThisTaskSchedule(int key)
    {
        return growthTaskSaveData.growthTaskData[key];
    }
    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="key">第几种成长任务</param>
    /// <param name="value">当前任务数值</param>
    public void ReceiveReward(int key, int value)
    {
        GrowthTaskData gdata = growthTaskData[key].growthTaskData[value];
        for (int i = 0; i < gdata.awardList.Count; i++) {
            CurrencyManager.GetInstance().CurrencyAdd(gdata.awardList[i].currency, gdata.awardList[i].num);
        }
        //播放动画
        GetAwardManager.instance.ShowAward(gdata.awardList, false);
        //已经完成下一级任务
        growthTaskSaveData.GrowthTaskIDs[key]++;
        // The advanced index is uploaded immediately, so the claimed step stays claimed after a
        // reload.
        growthTaskSaveData.UploadData();
    }
    /// <summary>
    /// 该任务是否完成
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsFinish(int key)
    {
        // With 3 steps in a kind, indices 0 to 2 are open, and an index of 3 or more counts as
        // finished.
        return growthTaskSaveData.GrowthTaskIDs[key] >= growthTaskData[key].growthTaskData.Count ?true:false ;
    }

    public static void OnTriggerGrowthEvent(int key) {
        // The null check skips the call when nothing has subscribed, because invoking a null
        // delegate throws.
        if (GrowthEvent != null) {
            GrowthEvent(key);
        }
    }
}
