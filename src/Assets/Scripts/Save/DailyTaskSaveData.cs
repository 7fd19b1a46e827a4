/*
 * Holds one day's daily-task progress. dailyTask keeps one number per configured task group,
 * dailyTaskData keeps each group's counters keyed by position, and dateTime records the day as
 * yyyy-MM-dd. The default constructor fills both collections with zeros from the LoadingResources
 * configuration and stamps the date from server time. The string constructor parses the
 * 'list/groups/date' text that ConvertToSavedDictionary writes. Each property maps to one fixed
 * [group][index] slot; most setters call UploadData after a write, and some also raise
 * DailyActiveManager or PrmDataSystem events. setUseRole_Game and setUseMount_Game keep used roles
 * and mounts as bit masks and store the count of set bits as usage counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class DailyTaskSaveData {
    /// <summary>
    /// 存档日期 yyyy-MM-dd
    /// </summary>
    public string dateTime = string.Empty;

    /// <summary>
    /// 每日任务活跃度子集索引
    /// </summary>
    public List<int> dailyTask = new List<int>();//每日任务

    /// <summary>
    /// 每日任务数据
    /// 大key==每日任务~~1.pvp;2.探索关卡;3.成长
    /// 小key==每个数据
    /// </summary>
    public Dictionary<int, Dictionary<int, int>> dailyTaskData = new Dictionary<int, Dictionary<int, int>>();

    /// <summary>
    /// Builds a fresh record through Initial, so LoadingResources must already hold the daily-task
    /// configuration and KBEMgr must have a network time.
    /// </summary>
    public DailyTaskSaveData() {
        Initial();
    }

    /// <summary>
    /// A null argument leaves both collections empty, so every property getter except the two mask
    /// getters then throws KeyNotFoundException.
    /// </summary>
    public DailyTaskSaveData(string iSaveDictionary) {
        if (iSaveDictionary != null) {
            // For '0,1/5,2.7/D' this gives dailyTask [0,1], group 0 = {0:5, 1:2}, group 1 = {0:7}
            // and dateTime 'D'; int.Parse throws FormatException on any piece that is not a
            // number.
            string[] saveDictionary = iSaveDictionary.Split('/');
            //每日任务初始化
            string[] str0 = saveDictionary[0].Split(',');
            for (int i = 0; i < str0.Length; i++) {
                dailyTask.Add(int.Parse(str0[i]));
            }
            //每日任务数据初始化
            string[] str1 = saveDictionary[1].Split('.');
            // Groups get keys 0, 1, 2 by position, and values inside a group are keyed by position
            // too, which is the gap-free layout GetStr walks when saving.
            for (int i = 0; i < str1.Length; i++) {
                Dictionary<int, int> temp = new Dictionary<int, int>();
                string[] str = str1[i].Split(',');
                for (int k = 0; k < str.Length; k++) {
                    temp.Add(k, int.Parse(str[k]));
                }
                dailyTaskData.Add(i, temp);
            }

            //时间初始化
            dateTime = saveDictionary[2];
        }
    }

    #region 每日任务
    #region pvp
    /// <summary>
    /// 钻石数量
    /// </summary>
    public int getDiamonds_PVPLadder {
        get {
            return dailyTaskData[0][0];
        }
        set {
            // Setter pattern shared by the properties below: when the slot exists, a negative
            // stored value blocks both the write and the upload; when the slot is missing, it is
            // added with no upload and no event.
            if (dailyTaskData[0].ContainsKey(0)) {
                if (dailyTaskData[0][0] >= 0) {
                    dailyTaskData[0][0] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[0].Add(0, value);
            }
        }
    }
    /// <summary>
    /// pvp 阶梯赛积分
    /// </summary>
    public int getScores_PVPLadder {
        get {
            return dailyTaskData[0][1];
        }
        set {
            if (dailyTaskData[0].ContainsKey(1)) {
                if (dailyTaskData[0][1] >= 0) {
                    dailyTaskData[0][1] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[0].Add(1, value);
            }
        }
    }
    /// <summary>
    /// 获得金币数
    /// </summary>
    public int getCoins_PVPLadder {
        get {
            return dailyTaskData[0][2];
        }
        set {
            if (dailyTaskData[0].ContainsKey(2)) {
                if (dailyTaskData[0][2] >= 0) {
                    dailyTaskData[0][2] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[0].Add(2, value);
            }
        }
    }
    /// <summary>
    /// pvp胜利场数
    /// </summary>
    public int gameNumber_PVP {
        get {
            return dailyTaskData[1][0];
        }
        set {
            if (dailyTaskData[1].ContainsKey(0)) {
                if (dailyTaskData[1][0] >= 0) {
                    dailyTaskData[1][0] = value;
                    // Daily event 1 fires after the new count is stored and before UploadData
                    // runs.
                    DailyActiveManager.TriggerDailyEvent(1);
                    UploadData();
                }
            }
            else {
                dailyTaskData[1].Add(0, value);
            }
        }
    }
    /// <summary>
    /// 击杀场数
    /// </summary>
    public int killNumber_PVP {
        get {
            return dailyTaskData[1][1];
        }
        set {
            if (dailyTaskData[1].ContainsKey(1)) {
                if (dailyTaskData[1][1] >= 0) {
                    dailyTaskData[1][1] = value;
                    UploadData();
                    
                }
            }
            else {
                dailyTaskData[1].Add(1, value);
            }
        }
    }
    /// <summary>
    ///胜利场次第一名
    /// </summary>
    public int getFirst_PVP {
        get {
            return dailyTaskData[1][2];
        }
        set {
            if (dailyTaskData[1].ContainsKey(2)) {
                if (dailyTaskData[1][2] >= 0) {
                    dailyTaskData[1][2] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[1].Add(2, value);
            }
            // Sits outside the if/else, so it runs on every set, including the add-only branch and
            // a write blocked by a negative stored value, and it always reports 1 whatever value
            // was assigned.
            PrmDataSystem.TriggerPrmDataUpdate(PrmDataType.GetFirstPlace_PVP, 1);
        }
    }
    #endregion

    #region 探索技能使用场数
    /// <summary>
    /// 普通技能使用场数
    /// </summary>
    public int normalSkill_Game {
        get {
            return dailyTaskData[2][0];
        }
        set {
            if (dailyTaskData[2].ContainsKey(0)) {
                if (dailyTaskData[2][0] >= 0) {
                    dailyTaskData[2][0] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[2].Add(0, value);
            }
        }
    }
    /// <summary>
    /// 大招使用场数
    /// </summary>
    public int ultimateSkill_Game {
        get {
            return dailyTaskData[2][1];
        }
        set {
            if (dailyTaskData[2].ContainsKey(1)) {
                if (dailyTaskData[2][1] >= 0) {
                    dailyTaskData[2][1] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[2].Add(1, value);
            }
        }
    }
    /// <summary>
    /// 坐骑技能使用场数
    /// </summary>
    public int mountSkill_Game {
        get {
            return dailyTaskData[2][2];
        }
        set {
            if (dailyTaskData[2].ContainsKey(2)) {
                if (dailyTaskData[2][2] >= 0) {
                    dailyTaskData[2][2] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[2].Add(2, value);
            }
        }
    }
    #endregion

    #region  升级
    /// <summary>
    /// 坐骑提升次数
    /// </summary>
    public int mountUpgrade {
        get {
            return dailyTaskData[3][0];
        }
        set {
            if (dailyTaskData[3].ContainsKey(0)) {
                if (dailyTaskData[3][0] >= 0) {
                    dailyTaskData[3][0] = value;
                    // Event 3 is shared by mountUpgrade, roleUpgrade and roleOrMountUpgrade.
                    DailyActiveManager.TriggerDailyEvent(3);
                    UploadData();
                }
            }
            else {
                dailyTaskData[3].Add(0, value);
            }
        }
    }
    /// <summary>
    /// 角色提升次数
    /// </summary>
    public int roleUpgrade {
        get {
            return dailyTaskData[3][1];
        }
        set {
            if (dailyTaskData[3].ContainsKey(1)) {
                if (dailyTaskData[3][1] >= 0) {
                    dailyTaskData[3][1] = value;
                    DailyActiveManager.TriggerDailyEvent(3);
                    UploadData();
                }
            }
            else {
                dailyTaskData[3].Add(1, value);
            }
        }
    }

    /// <summary>
    /// 坐骑 or 角色                             
    /// </summary>
    public int roleOrMountUpgrade {
        get {
            return dailyTaskData[3][2];
        }
        set {
            
            if (dailyTaskData[3].ContainsKey(2)) {
                if (dailyTaskData[3][2] >= 0) {
                    dailyTaskData[3][2] = value;
                    DailyActiveManager.TriggerDailyEvent(3);
                    UploadData();
                }
            }
            else {
                dailyTaskData[3].Add(2, value);
            }
        }
    }
    #endregion

    #region 游戏场数
    /// <summary>
    /// 探索 使用角色场数
    /// </summary>
    public int useRoleNumber_Game {
        get {
            return dailyTaskData[4][0];
        }
        set {
            if (dailyTaskData[4].ContainsKey(0)) {
                if (dailyTaskData[4][0] >= 0) {
                    dailyTaskData[4][0] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[4].Add(0, value);
            }
        }
    }
    /// <summary>
    /// 探索 使用坐骑场数
    /// </summary>
    public int useMountNumber_Game {
        get {
            return dailyTaskData[4][1];
        }
        set {
            if (dailyTaskData[4].ContainsKey(1)) {
                if (dailyTaskData[4][1] >= 0) {
                    dailyTaskData[4][1] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[4].Add(1, value);
            }
        }
    }
    /// <summary>
    /// Unlike the plain getters, this one creates slot 2 with 0 on first read, so setUseRole_Game
    /// can start from an empty mask.
    /// </summary>
    public int useRoleList_Game {
        get {
            if (!dailyTaskData[4].ContainsKey(2)) {
                dailyTaskData[4].Add(2, 0);
            }
            return dailyTaskData[4][2];
        }
        set {
            if (dailyTaskData[4].ContainsKey(2)) {
                if (dailyTaskData[4][2] >= 0) {
                    dailyTaskData[4][2] = value;
                    UploadData();
                }
            }
            else {
                dailyTaskData[4].Add(2, value);
            }
        }
    }
    /// <summary>
    /// 探索场数使用角色列表  角色bool
    /// </summary>
    /// <param name="character"></param>
    public void setUseRole_Game(BaseCharacterID character) {
        int temp = useRoleList_Game;
        string s = System.Convert.ToString(temp, 2);
        int number = ((int)character - 1);
        // Example: mask 5 (binary 101) and character value 2 give number 1 and i 2; since 2 is not
        // above 5, the code checks s[1], finds '0', and the mask becomes 7.
        int i = (int)(Mathf.Pow(2, (float)number));//求i在整个二级制所在的数字
        // When i exceeds the mask, the string has too few digits to hold bit number and indexing
        // it would go before its start, so the bit is added directly. Adding only when the bit is
        // 0 leaves the mask unchanged when the same character is reported again.
        if (i > temp) {
            temp += i;
        }
        else {
            // 判断该数在这个2进制位上是否是0..0  为0则代表这个角色没有上场过
            if (s[s.Length - 1 - number] == '0') {
                temp += i;
            }
        }
        useRoleList_Game = temp;
        s = System.Convert.ToString(temp, 2);
        int number1 = 0;
        //遍历求总共使用角色数量
        foreach (char item in s) {
            // 49 is the character code of '1', so number1 counts set bits: mask 7 gives 3.
            if (item == 49) {
                number1++;
            }
        }
        //设置完出场角色的bool值之后 记录使用角色数量的次数
        if (dailyTaskData[4][0] >= 0) {
            // Writes slot [4][0] directly instead of through useRoleNumber_Game. The count of
            // distinct roles replaces the stored value with no setter logic, and UploadData can
            // run a second time after the mask write's own upload.
            dailyTaskData[4][0] = number1;
            UploadData();
        }
    }
    /// <summary>
    /// 探索场数使用角色列表  坐骑bool
    /// </summary>
    /// <param name="mount"></param>
    public void setUseMount_Game(MOUNTID mount) {
        // Same bit-mask routine as setUseRole_Game, with the mask in slot [4][3] and the
        // distinct-mount count written to slot [4][1].
        int temp = useMountList_Game;
        string s = System.Convert.ToString(temp, 2);
        int number = ((int)mount - 1);
        int i = (int)(Mathf.Pow(2, (float)number));//求i在整个二级制所在的数字
        if (i > temp) {
            temp += i;
        }
        else {
            // 判断该数在这个2进制位上是否是0..0  为0则代表这个角色没有上场过
            if (s[s.Length - 1 - number] == '0') {
                temp += i;
            }
        }
        useMountList_Game = temp;
        s = System.Convert.ToString(temp, 2);
        int number1 = 0;
        //遍历求总共使用角色数量
        foreach (char item in s) {
            //48==0  49==1
            if (item == 49) {
                number1++;
            }
        }
        //设置完出场角色的bool值之后 记录使用角色数量的次数
        if (dailyTaskData[4][1] >= 0) {
            dailyTaskData[4][1] = number1;
            UploadData();
        }
    }
    public int useMountList_Game
    {
        get
        {
            // Slot 2 is created before slot 3 because GetStr walks inner keys 0..Count-1. With
            // only keys 0, 1 and 3 the count would be 3, key 2 would be looked up and missing, and
            // slot 3 would never be written.
            if (!dailyTaskData[4].ContainsKey(2))
            {
                dailyTaskData[4].Add(2, 0);
            }
            if (!dailyTaskData[4].ContainsKey(3))
            {
                dailyTaskData[4].Add(3, 0);
            }
            return dailyTaskData[4][3];
        }
        set
        {
            if (dailyTaskData[4].ContainsKey(3))
            {
                if (dailyTaskData[4][3] >= 0)
                {
                    dailyTaskData[4][3] = value;
                    UploadData();
                }
            }
            else
            {
                dailyTaskData[4].Add(3, value);
            }
        }
    }
    #endregion

    #region 完成"x"个每日任务数量
    public int completeTaskNumber {
        get {
            return dailyTaskData[5][0];
        }
        set {
            if (dailyTaskData[5].ContainsKey(0)) {
                if (dailyTaskData[5][0] >= 0) {
                    dailyTaskData[5][0] = value;
                    UploadData();
                    // Here the upload comes before daily event 5, the reverse of the order in the
                    // other event-raising setters.
                    DailyActiveManager.TriggerDailyEvent(5);
                }
            }
            else {
                dailyTaskData[5].Add(0, value);
            }
        }
    }
    #endregion

    #endregion

    public void UploadData() {
        // Every successful counter write reaches this, so each change calls DailyTaskDeal once.
        LoadingSaveData.GetInstance().DailyTaskDeal();
    }

    public void Initial() {
        // Clearing first means Initial can be called again on an existing object to zero it.
        dailyTaskData.Clear();
        dailyTask.Clear();

        //判断当天任务状态
        for (int i = 0; i < Singleton<LoadingResources>.Instance.dailyTaskData.Count; i++) {
            Dictionary<int, int> data = new Dictionary<int, int>();
            dailyTask.Add(0);
            //先判断每个子集索引 再判断每个子集数据
            for (int j = 0; j < Singleton<LoadingResources>.Instance.dailyTaskData[i].taskDailyDatas.Count; j++) {
                data.Add(j, 0);
            }
            dailyTaskData.Add(i, data);
        }
        // The date comes from the server's network time rather than the device clock.
        dateTime = Util_zh.GetTimer(MonoSingleton<KBEMgr>.Instance.NetTime).ToString("yyyy-MM-dd");
    }
    /// <summary>
    /// Example: dailyTask [0,1] and groups {0:{5,2}, 1:{7}} give '0,1/5,2.7/' followed by the date,
    /// which the string constructor reads back into the same shape.
    /// </summary>
    public string ConvertToSavedDictionary() {
        string saveDictionary = string.Empty;
        saveDictionary += GetStr(dailyTask) + '/';
        saveDictionary += GetStr(dailyTaskData) + '/';
        saveDictionary += dateTime.ToString();
        return saveDictionary;
    }

    #region 转化方法
    private string GetStr(List<int> list_Int) {
        string str = string.Empty;
        for (int i = 0; i < list_Int.Count; i++) {
            str = str + list_Int[i].ToString() + ',';
        }
        // Drops the trailing comma: [3,4] builds '3,4,' and returns '3,4'. An empty list gives
        // index -1, and Remove throws ArgumentOutOfRangeException.
        str = str.Remove(str.Length - 1, 1);
        return str;
    }
    private string GetStr(Dictionary<int, Dictionary<int, int>> list_Int) {
        string str = string.Empty;
        // Outer and inner entries are looked up by index, so keys must run 0..Count-1 with no
        // gaps, or the indexer throws KeyNotFoundException.
        for (int i = 0; i < list_Int.Count; i++) {
            for (int j = 0; j < list_Int[i].Count; j++) {
                str = str + list_Int[i][j].ToString() + ',';
            }
            str = str.Remove(str.Length - 1, 1);
            // '.' goes only between groups, never after the last one.
            if (i != list_Int.Count - 1) str += '.';
        }
        return str;
    }

    #endregion
}
