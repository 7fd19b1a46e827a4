/*
 * Encrypts text to Base64, or decrypts Base64 back to text, with DES run through a CryptoStream,
 * using UTF-8 for both the text and the key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES 加密/解密字符串（密钥的前 8 个字节同时作为 IV，结果为 Base64）
/// </summary>
public static class StringEncryption
{
    public static string EncryptDES(string str, string key)
    {
        byte[] data = Encoding.UTF8.GetBytes(str);
        return Convert.ToBase64String(Transform(data, key, true));
    }

    public static string DecryptDES(string str, string key)
    {
        byte[] data = Convert.FromBase64String(str);
        return Encoding.UTF8.GetString(Transform(data, key, false));
    }

    private static byte[] Transform(byte[] data, string key, bool encrypt)
    {
        // The key is padded with spaces or cut to 8 characters. Padding counts characters, so a
        // key with non-ASCII characters gives more than 8 bytes, and DES then throws.
        byte[] k = Encoding.UTF8.GetBytes(key.PadRight(8).Substring(0, 8));
        using (DES des = DES.Create())
        using (MemoryStream ms = new MemoryStream())
        {
            ICryptoTransform t = encrypt ? des.CreateEncryptor(k, k) : des.CreateDecryptor(k, k);
            // Disposing the CryptoStream writes the final padded block, so the stream is read only
            // after this block ends.
            using (CryptoStream cs = new CryptoStream(ms, t, CryptoStreamMode.Write))
            {
                cs.Write(data, 0, data.Length);
            }
            return ms.ToArray();
        }
    }
}
