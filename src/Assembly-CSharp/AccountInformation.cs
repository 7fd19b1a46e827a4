/*
 * Keeps the signed-in player's account values in one lazily created shared instance, seeded from
 * KBEMgr when it is first built. Property setters are the write path: most dispatch a
 * ValueUpdateEventArgs through the base model, and many also push the new value to the server
 * through KBEMgr requests. The Gold, Diamonds, MountGoldenPieces and Physical setters take a
 * change to add rather than a new total, so a caller writes Gold = -50 to spend 50.
 * Comma-separated strings carry the same values in and out of save data and server property lists,
 * and each reader expects the field order that its matching writer produces.
 */
using System;
using System.Collections.Generic;
using KBEngine;
using MiniJSON;
using UnityEngine;

public class AccountInformation : BaseModel
{
	/// <summary>
	/// Shared instance. Clear nulls it, so the next GetInstance rebuilds it from the current KBEMgr
	/// values.
	/// </summary>
	private static AccountInformation mInstance;
	public long DBID;
	public string name;
	public string sex;
	public string city;
	public string headImg;
	public string signature;
	private int level;
	private float exp;
	private int gold;
	private int diamonds;
	private int physical;
	private int cupNum;
	/// <summary>
	/// Starts at 10000 and keeps that value until one of the Inti overloads or a save string
	/// replaces it.
	/// </summary>
	private int mountGoldenPieces = 10000;
	private int ticket_1000g;
	private int ticket_10d;
	private int vouchers_common;
	private int vouchers_senior;
	/// <summary>
	/// Stays null until an Inti overload builds it, so the piece accessors throw if they are called
	/// before then.
	/// </summary>
	private List<int> characterPieces;
	public int date_Y;
	public int date_M;
	public int date_D;
	public int date_H;
	public int date_m;
	public int date_S;
	private int diamonds_used;
	private int gold_used;
	private int diamonds_buy;
	private int manual;
	public int _isNewPlayer_practise = 1;
	private int _isNewPlayer_ui = 1;

	/// <summary>
	/// Each value is copied once. Later changes on the KBEMgr side are not seen until Clear is
	/// called and GetInstance runs again.
	/// </summary>
	public AccountInformation()
	{
		DBID = MonoSingleton<KBEMgr>.Instance.GetDBID();
		name = MonoSingleton<KBEMgr>.Instance.GetName();
		headImg = MonoSingleton<KBEMgr>.Instance.GetHeadImg();
		signature = MonoSingleton<KBEMgr>.Instance.GetSignature();
		gold = MonoSingleton<KBEMgr>.Instance.GetGold();
		diamonds = MonoSingleton<KBEMgr>.Instance.GetDiamond();
		level = MonoSingleton<KBEMgr>.Instance.GetLevel();
		exp = MonoSingleton<KBEMgr>.Instance.GetExp();
		physical = MonoSingleton<KBEMgr>.Instance.GetEnergy();
		Debug.Log("GetEnergy:" + MonoSingleton<KBEMgr>.Instance.GetEnergy());
	}

	public static bool hasInstance
	{
		get
		{
			return !(mInstance == null);
		}
	}

	public static AccountInformation GetInstance()
	{
		if (!hasInstance)
		{
			mInstance = new AccountInformation();
		}
		return mInstance;
	}

	public static void Clear()
	{
		mInstance = null;
	}

	public int isNewPlayer_practise
	{
		get
		{
			return this._isNewPlayer_practise;
		}
		set
		{
			this._isNewPlayer_practise = value;
		}
	}

	public int isNewPlayer_ui
	{
		get
		{
			return this._isNewPlayer_ui;
		}
		set
		{
			this._isNewPlayer_ui = value;
		}
	}

