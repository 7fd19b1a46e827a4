/// <summary>
/// 死亡状态：隐藏角色，等待复活
/// </summary>
public class Character_DeathState : State<Character>
{
    private static Character_DeathState instance;

    /// <summary>
    /// The instance is created on first use and shared by every character, because the class keeps
    /// no per-character fields.
    /// </summary>
    public static Character_DeathState Instance()
    {
        if (instance == null)
        {
            instance = new Character_DeathState();
        }
        return instance;
    }

    public override void Enter(Character entity)
    {
        // The state name is recorded on the character before DeathBegin runs.
        entity.ChangeState(StateName.DeathState);
        entity.DeathBegin();
    }
}
