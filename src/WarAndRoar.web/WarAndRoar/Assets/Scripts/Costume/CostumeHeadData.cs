/*
 * Describes one head accessory with its ID, name, source text, price, bonus attributes and
 * descriptions. It is filled in the inspector or parsed from a comma-separated row, and
 * CostumeHeadDataInfo is the ScriptableObject asset listing all entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CostumeHeadDataInfo : ScriptableObject
{
    public List<CostumeHeadData> costumeHeadData;//帽子数据接口
}
[System.Serializable]
public class CostumeHeadData
{
    [Header("帽子编号")]
    [SerializeField]
    public HeadAccessoryID headAccessoryID;
    [Header("名称")]
    [SerializeField]
    public string name;//名称
    [Header("获取来源")]
    [SerializeField]
    public string GetType;//获取来源
    [Header("购买货币种类")]
    [SerializeField]
    public CurrencyType currencyType;//购买货币种类
    [Header("购买货币数目")]
    [SerializeField]
    public int currencyNumber;//购买货币的数目
    [Header("加成属性种类")]
    [SerializeField]
    public List<AttributeBounsType> attributeType;//加成属性
    [Header("加成属性")]
    [SerializeField]
    public List<float> attribute;//加成属性值	
    [Header("介绍")]
    [SerializeField]
    public string introduce;
    [Header("属性介绍")]
    [SerializeField]
    public string attributeTypeStr;
    /// <summary>
    /// Reads fields 1 to 9 and skips field 0. A missing field, an unknown enum name or a bad number
    /// throws, and no partly built entry is returned.
    /// </summary>
    public CostumeHeadData(string str)
    {
        string[] p = str.Split(',');
        headAccessoryID = (HeadAccessoryID)Enum.Parse(typeof(HeadAccessoryID), p[1]);
        name = p[2];
        GetType = p[3];
        //CurrencyType
        currencyType = (CurrencyType)Enum.Parse(typeof(CurrencyType), p[4]);
        currencyNumber = int.Parse(p[5]);

        //attributeType
        string[] m = p[6].Split(';');
        string[] k = p[7].Split(';');
        attributeType = new List<AttributeBounsType>();
        attribute = new List<float>();
        for (int i = 0; i < m.Length; i++)
        {
            attributeType.Add((AttributeBounsType)Enum.Parse(typeof(AttributeBounsType), m[i]));
        }

        for (int i = 0; i < k.Length; i++)
        {
            // Values are parsed with the invariant culture, so '0.25' reads as 0.25 whatever the
            // device locale is.
            attribute.Add(float.Parse(k[i], System.Globalization.CultureInfo.InvariantCulture));
        }
        introduce = p[8];
        attributeTypeStr = p[9];
    }
}
