/*
 * Holds the race setup for one checkpoint: map blocks and length, competition goals, and per-racer
 * appearance and speed lists, all collected into a Unity asset list. The parameterless constructor
 * creates most lists empty for inspector editing. The string constructor fills only the map, the
 * computer count, the minor goals and the level computer entries, and leaves the other lists null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CheckPointDataInfo : ScriptableObject
{
	public List<CheckPointData> checkPointData;
}


[Serializable]
public class CheckPointData
{
	public List<string> mapBlock;

	public float mapLength;

	public MainCompetitionType mainCompetitionType;

	public List<float> mainCompetitionTypeCondition;

	public List<MinorCompetitionType> minorCompetitionType;

	public List<float> minorCompetitionTypeCondition;

	public List<bool> isUpper;

	public int computerNumbers;

	public List<BaseCharacterID> roleID;

	public List<NPCID> npc;

	public List<string> roleName;

	public List<ClothID> clothID;

	public List<FaceAccessoryID> faceAccessoryID;

	public List<HeadAccessoryID> headAccessoryID;

	public List<ExhaustAccessoryID> exhaustAccessoryID;

	public List<MOUNTID> mountID;

	public List<int> characterID;

	public List<int> roleLevel;

	public List<int> mountLevel;

	public List<float> averageSpeed;

	public List<float> rangeSpeed;

	public List<float> fallMeetDistance;

	public List<float> exceedMeetDistance;

	public List<Chance> chance;

	public List<int> playerLevel;

	public List<int> jumpLevel;

	public List<LevelComputers> levelComputers;

	public CheckPointData()
	{
		this.mapBlock = new List<string>();
		this.mainCompetitionTypeCondition = new List<float>();
		this.minorCompetitionType = new List<MinorCompetitionType>();
		this.minorCompetitionTypeCondition = new List<float>();
		this.roleID = new List<BaseCharacterID>();
		this.npc = new List<NPCID>();
		this.clothID = new List<ClothID>();
		this.faceAccessoryID = new List<FaceAccessoryID>();
		this.headAccessoryID = new List<HeadAccessoryID>();
		this.mountID = new List<MOUNTID>();
		this.characterID = new List<int>();
		this.roleLevel = new List<int>();
		this.mountLevel = new List<int>();
		this.averageSpeed = new List<float>();
		this.rangeSpeed = new List<float>();
		this.fallMeetDistance = new List<float>();
		this.exceedMeetDistance = new List<float>();
		this.chance = new List<Chance>();
		this.playerLevel = new List<int>();
		this.jumpLevel = new List<int>();
	}

	public CheckPointData(string str, string[] strs)
	{
		// Field 0 is skipped. Field 1 is the map length, field 2 is a semicolon list of block
		// names, and field 3 is the computer count.
		string[] array = str.Split(',');
		this.mapLength = float.Parse(array[1]);
		string[] array2 = array[2].Split(new char[]
		{
			';'
		});
		this.mapBlock = new List<string>();
		for (int i = 0; i < array2.Length; i++)
		{
			this.mapBlock.Add(array2[i]);
		}
		this.computerNumbers = int.Parse(array[3]);
		this.minorCompetitionTypeCondition = new List<float>();
		this.minorCompetitionType = new List<MinorCompetitionType>();
		this.isUpper = new List<bool>();
		// From field 4 on, the rest is read in triples chosen by j % 3: type, condition, then
		// isUpper. Fields 4, 5 and 6 holding an enum name, "10" and "true" add one entry to each
		// list. A trailing partial triple leaves the lists with different lengths.
		for (int j = 4; j < array.Length; j++)
		{
			if (j % 3 == 1)
			{
				this.minorCompetitionType.Add((MinorCompetitionType)((int)Enum.Parse(typeof(MinorCompetitionType), array[j])));
			}
			else if (j % 3 == 2)
			{
				this.minorCompetitionTypeCondition.Add(float.Parse(array[j]));
			}
			else
			{
				this.isUpper.Add(bool.Parse(array[j]));
			}
		}
		this.levelComputers = new List<LevelComputers>();
		// strs[0] is skipped, and each later line becomes one LevelComputers entry.
		for (int k = 1; k < strs.Length; k++)
		{
			LevelComputers item = new LevelComputers(strs[k]);
			this.levelComputers.Add(item);
		}
	}

	/// <summary>
	/// Splits on commas and converts each piece. Enum types go through Enum.Parse by name and all
	/// others through Convert.ChangeType, so "1,2,3" as int gives [1, 2, 3]. Any piece that cannot
	/// be parsed throws.
	/// </summary>
	private List<T> SetType<T>(string str)
	{
		List<T> list = new List<T>();
		string[] array = str.Split(new char[]
		{
			','
		});
		for (int i = 0; i < array.Length; i++)
		{
			if (typeof(T).IsEnum)
			{
				list.Add((T)((object)Enum.Parse(typeof(T), array[i])));
			}
			else
			{
				list.Add((T)((object)Convert.ChangeType(array[i], typeof(T))));
			}
		}
		return list;
	}
}
