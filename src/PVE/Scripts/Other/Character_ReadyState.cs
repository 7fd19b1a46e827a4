/// <summary>
/// 准备状态：站在起跑线上
/// </summary>
public class Character_ReadyState : State<Character>
{
    private static Character_ReadyState instance;

    /// <summary>
    /// The instance is created on first use and shared by every character, because the state keeps
    /// no per-character fields.
    /// </summary>
    public static Character_ReadyState Instance()
    {
        if (instance == null)
        {
            instance = new Character_ReadyState();
        }
        return instance;
    }

    public override void Enter(Character entity)
    {
        // This is Character's ChangeState, which takes a StateName. It is not the state machine's
        // ChangeState, which takes a State.
        entity.ChangeState(StateName.ReadyState);
        entity.GetCharacterAnim().SetAnimationToIdle(entity.CacheGameObject);
    }
}
