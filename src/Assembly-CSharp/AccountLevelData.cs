/*
 * Describes one account level row, which can be edited in the Unity inspector or built from a
 * comma-separated table line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AccountLevelData
{
	[Header("账号等级"), SerializeField]
	public int level;
	[Header("升级经验"), SerializeField]
	public float exp;
	[Header("金币加成"), SerializeField]
	public float glodBouns;
	[Header("体力上限"), SerializeField]
	public int physicalLimit;
	[Header("每个人物货币种类"), SerializeField]
	public List<CurrencyType> currencyTypes;
	[Header("每个人物货币数目"), SerializeField]
	public List<int> currencyNumber;

	public AccountLevelData()
	{
	}

	/// <summary>
	/// The fields are level, exp, gold bonus and energy cap, followed by alternating currency names
	/// and counts. For example, "3,200,1.1,60,Coin,100,Diamonds,5" gives types [Coin, Diamonds] and
	/// counts [100, 5]. With only four fields, both lists stay null.
	/// </summary>
	public AccountLevelData(string str)
	{
		string[] array = str.Split(',');
		this.level = int.Parse(array[0]);
		this.exp = float.Parse(array[1]);
		this.glodBouns = float.Parse(array[2]);
		this.physicalLimit = int.Parse(array[3]);
		int num = array.Length;
		if (num > 4)
		{
			this.currencyTypes = new List<CurrencyType>();
			this.currencyNumber = new List<int>();
			for (int i = 4; i < num; i++)
			{
				if (i % 2 == 0)
				{
					this.currencyTypes.Add((CurrencyType)((int)Enum.Parse(typeof(CurrencyType), array[i])));
				}
				else
				{
					this.currencyNumber.Add(int.Parse(array[i]));
				}
			}
		}
	}
}
