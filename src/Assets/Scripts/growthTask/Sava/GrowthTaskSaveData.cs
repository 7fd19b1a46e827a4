/*
 * Stores growth-task progress as two structures indexed by task kind. GrowthTaskIDs holds the next
 * step to claim for each kind, and growthTaskData holds the counter each kind measures under fixed
 * keys 0 to 6. The string constructor rebuilds both from 'ids/values' text, then overwrites four
 * counters with current values from AccountInformation and LoadingSaveData.
 * ConvertToSavedDictionary writes the same two-part layout back out, with no date section.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 成长任务存档
/// </summary>
public class GrowthTaskSaveData {
    /// <summary>
    /// 大key==种个成长任务索引
    /// 小key==每个种类的数据
    /// </summary>
    public Dictionary<int, int> growthTaskData = new Dictionary<int, int>();
    /// <summary>
    /// 角色成长任务索引条数
    /// </summary>
    public List<int> GrowthTaskIDs = new List<int>();//未完成进度

    /// <summary>
    /// Seeds keys 0 to 6 to match the fixed keys the properties use, with every step index and
    /// counter at 0.
    /// </summary>
    public GrowthTaskSaveData() {
        for (int i = 0; i < 7; i++) {
            GrowthTaskIDs.Add(0);
            growthTaskData.Add(i, 0);
        }
    }
    public GrowthTaskSaveData(string iSaveDictionary) {
        if (iSaveDictionary != null) {
            Debug.Log("初始化任务数据！！！！！！");
            // Example: '2,0/150,3' gives GrowthTaskIDs [2,0] and growthTaskData {0:150, 1:3}; a
            // missing '/' part throws IndexOutOfRangeException.
            string[] saveDictionary = iSaveDictionary.Split('/');
            //0*
            string[] str0 = saveDictionary[0].Split(',');
            for (int i = 0; i < str0.Length; i++) {
                GrowthTaskIDs.Add(int.Parse(str0[i]));
            }
            //1*
            string[] str1 = saveDictionary[1].Split(',');
            Debug.Log("growthTaskData:"+ growthTaskData.Count);
            for (int i = 0; i < str1.Length; i++) {
                growthTaskData.Add(i, int.Parse(str1[i]));
            }
            //服务器数据初始化
            getScore_PVPLadder = AccountInformation.GetInstance().PvpCredit;
            // The parsed PVP score, account level, unlocked-role count and unlocked-mount count
            // are replaced here through the setters. Loading can therefore already raise growth
            // events 4 to 6 and call UploadData.
            accountLevel = AccountInformation.GetInstance().Level;

            Dictionary<BaseCharacterID, RoleAttribute> roleDynamicData = LoadingSaveData.GetInstance().roleDynamicData;
            // Only roles flagged isUnlock are counted, so locked entries in roleDynamicData do not
            // add to the total.
            int PreSet = 0;
            foreach (BaseCharacterID key in roleDynamicData.Keys) {
                if (roleDynamicData[key].isUnlock) {
                    ++PreSet;
                }
            }
            unlockRoleNumber = PreSet;
            // The mount count is the number of entries in mountData, with no filtering.
            unlockMountNumber = LoadingSaveData.GetInstance().mountData.Count;
        }
    }

    /// <summary>
    /// pvp 阶梯赛积分
    /// </summary>
    public int getScore_PVPLadder {
        get {
            return growthTaskData[0];
        }
        set {
            // When the key exists, a negative stored value blocks the write and the upload. When
            // the key is missing, it is added without uploading or raising an event.
            if (growthTaskData.ContainsKey(0)) {
                if (growthTaskData[0] >= 0) {
                    growthTaskData[0] = value;
                    UploadData();
                }
            }
            else {
                growthTaskData.Add(0, value);
            }
        }
    }
    /// <summary>
    /// 参加pvp场数
    /// </summary>
    public int gameNumber_PVPLadder {
        get {
            return growthTaskData[1];
        }
        set {
            if (growthTaskData.ContainsKey(1)) {
                if (growthTaskData[1] >= 0) {
                    growthTaskData[1] = value;
                    UploadData();
                }
            }
            else {
                growthTaskData.Add(1, value);
            }
        }
    }
    /// <summary>
    /// 击杀数
    /// </summary>
    public int killNumber_PVP {
        get {
            return growthTaskData[2];
        }
        set {
            if (growthTaskData.ContainsKey(2)) {
                if (growthTaskData[2] >= 0) {
                    growthTaskData[2] = value;
                    UploadData();
                }
            }
            else {
                growthTaskData.Add(2, value);
            }
        }
    }

    /// <summary>
    ///胜利场数
    /// </summary>
    public int getFirst_PVP {
        get {
            return growthTaskData[3];
        }
        set {
            if (growthTaskData.ContainsKey(3)) {
                if (growthTaskData[3] >= 0) {
                    growthTaskData[3] = value;
                    UploadData();
                }
            }
            else {
                growthTaskData.Add(3, value);
            }
        }
    }
    /// <summary>
    ///当前解锁角色数量
    /// </summary>
    public int unlockRoleNumber {
        get {
            return growthTaskData[4];
        }
        set {
            if (growthTaskData.ContainsKey(4)) {
                if (growthTaskData[4] >= 0) {
                    // The growth event fires before UploadData, so listeners see the new count
                    // first.
                    growthTaskData[4] = value;
                    //通知角色任务成就
                    GrowthTaskManager.OnTriggerGrowthEvent(4);
                    UploadData();
                }
            }
            else {
                growthTaskData.Add(4, value);
            }
        }
    }
    /// <summary>
    ///当前解锁坐骑数量
    /// </summary>
    public int unlockMountNumber {
        get {
            return growthTaskData[5];
        }
        set {
            if (growthTaskData.ContainsKey(5)) {
                // Keys 5 and 6 skip the negative check and raise their event on every write to an
                // existing key.
                growthTaskData[5] = value;
                //通知坐骑任务成就
                GrowthTaskManager.OnTriggerGrowthEvent(5);
                UploadData();
            }
            else {
                growthTaskData.Add(5, value);
            }
        }
    }
    /// <summary>
    ///账户等级提升
    /// </summary>
    public int accountLevel {
        get {
            return growthTaskData[6];
        }
        set {
            if (growthTaskData.ContainsKey(6)) {
                growthTaskData[6] = value;
                //通知账户等级任务成就
                GrowthTaskManager.OnTriggerGrowthEvent(6);
                UploadData();
            }
            else {
                growthTaskData.Add(6, value);
            }
        }
    }
    public void UploadData() {
        LoadingSaveData.GetInstance().GrowthTaskDeal();
    }
    /// <summary>
    /// Example: GrowthTaskIDs [1,0] and growthTaskData {0:20, 1:3} give '1,0/20,3'.
    /// </summary>
    public string ConvertToSavedDictionary() {
        string saveDictionary = string.Empty;
        saveDictionary += GetStr(GrowthTaskIDs) + '/';
        saveDictionary += GetStr(growthTaskData);
        return saveDictionary;
    }

    #region 转化方法
    private string GetStr(List<int> list_Int) {
        string str = string.Empty;
        for (int i = 0; i < list_Int.Count; i++) {
            str = str + list_Int[i].ToString() + ',';
        }
        // Removes the trailing comma; an empty list makes the index -1, and Remove throws
        // ArgumentOutOfRangeException.
        str = str.Remove(str.Length - 1, 1);
        return str;
    }
    private string GetStr(Dictionary<int,int> list_Int) {
        string str = string.Empty;
        // Looks values up by key 0..Count-1, so keys must stay gap-free from 0, which is how both
        // constructors create them.
        for (int i = 0; i < list_Int.Count; i++) {
            str = str + list_Int[i].ToString() + ',';
        }
        str = str.Remove(str.Length - 1, 1);
        return str;
    }

    #endregion
}
