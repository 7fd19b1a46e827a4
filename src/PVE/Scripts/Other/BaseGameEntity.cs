/// <summary>
/// 游戏实体基类：带编号，可接收消息
/// </summary>
public class BaseGameEntity : BaseBehaviour
{
    /// <summary>
    /// -1 means no ID has been assigned, and IDCancle sets it back to -1.
    /// </summary>
    private int id = -1;

    public int ID { get { return id; } }

    public void SetID(int value)
    {
        id = value;
    }

    public void IDCancle()
    {
        id = -1;
    }

    /// <summary>
    /// By default every telegram goes unhandled, because this returns false.
    /// </summary>
    public virtual bool HandleMessage(Telegram telegram)
    {
        return false;
    }
}