	public int Ticket_1000g
	{
		get
		{
			return ticket_1000g;
		}
		set
		{
			ticket_1000g = value;
			// This is slot 0 of the server property list. The other item setters use slots 1 to 5,
			// in the order Inti(List<object>) reads them back.
			MonoSingleton<KBEMgr>.Instance.reqUpdateHasPropInfo(0, ticket_1000g.ToString());
		}
	}

	public int Ticket_10d
	{
		get
		{
			return ticket_10d;
		}
		set
		{
			ticket_10d = value;
			MonoSingleton<KBEMgr>.Instance.reqUpdateHasPropInfo(1, ticket_10d.ToString());
		}
	}

	public int Vouchers_common
	{
		get
		{
			return vouchers_common;
		}
		set
		{
			vouchers_common = value;
			MonoSingleton<KBEMgr>.Instance.reqUpdateHasPropInfo(2, vouchers_common.ToString());
		}
	}

	public int Vouchers_senior
	{
		get
		{
			return vouchers_senior;
		}
		set
		{
			vouchers_senior = value;
			MonoSingleton<KBEMgr>.Instance.reqUpdateHasPropInfo(3, vouchers_senior.ToString());
		}
	}

	/// <summary>
	/// IDs are 1-based: ID 1 reads index 0, and an ID outside 1..Count throws.
	/// </summary>
	public int GetCharacterPiece(int characterID)
	{
		return characterPieces[characterID - 1];
	}

	public void SetCharacterPiece(int characterID, int value)
	{
		// An ID past the end is appended rather than placed at that index, so ID 7 on a four-entry
		// list becomes entry 5.
		if (characterID - 1 >= 0 && characterID - 1 < characterPieces.Count)
		{
			characterPieces[characterID - 1] = value;
		}
		else
		{
			characterPieces.Add(value);
		}
		// Sends the whole list as one comma string in slot 5; for example, [3,0,12] becomes
		// "3,0,12".
		string text = string.Empty;
		for (int i = 0; i < characterPieces.Count; i++)
		{
			text += characterPieces[i];
			if (i != characterPieces.Count - 1)
			{
				text += ",";
			}
		}
		MonoSingleton<KBEMgr>.Instance.reqUpdateHasPropInfo(5, text);
	}

	public int Physical
	{
		get
		{
			return physical;
		}
		set
		{
			// Adds rather than assigns. With 60 stored, Physical = -6 leaves 54 and reports 6 used
			// along with the new total.
			physical += value;
			MonoSingleton<KBEMgr>.Instance.reqUseEnergy(-value, physical);
		}
	}

	public int PvpCredit
	{
		get
		{
			return MonoSingleton<KBEMgr>.Instance.GetPvpCredit();
		}
	}

	public static int GetPvpCreditDan(int creditValue)
	{
		// The rank is 0..5, taken from 500-point bands shifted by 100. 1400 gives 1500/500 - 2 = 1
		// and 2400 gives 3. Every value below 1400 ends at 0, and values from 3400 up clamp to 5.
		int num = (creditValue + 100) / 500 - 2;
		if (num < 0)
		{
			num = 0;
		}
		else if (num > 5)
		{
			num = 5;
		}
		return num;
	}

	public static int GetPvpCreditDanLevel(int creditValue)
	{
		// For non-negative input, the step within a band counts down from 5 to 1. 1400 leaves
		// remainder 0 and gives 5; 1650 leaves 250, which is step 2, giving a result of 3.
		int num = (creditValue + 100) % 500 / 100;
		int result = 5 - num;
		return result;
	}

	public int CupNum
	{
		get
		{
			return cupNum;
		}
		set
		{
			cupNum = value;
		}
	}

