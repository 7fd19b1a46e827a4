/// <summary>
/// 有限状态机：当前、上一个和全局状态
/// </summary>
public class StateMachine<T>
{
    private T owner;
    private State<T> currentState;
    private State<T> previousState;
    private State<T> globalState;

    public StateMachine(T owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Holds the state that the last SetCurrentState exited. It is null until the second
    /// transition.
    /// </summary>
    public State<T> PreviousState() { return previousState; }

    /// <summary>
    /// 切换到状态s（s为当前状态时也重新进入）
    /// </summary>
    public void SetCurrentState(State<T> s)
    {
        // The old state is saved before Exit and Enter run, so that Enter can see where it came
        // from, as Character_RunState does.
        previousState = currentState;
        if (currentState != null)
        {
            currentState.Exit(owner);
        }
        currentState = s;
        // s must not be null, because Enter is called on it directly.
        currentState.Enter(owner);
    }

    public void SetGlobalStateState(State<T> s)
    {
        globalState = s;
        globalState.Enter(owner);
    }

    /// <summary>
    /// 切换到状态s，已在s中则不变
    /// </summary>
    public void ChangeState(State<T> s)
    {
        // This is a reference comparison. Asking for the current singleton state again runs no
        // Exit or Enter and leaves previousState unchanged.
        if (s != currentState)
        {
            SetCurrentState(s);
        }
    }

    public void SMUpdate()
    {
        // The global state executes first on every update, then the current state.
        if (globalState != null)
        {
            globalState.Execute(owner);
        }
        if (currentState != null)
        {
            currentState.Execute(owner);
        }
    }

    public bool HandleMessage(Telegram telegram)
    {
        // The current state gets the telegram first. The global state sees it only if the current
        // state returns false.
        if (currentState != null && currentState.OnMessage(owner, telegram))
        {
            return true;
        }
        return globalState != null && globalState.OnMessage(owner, telegram);
    }
}
