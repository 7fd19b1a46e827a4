/*
 * Builds a mount's per-level list from table lines, skipping the header so index 0 is the first
 * data row.
 */
using System.Collections.Generic;

//一种坐骑的各级配置：表的首行为表头，其后第 i 行为第 i 级
public class MountLevel
{
    public List<MountBean> mountLevel = new List<MountBean>();

    public MountLevel(string[] lines)
    {
        for (int i = 1; i < lines.Length; i++)
        {
            mountLevel.Add(new MountBean(lines[i]));
        }
    }
}
