/*
 * A Unity asset that wraps a serializable list of BattleData records.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

[Serializable]
public class BattleDataInfo : ScriptableObject
{
	[SerializeField]
	public List<BattleData> dailyTaskData;
}
