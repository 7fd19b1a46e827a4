/*
 * A lazily created singleton model holding six float balances, with all six setters following the
 * same pattern. A write equal to the current value is ignored. Otherwise the setter builds a
 * ValueUpdateEventArgs with a fixed key and the old and new values, stores the value, and
 * dispatches the event through BaseModel. Listeners must match these key strings exactly.
 */
using UnityEngine;

public class MoneyDataModeManager : BaseModel
{
	static private MoneyDataModeManager mInstance;
    static public bool hasInstance
    {
        get
        {
            return (mInstance != null);
        }
    }
    /// <summary>
    /// The first call creates the instance, and later calls return that same object.
    /// </summary>
    static public MoneyDataModeManager GetInstance()
    {
        if (!hasInstance)
        {
            mInstance = new MoneyDataModeManager();
        }

        return mInstance;
    }
	/// <summary>
	/// Starting balances that are in effect until something assigns new values.
	/// </summary>
	private float coinValue = 999999;
	private float diamondValue = 99999;
	private float characterPieceValue = 9999;
	private float petPieceValue_0 = 9999;
	private float petPieceValue_1 = 9999;
	private float petPieceValue_2 = 9999;
	public float CoinValue
    {
        get
        {
            return coinValue;
        }
        set
        {
            // The exact float comparison means a write of the current value, such as 999999 when
            // the balance is already 999999, dispatches nothing.
            if (coinValue == value)
            {
                return;
            }

            ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
            valueUpdateEventArgs.key = "CoinValue";
            valueUpdateEventArgs.oldValue = coinValue;
            valueUpdateEventArgs.newValue = value;
            // The field is updated before dispatch, so handlers that read CoinValue see the new
            // balance.
            coinValue = value;
            DispatchValueUpdateEvent(valueUpdateEventArgs);
        }
    }
	public float DiamondValue
    {
        get
        {
            return diamondValue;
        }
        set
        {
            if (diamondValue == value)
            {
                return;
            }
            // deal is not set here; only key, oldValue and newValue are filled.
            ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
            valueUpdateEventArgs.key = "DiamondValue";
            valueUpdateEventArgs.oldValue = diamondValue;
            valueUpdateEventArgs.newValue = value;
            diamondValue = value;
            DispatchValueUpdateEvent(valueUpdateEventArgs);
        }
    }

    public float CharacterPieceValue
    {
        get
        {
            return characterPieceValue;
        }
        set
        {
            if (characterPieceValue == value)
            {
                return;
            }

            ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
            // This key and the three PetPieceValue keys follow the same rule: each names its own
            // property.
            valueUpdateEventArgs.key = "CharacterPieceValue";
            valueUpdateEventArgs.oldValue = characterPieceValue;
            valueUpdateEventArgs.newValue = value;
            characterPieceValue = value;
            DispatchValueUpdateEvent(valueUpdateEventArgs);
        }
    }

    public float PetPieceValue_0
    {
        get
        {
            return petPieceValue_0;
        }
        set
        {
            if (petPieceValue_0 == value)
            {
                return;
            }

            ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
            valueUpdateEventArgs.key = "PetPieceValue_0";
            valueUpdateEventArgs.oldValue = petPieceValue_0;
            valueUpdateEventArgs.newValue = value;
            petPieceValue_0 = value;
            DispatchValueUpdateEvent(valueUpdateEventArgs);
        }
    }

    public float PetPieceValue_1
    {
        get
        {
            return petPieceValue_1;
        }
        set
        {
            if (petPieceValue_1 == value)
            {
                return;
            }

            ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
            valueUpdateEventArgs.key = "PetPieceValue_1";
            valueUpdateEventArgs.oldValue = petPieceValue_1;
            valueUpdateEventArgs.newValue = value;
            petPieceValue_1 = value;
            DispatchValueUpdateEvent(valueUpdateEventArgs);
        }
    }

    public float PetPieceValue_2
    {
        get
        {
            return petPieceValue_2;
        }
        set
        {
            if (petPieceValue_2 == value)
            {
                return;
            }

            ValueUpdateEventArgs valueUpdateEventArgs = new ValueUpdateEventArgs();
            valueUpdateEventArgs.key = "PetPieceValue_2";
            valueUpdateEventArgs.oldValue = petPieceValue_2;
            valueUpdateEventArgs.newValue = value;
            // Like the other setters, this stores the new value before dispatching.
            petPieceValue_2 = value;
            DispatchValueUpdateEvent(valueUpdateEventArgs);
        }
    }
}
