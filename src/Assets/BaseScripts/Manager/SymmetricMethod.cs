/*
 * Turns an ID into a short base-34 code: XOR with a fixed key, clear the sign bit, emit digits
 * most-significant first, then left-pad to six characters.
 */
using System;
using System.Text;

/// <summary>
/// 把数据库 ID 加密成一个短字符串（游客名用）；同一个 ID 总得到同一个字符串，不同 ID 不同
/// </summary>
public static class SymmetricMethod
{
    private const string Chars = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";
    private const long Key = 0x5A3C96;

    public static string EncryptID(long id)
    {
        long v = (id ^ Key) & long.MaxValue;
        StringBuilder sb = new StringBuilder();
        do
        {
            sb.Insert(0, Chars[(int)(v % Chars.Length)]);
            v /= Chars.Length;
        }
        while (v > 0);
        return sb.ToString().PadLeft(6, Chars[0]);
    }
}
