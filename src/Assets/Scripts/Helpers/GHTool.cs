/*
 * Splits one CSV row into fields in a single pass. Each lone quote toggles a quoted flag, and a
 * doubled quote inside quotes becomes one literal quote. Commas split fields only outside quotes.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 解析 CSV 的一行：逗号分隔，双引号内的逗号不分隔，"" 表示一个引号
/// </summary>
public static class GHTool
{
    public static string[] ParseRow(string row)
    {
        List<string> items = new List<string>();
        StringBuilder item = new StringBuilder();
        bool quoted = false;
        row = row.TrimEnd('\r', '\n');
        for (int i = 0; i < row.Length; i++)
        {
            char c = row[i];
            if (c == '"')
            {
                // Example: a,"b,""c""" yields a and b,"c". An empty row yields one empty field.
                if (quoted && i + 1 < row.Length && row[i + 1] == '"')
                {
                    item.Append('"');
                    i++;
                }
                else
                {
                    quoted = !quoted;
                }
            }
            else if (c == ',' && !quoted)
            {
                items.Add(item.ToString());
                item.Length = 0;
            }
            else
            {
                item.Append(c);
            }
        }
        items.Add(item.ToString());
        return items.ToArray();
    }
}
