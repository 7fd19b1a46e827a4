//活动任务状态，数值与完成状态图 GetAwardState_n 一致
public enum PrmTaskState
{
    InProgress = -1,
    CompleteNoGet = 0,
    CompleteGot = 1
}
