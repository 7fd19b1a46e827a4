/// <summary>
/// 下落状态：离开地面往下掉（复活、解除坐骑后也从这里落地）
/// </summary>
public class Character_DownState : State<Character>
{
    private static Character_DownState instance;

    public static Character_DownState Instance()
    {
        if (instance == null)
        {
            instance = new Character_DownState();
        }
        return instance;
    }

    /// <summary>
    /// Character_RunState counts an entry coming from this state as a landing and plays the soft
    /// end-jump clip.
    /// </summary>
    public override void Enter(Character entity)
    {
        entity.ChangeState(StateName.FallState);
        // The clip depends on the current anim set: the impact and tied sets use their jump clips,
        // the skate set the board, and the pet set the mounted pose.
        entity.GetCharacterAnim().SetToFallAnimation(entity.CacheGameObject);
    }
}
