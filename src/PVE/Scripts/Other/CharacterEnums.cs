/// <summary>
/// Enums shared by the character logic. Each Character_*State passes its StateName to
/// entity.ChangeState on Enter. TriggerType uses explicit, non-contiguous numbers. DeathStyle and
/// HeartStyle pick the clips in CharacterNormalAnim.
/// </summary>
public enum StateName
{
    ReadyState,
    RunState,
    JumpOnceState,
    JumpTwiceState,
    FallState,
    DeathState
}

public enum StateStyle
{
    Normal,
    Impact,
    Skate,
    Tied
}

//reqTriggerEvent / reqTriggerRoomEvent 的事件号，与 KBEPVP.onTriggerEvent/onTriggerRoomEvent 一致
public enum TriggerType
{
    RUN = 2,
    DEAD = 5,
    REBORN = 6,
    HEART = 7,
    FINISH = 13
}

public enum DeathStyle
{
    Hit,
    Physical,
    FallDown,
    OutScreen,
    Boom,
    Fire,
    Mine,
    Nail,
    NailBack,
    NailFont,
    Catch,
    Kaqiu,
    LaunchBack,
    Blowfly,
    Quake,
    Sheel,
    Smashed,
    Through,
    CrashedBlood
}

public enum HeartStyle
{
    /// <summary>
    /// Null is 0, the default. Character_RunState plays SetToHeartedAnimation instead of running
    /// for any other value.
    /// </summary>
    Null,
    Electric,
    Wool,
    Slid,
    GoBack,
    Bubble,
    Leafattack,
    Silentmagic,
    Glue
}
