/*
 * Describes one exhaust accessory: its ID, whether it shows while jumping, display texts, price,
 * bonus attributes and a start position. Entries are filled in the inspector or parsed from a
 * comma-separated row, and CostumeExhaustDataInfo is the ScriptableObject asset that lists them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CostumeExhaustDataInfo : ScriptableObject
{
    public List<CostumeExhaustData> costumeExhaustData;//尾气数据接口
}
[System.Serializable]
public class CostumeExhaustData
{


    [Header("尾气编号")]
    [SerializeField]
    public ExhaustAccessoryID exhaustAccessoryID;
    [Header("是否跳跃显示")]
    [SerializeField]
    public bool appear;
    [Header("名称")]
    [SerializeField]
    public string name;//名称
    [Header("获取来源")]
    [SerializeField]
    public string GetType; //获取途径
    [Header("购买货币种类")]
    [SerializeField]
    public CurrencyType currencyType;//购买货币的种类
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
    public Vector3 inital_pos;

    /// <summary>
    /// Skips field 0 and reads fields 1 to 11, one more than the other costume rows because of the
    /// flag at field 2. bool.Parse accepts that flag as 'true' or 'false' in any letter case and
    /// throws on anything else.
    /// </summary>
    public CostumeExhaustData(string str)
    {
        string[] p = str.Split(',');
        exhaustAccessoryID = (ExhaustAccessoryID)Enum.Parse(typeof(ExhaustAccessoryID), p[1]);
        appear = bool.Parse(p[2]);
        name = p[3];
        GetType = p[4];
        //CurrencyType
        currencyType = (CurrencyType)Enum.Parse(typeof(CurrencyType), p[5]);
        currencyNumber = int.Parse(p[6]);

        //attributeType
        string[] m = p[7].Split(';');
        // Bonus types from field 7 and values from field 8 go into two separate lists, matched
        // only by their index.
        string[] k = p[8].Split(';');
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
        introduce = p[9];
        attributeTypeStr = p[10];
        // The position text is converted through the KBEMgr singleton, so a row can only be parsed
        // once that singleton and its tomato member exist.
        inital_pos = MonoSingleton<KBEMgr>.Instance.tomato.StringToPos(p[11]);
        
    }
}
