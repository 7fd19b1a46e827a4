/// <summary>
/// An empty class with no members, state or behaviour.
/// </summary>
public class BattleSystem
{
}
