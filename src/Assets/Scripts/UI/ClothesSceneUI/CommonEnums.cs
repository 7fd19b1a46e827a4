/// <summary>
/// Nested enums for costume gender and the costume kind passed when saving.
/// </summary>
public static class CommonEnums
{
    //服装适用性别（配置表第 10 列）
    public enum Sex
    {
        Both,
        Male,
        Female,
        Robot
    }

    //CharacterShow.SaveChange 的服装种类
    public enum ShowType
    {
        Clothe = 2
    }
}
