/*
 * Positive buff that parses its value as a speed bonus, adds it to the owner's AddBuffSpeed on
 * Apply and subtracts the same amount on Finish.
 */
using UnityEngine;

public class AddSpeedBuff : Buff 
{
    // 加速Buff值
    private float mSpeedValue;

    public AddSpeedBuff( )
    {        
        mBuffCategory = BuffCategory.POSITIVE;
        Init();
    }
    
    public override void Init()
    {
        base.Init();
        mSpeedValue = 0;
    }
    
    public override void Apply()
    {
        if (mBuffValue == null) return;
        // 加速值
        mSpeedValue = float.Parse(mBuffValue);
        
        base.Apply();
        
        mOwner.AddBuffSpeed += mSpeedValue;
    }

    public override void Finish()
    {
        base.Finish();

        if (mFinished)
        {
            // The stored parsed amount is subtracted, so a bonus of 2.5 added on Apply is exactly
            // removed here before Init clears it.
            mOwner.AddBuffSpeed -= mSpeedValue;
            mMgr.RemoveBuff(this);
            
            Init();
        }
    }
}
