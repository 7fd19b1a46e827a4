/// <summary>
/// 跑步状态：起跑或落地后在地面上跑
/// </summary>
public class Character_RunState : State<Character>
{
    private static Character_RunState instance;

    public static Character_RunState Instance()
    {
        if (instance == null)
        {
            instance = new Character_RunState();
        }
        return instance;
    }

    public override void Enter(Character entity)
    {
        entity.ChangeState(StateName.RunState);
        // While a HeartStyle is active, the hurt animation replaces running, and the landing check
        // below is skipped.
        if (entity.heartStyle != HeartStyle.Null)
        {
            entity.GetCharacterAnim().SetToHeartedAnimation(entity.CacheGameObject, entity.heartStyle);
            return;
        }
        // PreviousState is the state just exited, because SetCurrentState stores it before calling
        // Enter. From JumpOne, JumpTwo or Down this gives isStarRun false and isSoftfall true.
        // From Ready, for example, the two flags are reversed.
        State<Character> from = entity.GetFSM().PreviousState();
        bool landing = from == Character_JumpOneState.Instance() || from == Character_JumpTwoState.Instance() || from == Character_DownState.Instance();
        entity.GetCharacterAnim().SetToRunAnimation(entity.CacheGameObject, !landing, landing);
    }
}
