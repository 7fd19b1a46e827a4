/// <summary>
/// 全局状态：任何状态下都执行，目前没有共同的处理
/// </summary>
public class Character_GloballState : State<Character>
{
    private static Character_GloballState instance;

    /// <summary>
    /// No State method is overridden, so Enter and Execute do nothing and OnMessage returns false.
    /// One instance serves every character.
    /// </summary>
    public static Character_GloballState Instance()
    {
        if (instance == null)
        {
            instance = new Character_GloballState();
        }
        return instance;
    }
}
