/// <summary>
/// 一段跳状态
/// </summary>
public class Character_JumpOneState : State<Character>
{
    private static Character_JumpOneState instance;

    public static Character_JumpOneState Instance()
    {
        if (instance == null)
        {
            instance = new Character_JumpOneState();
        }
        return instance;
    }

    /// <summary>
    /// Entering from a run or ready state starts the first jump. A later Character_RunState entry
    /// from here counts as a landing.
    /// </summary>
    public override void Enter(Character entity)
    {
        entity.ChangeState(StateName.JumpOnceState);
        // false selects the single-jump start clip in CharacterNormalAnim.
        entity.GetCharacterAnim().SetToJumpAnimation(entity.CacheGameObject, false);
    }
}
