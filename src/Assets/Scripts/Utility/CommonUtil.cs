/*
 * Date and enum helpers: Unix seconds from a DateTime after converting it to UTC, and the number
 * of values in an enum type.
 */
using System;

public static class CommonUtil
{
    /// <summary>
    /// 时间转时间戳（秒）
    /// </summary>
    public static int ConvertDateTimeInt(DateTime time)
    {
        return (int)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    /// <summary>
    /// 枚举的值的个数
    /// </summary>
    public static int GetEnumTotleCount(Type enumType)
    {
        // GetValues returns one entry per member, so members sharing a value are each counted.
        return Enum.GetValues(enumType).Length;
    }
}
