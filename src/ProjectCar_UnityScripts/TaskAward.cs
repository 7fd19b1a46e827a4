//任务奖励：货币种类和数量
public class TaskAward
{
    public CurrencyType currency;
    /// <summary>
    /// The amount in units of currency. Nothing here checks that it is positive.
    /// </summary>
    public int num;
}
