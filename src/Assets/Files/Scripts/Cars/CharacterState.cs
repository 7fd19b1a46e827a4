/// <summary>
/// Race-progress states of a character, with mounted variants of racing and respawning.
/// </summary>
public enum CharacterState
{
    waitingToRace,
    racing,
    respawning,
    mountedRacing,
    mountedRespawning,
    finishedRace
}
