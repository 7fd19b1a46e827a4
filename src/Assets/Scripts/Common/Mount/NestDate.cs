/*
 * Parses comma-separated configuration rows into nest definitions and mount skill chance tables.
 * Each row parser skips its first column, and FloatData also skips the first row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NestDate
{
    public string name;
    public string introduce;
    public CurrencyType currency;
    public int price;
    public float time;
    public CurrencyType hatchCcurrency;
    public int hatchPrice;
    public CurrencyType soldCcurrency;
    public float soldPrice;
    public List<MOUNTID> mount;
    public string petPieceType;
    public float mountSoldPriceMinOfFront;
    public float mountSoldPriceMaxOfFront;
    public float mountSoldPriceMinOfBehind;
    public float mountSoldPriceMaxOfBehind;


    /// <summary>
    /// Copies only price, time and soldPrice; every other field keeps its default of null or zero.
    /// </summary>
    public NestDate(NestDate nest)
    {
        this.price = nest.price;
        this.time = nest.time;
        this.soldPrice = nest.soldPrice;
    }

    public NestDate() { }
    /// <summary>
    /// Column layout: 1 name, 2 introduction, 3-4 purchase currency and price, 5 time, 6-7 hatch
    /// currency and price, 8-9 sale currency and price, 10 mount ids separated by ';'. For example,
    /// "3;5" gives [(MOUNTID)3, (MOUNTID)5]. The mountSoldPrice fields and petPieceType are not
    /// filled here.
    /// </summary>
    public NestDate(string str)
    {
        string[] strArray = str.Split(',');
        name = strArray[1];
        introduce = strArray[2];
        currency = (CurrencyType)Enum.Parse(typeof(CurrencyType), strArray[3]);
        price = int.Parse(strArray[4]);
        time = float.Parse(strArray[5]);
        hatchCcurrency = (CurrencyType)Enum.Parse(typeof(CurrencyType), strArray[6]);
        hatchPrice = int.Parse(strArray[7]);
        soldCcurrency = (CurrencyType)Enum.Parse(typeof(CurrencyType), strArray[8]);
        soldPrice = float.Parse(strArray[9]);
        string[] strArray2 = strArray[10].Split(';');
        mount = new List<MOUNTID>();
        for (var z = 0; z < strArray2.Length; z++)
        {
            mount.Add((MOUNTID)int.Parse(strArray2[z]));
        }
    }
}

//坐骑技能机率
public class FloatData
{
    public List<FloatSkillChance> floatData;

    public FloatData()
    {
        floatData = new List<FloatSkillChance>();
    }

    /// <summary>
    /// Skips str[0]; each later row becomes one FloatSkillChance.
    /// </summary>
    public FloatData(string[] str)
    {
        floatData = new List<FloatSkillChance>();

        for (int i = 1; i < str.Length; i++)
        {
            FloatSkillChance _data = new FloatSkillChance(str[i]);
            floatData.Add(_data);
        }
    }
}

public class FloatSkillChance
{
    public List<float> data;

    public FloatSkillChance()
    {
        data = new List<float>();
    }

    /// <summary>
    /// Skips column 0 and parses the rest as floats, e.g. "x,0.5,0.3" yields [0.5, 0.3].
    /// </summary>
    public FloatSkillChance(string str)
    {
        data = new List<float>();
        string[] strArray = str.Split(',');
        for (int i = 1; i < strArray.Length; i++)
        {
            data.Add(float.Parse(strArray[i]));
        }
    }

    /// <summary>

    /// 获取所有机率(i个技能)的总和值
    /// </summary>
    /// <param name="num">技能个数</param>
    public float GetTotalChance(int num)
    {
        float sum = 0f;
        for (int i = 0; i < data.Count; i++)
        {
            sum += data[i];
        }
        return sum;
    }
}
