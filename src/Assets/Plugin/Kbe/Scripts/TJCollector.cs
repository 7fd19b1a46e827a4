/*
 * Wraps the analytics classes (TDGAAccount, TDGAVirtualCurrency, TDGAItem, TalkingDataGA) behind
 * one object. SetAccount must run first: it stores the account string used by GetOrderID and
 * creates the account object. Until then, every Set* profile method silently does nothing. The
 * charge, reward, item and event methods call the static classes directly and need no account.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class TJCollector  {
	private TDGAAccount account;
	private string accountStr;
	public TJCollector(){
	}

	/// <summary>
	/// Joins the account string, the shop id and Time.time, so "acc", "7" at 12.5 seconds gives
	/// "acc712.5". Before SetAccount, accountStr is null, and C# concatenation treats it as empty,
	/// giving "712.5".
	/// </summary>
	public string GetOrderID(string shopID){
		return accountStr + shopID + Time.time;
	}

	/// <summary>
	/// Keeps the raw string for GetOrderID and the returned account object for the Set* methods
	/// below.
	/// </summary>
	public void SetAccount(string accountTmp){
		accountStr = accountTmp;
		account = TDGAAccount.SetAccount(accountTmp);
	}

	/// <summary>
	/// Like the other Set* methods, this is a no-op while no account has been set.
	/// </summary>
	public void SetAccountType(AccountType accountType){
		if(account != null){
			account.SetAccountType(accountType);
		}
	}

	public void SetAccountName(string accountName){
		if(account != null){
			account.SetAccountName(accountName);
		}
	}

	public void SetLevel(int level){
		if(account != null){
			account.SetLevel(level);
		}
	}

	public void SetGender(Gender gender){
		if(account != null){
			account.SetGender(gender);
		}
	}

	public void SetAge(int age){
		if(account != null){
			account.SetAge(age);
		}
	}

	public void SetGameServer(string gameServer){
		if(account != null){
			account.SetGameServer(gameServer);
		}
	}

	public void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType){
		TDGAVirtualCurrency.OnChargeRequest (orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
	}

	public void OnChargeSuccess(string orderId){
		TDGAVirtualCurrency.OnChargeSuccess (orderId);
	}

	public void OnReward(double virtualCurrencyAmount, string reason){
		TDGAVirtualCurrency.OnReward (virtualCurrencyAmount, reason);
	}

	public void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency){
		TDGAItem.OnPurchase (item, itemNumber, priceInVirtualCurrency);
	}

	public void OnUse(string item, int itemNumber){
		TDGAItem.OnUse (item, itemNumber);
	}

	public void OnEvent(string eventId ,Dictionary<string, object> eventData){
		TalkingDataGA.OnEvent(eventId, eventData);
	}

    public void OnCharacterInfo(string characterName,string level,string skillLevel) {
        // Builds a fixed three-key payload, sends it under a fixed event id and logs it as JSON
        // through MiniJSON.
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("characterName", characterName);
        eventData.Add("characterLevel", level);
        eventData.Add("characterSkillLevel", skillLevel);
        TalkingDataGA.OnEvent("角色信息", eventData);
        Debug.Log("OnCharacterInfo : " + Json.Serialize(eventData));
    }

    public void OnMountInfo(string mountName, string level, string mountLevel) {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("mountName", mountName);
        eventData.Add("mountLevel", level);
        eventData.Add("mountSkillLevel", mountLevel);
        TalkingDataGA.OnEvent("坐骑信息", eventData);
    }
}
