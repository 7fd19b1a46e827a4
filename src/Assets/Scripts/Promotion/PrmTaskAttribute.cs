/*
 * Serializable data for one activity task row: its values, state and rewards.
 */
using System.Collections.Generic;

//活动任务条的数据
[System.Serializable]
public class PrmTaskAttribute
{
    public string taskName;
    public float curValue;
    public float targetValue;
    public float progessValue;
    public PrmTaskState completeState;
    public List<Award> awardList = new List<Award>();
}
