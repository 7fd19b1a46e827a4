/*
 * Negative buff that scales the owner's SubBuffSpeed by (1 - value) while active and removes one
 * shield point about every second. BuffMgr refuses a second DECEMAGIC while one is active, so its
 * time is never refreshed.
 */
using UnityEngine;

public class DecemagicBuff : Buff 
{
    private float mSpeedValue;

    // 红心tick
    private float heartTick = 0;
    
    public DecemagicBuff( )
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

        base.Apply();

        // 红心tick初始
        heartTick = 0;   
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
    
    public override void OnFrame()
    {
        // 红心计时
        heartTick += Time.deltaTime;
        // Fires once the accumulated time truncates to 1: with 0.3 s frames, heartTick goes 0.3,
        // 0.6, 0.9, 1.2 and fires at 1.2, then restarts from 0 and drops the 0.2 remainder.
        if((int)heartTick == 1)
        {
            heartTick = 0;
            if(mOwner != null)
            {
                mOwner.ShieldNum--;
            }
        }
    }
}
