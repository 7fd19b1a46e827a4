// Stand-in for the TalkingData game analytics SDK (TDGA*): reports go nowhere and nothing is recorded, as nothing is read back.
using System.Collections.Generic;

/// <summary>
/// This enum declares no members, unlike the SDK's, which names account kinds such as anonymous and
/// registered, so only a cast number can be passed.
/// </summary>
public enum AccountType
{
}

public enum Gender
{
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId) { return new TDGAAccount(); }
    public void SetAccountType(AccountType type) { }
    public void SetAccountName(string name) { }
    public void SetLevel(int level) { }
    public void SetGender(Gender gender) { }
    public void SetAge(int age) { }
    public void SetGameServer(string gameServer) { }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) { }
    public static void OnChargeSuccess(string orderId) { }
    public static void OnReward(double virtualCurrencyAmount, string reason) { }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { }
    public static void OnUse(string item, int itemNumber) { }
}

public static class TalkingDataGA
{
    public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }
}
