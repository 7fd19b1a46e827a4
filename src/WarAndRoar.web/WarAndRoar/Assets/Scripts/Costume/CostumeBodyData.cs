/*
 * Describes one body costume: its ID, display texts, purchase price, bonus attributes and sex.
 * Entries are either set in the inspector or built from one comma-separated data row, and
 * CostumeBodyDataInfo is the ScriptableObject asset that holds the list of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CostumeBodyDataInfo : ScriptableObject
{
    public List<CostumeBodyData> costumeBodyData;//衣服数据接口
}
[System.Serializable]
public class CostumeBodyData
{
    [Header("衣服编号")]
    [SerializeField]
    public ClothID bodyAccessoryID;//身体皮肤编号

    [Header("名称")]
    [SerializeField]
    public string name;            //名称
    [Header("获取来源")]
    [SerializeField]
    public string GetType;         //获取来源
    [Header("购买货币种类")]
    [SerializeField]
    public CurrencyType currencyType; //购买货币种类
    [Header("购买货币数目")]
    [SerializeField]
    public int currencyNumber;     //购买货币的数目
    [Header("加成属性种类")]
    [SerializeField]
    public List<AttributeBounsType> attributeType;   //加成属性种类
    [Header("加成属性")]
    [SerializeField]
    public List<float> attribute;  //加成属性值
    [Header("介绍")]
    [SerializeField]
    public string introduce;       //介绍
    [Header("属性介绍")]
    [SerializeField]
    public string attributeTypeStr; //属性介绍
    [SerializeField]
    [Header("性别")]
    public int sex;

    /// <summary>
    /// Reads fields 1 to 10 of the row and never reads field 0, so a row needs at least 11 fields
    /// or indexing throws. An enum name, integer or float that fails to parse throws and stops
    /// construction.
    /// </summary>
    public CostumeBodyData(string str)
    {
        string[] p = str.Split(',');
        bodyAccessoryID = (ClothID)Enum.Parse(typeof(ClothID), p[1]);
        name = p[2];
        GetType = p[3];
        //CurrencyType
        currencyType = (CurrencyType)Enum.Parse(typeof(CurrencyType), p[4]);
        currencyNumber = int.Parse(p[5]);

        //attributeType
        string[] m = p[6].Split(';');
        // Field 6 holds bonus types and field 7 their values, each split on ';' into its own list,
        // so 'a;b' with '0.5;2' gives two types paired by index with 0.5 and 2. An empty field
        // still yields one empty item, which the parse rejects.
        string[] k = p[7].Split(';');
        attributeType = new List<AttributeBounsType>();
        attribute = new List<float>();
        for (int i = 0; i < m.Length; i++)
        {
            attributeType.Add((AttributeBounsType)Enum.Parse(typeof(AttributeBounsType), m[i]));
        }

        for (int i = 0; i < k.Length; i++)
        {
            attribute.Add(float.Parse(k[i]));
        }
        introduce = p[8];
        attributeTypeStr = p[9];
        sex = int.Parse(p[10]);
    }

}
