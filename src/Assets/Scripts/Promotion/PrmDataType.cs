//按 int 传给 PrmDataSystem.TriggerPrmDataUpdate 的活动种类
public static class PrmDataType
{
    public const int GetFirstPlace_PVP = 5;
}
