/*
 * Positive buff that multiplies the manager's SubDebuffRate by (1 - value) and divides that factor
 * back out on Finish. Each change goes through the property setter, so every subscribed negative
 * buff has its duration multiplied by the new rate.
 */
using UnityEngine;

public class SubNegativeBuff : Buff
{
    // 降低随机Debuff值
    private float mSubNegativeIntensity;
    
	public SubNegativeBuff()
    {        
        mBuffCategory = BuffCategory.POSITIVE;
		Init();
    }
    
    public override void Init()
    {
        base.Init();
        mSubNegativeIntensity = 0;
    }
    
    /// <summary>
    /// 应用BUFF
    /// </summary>
    public override void Apply()
    {
        if (mBuffValue == null) return;
        // 减益效果
        mSubNegativeIntensity = float.Parse(mBuffValue);
        Debug.Log("SubNegativeBuff Apply vaule : " + mSubNegativeIntensity);
        base.Apply();

        if (mMgr != null)
        {
            mMgr.SubDebuffRate *= (1 - mSubNegativeIntensity);
        }

    }

    /// <summary>
    /// 结束BUFF
    /// </summary>
    public override void Finish()
    {
        base.Finish();

        if (mFinished)
        {
			// Setting the rate again triggers another OnBuffEvent, so running negative buffs are
			// scaled once more by the restored rate.
			mMgr.SubDebuffRate /= (1 - mSubNegativeIntensity);
			mMgr.RemoveBuff(this);
            
            Init();
        }
    }
}
