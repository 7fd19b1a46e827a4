/*
 * Two data holders: an asset listing mount level data, and mount info parsed from one
 * comma-separated row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MountDateInfo : ScriptableObject
{
    public List<MountLevel> mountData;
}

public class MountInfoData
{
    public MOUNTID MountID;
    public string Name;
    public string Introduce;

    /// <summary>
    /// Column 0 is ignored; column 1 is a MOUNTID name or number, and columns 2 and 3 hold the name
    /// and description.
    /// </summary>
    public MountInfoData(string dataStr)
    {
        string[] s = dataStr.Split(',');
        MountID = (MOUNTID)Enum.Parse(typeof(MOUNTID), s[1]);
        Name = s[2];
        Introduce = s[3];
    }
}
