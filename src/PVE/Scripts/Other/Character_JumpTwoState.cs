/// <summary>
/// 二段跳状态：此状态下不能再跳
/// </summary>
public class Character_JumpTwoState : State<Character>
{
    private static Character_JumpTwoState instance;

    public static Character_JumpTwoState Instance()
    {
        if (instance == null)
        {
            instance = new Character_JumpTwoState();
        }
        return instance;
    }

    public override void Enter(Character entity)
    {
        entity.ChangeState(StateName.JumpTwiceState);
        // true selects the double-jump start clip. The skate, pet and tied sets ignore the flag
        // and play their single jump pose instead.
        entity.GetCharacterAnim().SetToJumpAnimation(entity.CacheGameObject, true);
    }
}
