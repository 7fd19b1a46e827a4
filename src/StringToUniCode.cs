/// <summary>
/// Both extensions return their argument unchanged, so a null receiver gives null back without
/// throwing.
/// </summary>
public static class StringToUniCode
{
    /// <summary>
    /// 返回原字符串
    /// </summary>
    /// <param name="str">源字符串</param>
    /// <returns>源字符串</returns>
    public static string ToUnicodeString(this string str)
    {
        return str;
    }

    /// <summary>
    /// 返回原字符串
    /// </summary>
    /// <param name="str">源字符串</param>
    /// <returns>源字符串</returns>
    public static string FromUnicodeString(this string str)
    {
        return str;
    }
}
