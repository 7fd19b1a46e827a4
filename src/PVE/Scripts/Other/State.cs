/// <summary>
/// 状态基类：进入、每帧执行、退出、处理消息
/// </summary>
public abstract class State<T>
{
    public virtual void Enter(T entity)
    {
    }

    public virtual void Execute(T entity)
    {
    }

    public virtual void Exit(T entity)
    {
    }

    /// <summary>
    /// Returning false passes the telegram on, and StateMachine then offers it to the global state.
    /// </summary>
    public virtual bool OnMessage(T entity, Telegram telegram)
    {
        return false;
    }
}
