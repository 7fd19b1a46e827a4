/// <summary>
/// A lazily created shared helper that routes a signed currency change to the matching
/// AccountInformation setter.
/// </summary>
public class CurrencyManager
{
	private static CurrencyManager mInstance;

	public static bool hasInstance
	{
		get
		{
			return !(CurrencyManager.mInstance == null);
		}
	}

	public static CurrencyManager GetInstance()
	{
		if (!CurrencyManager.hasInstance)
		{
			CurrencyManager.mInstance = new CurrencyManager();
		}
		return CurrencyManager.mInstance;
	}

	/// <summary>
	/// Returns whether the balance covered the change; for example, 30 gold with -50 gives false.
	/// The setter is called either way and refuses a result below zero on its own, dispatching the
	/// unchanged value with deal set. Any type other than the three handled returns false and
	/// changes nothing.
	/// </summary>
	public bool CurrencyAdd(CurrencyType currencyType, int currencyNumber)
	{
		bool result = false;
		switch (currencyType)
		{
		case CurrencyType.Coin:
			if (AccountInformation.GetInstance().Gold >= -currencyNumber)
			{
				result = true;
			}
			AccountInformation.GetInstance().Gold = currencyNumber;
			break;
		case CurrencyType.Diamonds:
			if (AccountInformation.GetInstance().Diamonds >= -currencyNumber)
			{
				result = true;
			}
			AccountInformation.GetInstance().Diamonds = currencyNumber;
			break;
		case CurrencyType.MountGoldenPieces:
			if (AccountInformation.GetInstance().MountGoldenPieces >= -currencyNumber)
			{
				result = true;
			}
			AccountInformation.GetInstance().MountGoldenPieces = currencyNumber;
			break;
		}
		return result;
	}
}
