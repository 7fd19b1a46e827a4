/*
 * Groups one character's per-level data rows, each parsed from a line of text.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class RoleID
{
    [SerializeField]
    public List<RoleDataManager> roleData;

    public RoleID()
    {
        roleData = new List<RoleDataManager>();
    }

    public RoleID(string[] str)
    {
        roleData = new List<RoleDataManager>();

        // Reads str[1] through the last element and skips only str[0], so 5 lines give 4 entries.
        for (int i = 0; i < str.Length - 1; i++)  //最后一行为空，str.length-1
        {
            RoleDataManager _data = new RoleDataManager(str[i + 1]);
            roleData.Add(_data);
        }
    }
}
