//UIScene 的界面序号、角色界面的子面板序号、各功能消耗的体力
public enum UISceneEnum
{
    CharacterPanel = 1
}

public enum CharacterSenceType
{
    /// <summary>
    /// Explicit values keep these numbers fixed even if members are added or reordered.
    /// </summary>
    ClothesExchange = 2,
    PetExchange = 3
}

public static class SenceType
{
    public const int Competition = 6;
}

public static class FunctionType
{
    public const int Level = 3;
}