	public int Diamonds_used
	{
		get
		{
			return diamonds_used;
		}
		set
		{
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "Diamonds_used";
			valueUpdateEventArgs.oldValue = diamonds_used;
			valueUpdateEventArgs.newValue = value;
			diamonds_used = value;
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int Gold_used
	{
		get
		{
			return gold_used;
		}
		set
		{
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "Gold_used";
			valueUpdateEventArgs.oldValue = gold_used;
			valueUpdateEventArgs.newValue = value;
			gold_used = value;
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int Diamonds_buy
	{
		get
		{
			return diamonds_buy;
		}
		set
		{
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "Diamonds_buy";
			valueUpdateEventArgs.oldValue = diamonds_buy;
			valueUpdateEventArgs.newValue = value;
			diamonds_buy = value;
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int Manual
	{
		get
		{
			return manual;
		}
		set
		{
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "ManualValue";
			// Passes no old or new value and leaves the stored field unchanged; only the key and
			// the deal flag reach listeners.
			valueUpdateEventArgs.deal = true;
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
		set
		{
			// Levels above the table size are ignored. A value equal to the count is accepted, and
			// the Exp setter treats that level as the cap.
			if (value > Singleton<LoadingResources>.Instance.accountLevelData.Count)
			{
				return;
			}
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "AccountLevel";
			valueUpdateEventArgs.oldValue = level;
			valueUpdateEventArgs.newValue = value;
			level = value;
			DispatchValueUpdateEvent(valueUpdateEventArgs);
			// Channel logins also report the new level to the SDK collectors.
			if (GlobalData.loadMode == LoginMode.Qudao)
			{
				MonoSingleton<TJSDK>.Instance.Collector.SetLevel(level);
				MonoSingleton<TJSDK>.Instance.YiJieSDK.SetData(level.ToString(), "1", "avater", "1", "world");
			}
		}
	}

	public float Exp
	{
		get
		{
			return exp;
		}
		set
		{
			// No experience is gained at the top level, so both the event and the server request
			// are skipped.
			if (level == Singleton<LoadingResources>.Instance.accountLevelData.Count)
			{
				return;
			}
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "AccountExp";
			valueUpdateEventArgs.oldValue = exp;
			// The assigned value is the amount gained. GetExp turns it into the new stored total
			// and may raise Level along the way.
			exp = GetExp(value);
			// Sends the gain and the resulting total, both truncated to int.
			MonoSingleton<KBEMgr>.Instance.reqAddExp((int)value, (int)exp);
			valueUpdateEventArgs.newValue = exp;
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int Gold
	{
		get
		{
			return gold;
		}
		set
		{
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "CoinValue";
			valueUpdateEventArgs.oldValue = gold;
			// A change that would go below zero is refused: gold stays as it is, newValue repeats
			// oldValue, and deal is true only in this case.
			if (gold + value >= 0)
			{
				gold += value;
				valueUpdateEventArgs.newValue = gold;
				MonoSingleton<KBEMgr>.Instance.reqUseGold(-value, gold);
				valueUpdateEventArgs.deal = false;
			}
			else
			{
				valueUpdateEventArgs.newValue = valueUpdateEventArgs.oldValue;
				valueUpdateEventArgs.deal = true;
			}
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int Diamonds
	{
		get
		{
			return diamonds;
		}
		set
		{
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "DiamondValue";
			valueUpdateEventArgs.oldValue = diamonds;
			valueUpdateEventArgs.newValue = diamonds + value;
			if (diamonds + value >= 0)
			{
				diamonds += value;
				valueUpdateEventArgs.newValue = diamonds;
				MonoSingleton<KBEMgr>.Instance.reqUseDiamond(-value, diamonds);
				valueUpdateEventArgs.deal = false;
				// Spending also grows Diamonds_used by the amount spent, which raises that
				// property's own update event.
				if (value < 0)
				{
					Diamonds_used -= value;
				}
			}
			else
			{
				valueUpdateEventArgs.newValue = valueUpdateEventArgs.oldValue;
				valueUpdateEventArgs.deal = true;
			}
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	public int MountGoldenPieces
	{
		get
		{
			return mountGoldenPieces;
		}
		set
		{
			ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
			valueUpdateEventArgs.key = "MountGoldenPieces";
			valueUpdateEventArgs.oldValue = mountGoldenPieces;
			valueUpdateEventArgs.newValue = mountGoldenPieces + value;
			if (mountGoldenPieces + value >= 0)
			{
				mountGoldenPieces += value;
				valueUpdateEventArgs.newValue = mountGoldenPieces;
				MonoSingleton<KBEMgr>.Instance.reqUpdateHasPropInfo(4, mountGoldenPieces.ToString());
				valueUpdateEventArgs.deal = false;
			}
			else
			{
				valueUpdateEventArgs.newValue = valueUpdateEventArgs.oldValue;
				valueUpdateEventArgs.deal = true;
			}
			DispatchValueUpdateEvent(valueUpdateEventArgs);
		}
	}

	/// <summary>
	/// The threshold is the exp of the table entry at the current level index. Below the last
	/// index, overflow carries into the next level: threshold 100, stored 80 and gain 50 give
	/// Level+1 with 30. At the last index the excess is dropped and exp resets to 0. Only one level
	/// is gained per call, even if the carry exceeds the next threshold.
	/// </summary>
	private float GetExp(float exp_get)
	{
		float num = Singleton<LoadingResources>.Instance.accountLevelData[Level].exp;
		if (Level == Singleton<LoadingResources>.Instance.accountLevelData.Count - 1)
		{
			if (exp + exp_get < num)
			{
				return exp + exp_get;
			}
			// Raising the level through the property dispatches the AccountLevel event and any SDK
			// report.
			Level++;
			return 0f;
		}
		else
		{
			if (exp + exp_get < num)
			{
				return exp + exp_get;
			}
			Level++;
			exp = exp + exp_get - num;
			return exp;
		}
	}

	public void Inti(List<object> propList)
	{
		Debug.Log("Inti : " + Json.Serialize(propList));
		// Entries 0..4 match the server slots used by the item setters. Fields are written
		// directly, so nothing is sent back.
		ticket_1000g = int.Parse(propList[0] as string);
		ticket_10d = int.Parse(propList[1] as string);
		vouchers_common = int.Parse(propList[2] as string);
		vouchers_senior = int.Parse(propList[3] as string);
		mountGoldenPieces = int.Parse(propList[4] as string);
		string text = propList[5] as string;
		// Entry 5 is the comma list of character pieces. An empty or non-numeric entry makes
		// int.Parse throw.
		string[] array = text.Split(',');
		characterPieces = new List<int>();
		for (int i = 0; i < array.Length; i++)
		{
			characterPieces.Add(int.Parse(array[i]));
		}
	}

	public void SomeDataDeal()
	{
		string text = string.Empty;
		// The field order must match SetSomeData: the two flags, then year, month, day, hour,
		// minute and second.
		text = text + isNewPlayer_practise.ToString() + ",";
		text = text + isNewPlayer_ui.ToString() + ",";
		text = text + date_Y.ToString() + ",";
		text = text + date_M.ToString() + ",";
		text = text + date_D.ToString() + ",";
		text = text + date_H.ToString() + ",";
		text = text + date_m.ToString() + ",";
		text += date_S.ToString();
		Debug.Log("MMMMMMMM:" + text);
		MonoSingleton<KBEMgr>.Instance.reqSpecialData(text);
	}

	public void SetSomeData(string str)
	{
		// Needs at least eight numeric fields; with fewer, indexing or parsing throws.
		string[] array = str.Split(',');
		isNewPlayer_practise = int.Parse(array[0]);
		isNewPlayer_ui = int.Parse(array[1]);
		date_Y = int.Parse(array[2]);
		date_M = int.Parse(array[3]);
		date_D = int.Parse(array[4]);
		date_H = int.Parse(array[5]);
		date_m = int.Parse(array[6]);
		date_S = int.Parse(array[7]);
	}

	public void SomeDataInit()
	{
		isNewPlayer_practise = 1;
		isNewPlayer_ui = 1;
		date_Y = DateTime.Now.Year;
		date_M = DateTime.Now.Month;
		date_D = DateTime.Now.Day;
		date_H = DateTime.Now.Hour;
		date_m = DateTime.Now.Minute;
		date_S = DateTime.Now.Second;
		SomeDataDeal();
	}

	/// <summary>
	/// Resets through the setters, so each item slot is sent to the server. Each of the four piece
	/// calls appends to the fresh list and resends it, ending with "0,0,0,0".
	/// </summary>
	public void Inti()
	{
		Ticket_1000g = 0;
		Ticket_10d = 0;
		Vouchers_common = 0;
		Vouchers_senior = 0;
		MountGoldenPieces = 0;
		characterPieces = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			SetCharacterPiece(i + 1, 0);
		}
	}

	/// <summary>
	/// Older save strings are shorter, so each section is read only when the field count allows. A
	/// string written by ConvertToSavedDictionary splits into 18 parts, because the trailing comma
	/// adds an empty one, and this fills every field. Null leaves all values unchanged.
	/// </summary>
	public void ConvertToReadString(string iSaveDictionary)
	{
		if (iSaveDictionary != null)
		{
			string[] array = iSaveDictionary.Split(',');
			level = int.Parse(array[0]);
			exp = float.Parse(array[1]);
			gold = int.Parse(array[2]);
			diamonds = int.Parse(array[3]);
			mountGoldenPieces = int.Parse(array[4]);
			if (array.Length > 10)
			{
				isNewPlayer_practise = int.Parse(array[5]);
				isNewPlayer_ui = int.Parse(array[6]);
			}
			else
			{
				// Short saves set both flags to 0, unlike the 1 used by SomeDataInit and the field
				// defaults.
				isNewPlayer_practise = 0;
				isNewPlayer_ui = 0;
			}
			if (array.Length > 11)
			{
				physical = int.Parse(array[7]);
				date_Y = int.Parse(array[8]);
				date_M = int.Parse(array[9]);
				date_D = int.Parse(array[10]);
				date_H = int.Parse(array[11]);
				date_m = int.Parse(array[12]);
				date_S = int.Parse(array[13]);
			}
			else
			{
				// When the save has no stored energy and time, energy starts at 60 and the time is
				// taken as now.
				physical = 60;
				date_Y = DateTime.Now.Year;
				date_M = DateTime.Now.Month;
				date_D = DateTime.Now.Day;
				date_H = DateTime.Now.Hour;
				date_m = DateTime.Now.Minute;
				date_S = DateTime.Now.Second;
			}
			if (array.Length > 16)
			{
				diamonds_used = int.Parse(array[14]);
				gold_used = int.Parse(array[15]);
				diamonds_buy = int.Parse(array[16]);
			}
		}
	}

	/// <summary>
	/// Writes 17 values, each followed by a comma, in the order ConvertToReadString reads them.
	/// Loading sets the fields directly, so it sends no server requests.
	/// </summary>
	public string ConvertToSavedDictionary()
	{
		string text = string.Empty;
		text = text + Level.ToString() + ",";
		text = text + Exp.ToString() + ",";
		text = text + Gold.ToString() + ",";
		text = text + Diamonds.ToString() + ",";
		text = text + MountGoldenPieces.ToString() + ",";
		text = text + isNewPlayer_practise.ToString() + ",";
		text = text + isNewPlayer_ui.ToString() + ",";
		text = text + physical.ToString() + ",";
		text = text + date_Y.ToString() + ",";
		text = text + date_M.ToString() + ",";
		text = text + date_D.ToString() + ",";
		text = text + date_H.ToString() + ",";
		text = text + date_m.ToString() + ",";
		text = text + date_S.ToString() + ",";
		text = text + diamonds_used.ToString() + ",";
		text = text + gold_used.ToString() + ",";
		return text + diamonds_buy.ToString() + ",";
	}
}
