/*
 * Holds a suit number with bonus types and values paired by index. It has no text parser, so
 * entries come from the inspector or the ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
[Serializable]
public class CostumeSuitDataInfo : ScriptableObject
{
    public List<CostumeSuitData> costumeHeadData;
}

[System.Serializable]
public class CostumeSuitData
{
    [Header("套装编号")]
    [SerializeField]
    public int number;
    [Header("加成属性种类")]
    [SerializeField]
    public List<AttributeBounsType> attributeType;
    [Header("加成属性")]
    [SerializeField]
    public List<float> attribute;
}
