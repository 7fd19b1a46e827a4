/*
 * Handles the end of a race. SetResult writes a text record and passes the numbers to the level
 * summary or the tutorial, depending on the game mode. ShowCountDown shows a ten-second number
 * countdown. The static PVPStateResult event, raised through TriggerOnPVPStateResult, stops that
 * countdown and shows the PVP summary a second later; this object is subscribed only while it is
 * enabled.
 */
using System.Collections;
using UnityEngine;

public class StatResultManager : MonoBehaviour
{
    public CountDownEffect countDownPre;
    public static StatResultManager instance;
    public Transform progress;
    public delegate void OnPVPStateResultEvent();
    public static event OnPVPStateResultEvent PVPStateResult;
    public static void TriggerOnPVPStateResult()
    {
        // With no enabled manager the event has no subscribers, and the call does nothing.
        if (StatResultManager.PVPStateResult != null)
        {
            StatResultManager.PVPStateResult();
        }
    }

    void Awake()
    {
        StatResultManager.instance = this;
        countDownPre.CreatePool();
    }
    void OnEnable()
    {
        StatResultManager.PVPStateResult += SetPVPResult;
    }
    void OnDisable()
    {
        StatResultManager.PVPStateResult -= SetPVPResult;
    }

    void SetPVPResult()
    {
        // Stops any remaining countdown numbers from spawning once the PVP result arrives.
        StopCoroutine("Countdown");
        StartCoroutine("waitForStat");
    }

    IEnumerator waitForStat()
    {
        yield return new WaitForSeconds(1f);
        PVPEndStat.instance.StatResult(KBEMgr.Instance.PVPSystem.mFinishPlayers);
    }

    public void SetResult(int rank, int starNumber, int killNum, int deathNum, float time, int skillcount, int mountCount)
    {
        WriteResult(rank, starNumber, killNum, deathNum, time, skillcount, mountCount);
        // Role and mount are recorded for daily tasks in every mode except None.
        if (GlobalData.gameModeType != GameModeType.None)
        {
            LoadingSaveData.GetInstance().dailyTaskSaveData.setUseRole_Game(CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().roleID);
            LoadingSaveData.GetInstance().dailyTaskSaveData.setUseMount_Game(CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<CharacterAttribute>().mountID);
        }
        if (GlobalData.gameModeType == GameModeType.Level)
        {
            LevelEndStat.instance.StatResult(rank, starNumber, killNum, deathNum, time, skillcount, mountCount);
            WriteResult(rank, starNumber, killNum, deathNum, time, skillcount, mountCount);
        }
        else if (GlobalData.gameModeType == GameModeType.None)
        {
            NovicePractise.intance.GetEndEvent(35);
        }
    }

    public void ShowCountDown()
    {
        StartCoroutine("Countdown");
    }

    IEnumerator Countdown()
    {
        CountDownEffect temp = null;
        for (int i = 0; i < 10; i++)
        {
            temp = countDownPre.Spawn();
            temp.transform.SetParent(transform);
            temp.transform.localPosition = new Vector3(0f, 2.24f, 0f);
            // Shows 9 down to 0, one number per second, each placed 2.24 above this object.
            temp.NumValue = 9 - i;
            yield return new WaitForSeconds(1f);
        }
    }

    private void WriteResult(int rank, int starNumber, int killNum, int deathNum, float time, int skillcount, int mountCount)
    {
        // Records are appended under the app's persistent data folder, so they build up across
        // sessions.
        string path = Application.persistentDataPath + "/LDKP_Result.txt";
        System.Collections.Generic.List<string> strList = new System.Collections.Generic.List<string>();
        string str = null;
        str = "记录时间：" + System.DateTime.Now;
        strList.Add(str);
        if (GlobalData.gameModeType == GameModeType.Level)
        {
            str = "比赛模式：关卡模式";
        }
        else if (GlobalData.gameModeType == GameModeType.Normal)
        {
            str = "比赛模式：常规模式";
        }
        else if (GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            str = "比赛模式：天梯模式";
        }
        // For a mode other than the three above, str still holds the timestamp line, so that line
        // is added twice.
        strList.Add(str);
        str = "名次：第 " + rank + " 名";
        strList.Add(str);
        str = "星星数量：" + starNumber;
        strList.Add(str);
        str = "击杀数量：" + killNum;
        strList.Add(str);
        str = "死亡次数：" + deathNum;
        strList.Add(str);
        // Two decimals: a time of 83.456 is written as 83.46.
        str = "完成时间：" + time.ToString("F2");
        strList.Add(str);

        string[] neiRong = strList.ToArray();

        // Opening in append mode creates the file if it is missing, and the blank line separates
        // this record from earlier ones.
        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path, true, System.Text.Encoding.UTF8))
        {
            sw.WriteLine(string.Empty);  //加空行  
        }
        foreach (string str1 in neiRong)
        {
            // Each line reopens the file in append mode, so the lines land in order after the
            // blank line.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path, true, System.Text.Encoding.UTF8))
            {
                sw.WriteLine(str1);
            }
        }
    }
}
