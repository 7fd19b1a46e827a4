/*
 * Stateless instance helpers.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 常用小工具：随机数、坐标与字符串互转、文字换行
/// </summary>
public class TomatoTools
{
    /// <summary>
    /// [min, max) 的随机整数
    /// </summary>
    public int GetIntRandom(int min, int max)
    {
        // Unity's int Range excludes max, so (1, 4) yields 1 to 3. The float overload below
        // includes both ends.
        return Random.Range(min, max);
    }

    public float GetFloatRandom(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// 坐标转字符串 "x_y_z"（不含逗号，可放进以逗号分隔的参数里）
    /// </summary>
    public string PosToString(Vector3 pos)
    {
        return pos.x + "_" + pos.y + "_" + pos.z;
    }

    public Vector3 StringToPos(string str)
    {
        string[] p = str.Split('_');
        // Expects exactly the x_y_z form that PosToString writes. Input with fewer than three
        // parts throws.
        return new Vector3(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2]));
    }

    /// <summary>
    /// 每 length 个字插入一个换行
    /// </summary>
    public string TextDeal(string text, int length)
    {
        StringBuilder sb = new StringBuilder();
        int count = 0;
        // Existing newlines are removed first, then a break goes before every length-th character.
        // For example, "abcde" with length 2 becomes "ab\ncd\ne".
        foreach (char c in text.Replace("\n", ""))
        {
            if (count == length)
            {
                sb.Append('\n');
                count = 0;
            }
            sb.Append(c);
            count++;
        }
        return sb.ToString();
    }
}
