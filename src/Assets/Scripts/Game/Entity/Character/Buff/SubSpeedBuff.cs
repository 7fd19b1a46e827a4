/*
 * Negative buff that multiplies the owner's SubBuffSpeed by (1 - value) on Apply and divides by
 * the same factor on Finish; a value of 0.3 scales it by 0.7 and then back.
 */
using UnityEngine;

public class SubSpeedBuff : Buff 
{
    // 减速Buff值
    private float mSpeedValue;

    public SubSpeedBuff( )
    {        
        mBuffCategory = BuffCategory.NEGATIVE;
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
        mSpeedValue = float.Parse(mBuffValue);
		Debug.Log("SubSpeed Apply value : " + mSpeedValue);
        base.Apply();

        mOwner.SubBuffSpeed *= (1f - mSpeedValue);
    }

    public override void Finish()
    {
        base.Finish();

        if (mFinished)
        {
            mOwner.SubBuffSpeed /= (1f - mSpeedValue);
            mMgr.RemoveBuff(this);

            Init();
        }
    }
}
