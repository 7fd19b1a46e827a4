/*
 * Positive buff that parses its value as an integer and adds it to the owner's ShieldNum,
 * attaching any value-change callback to the owner's ShieldEvent. Finish subtracts the same amount
 * and detaches the callback.
 */
using UnityEngine;

public class ShieldBuff : Buff {
    // 增加护盾值
    private int mShieldValue;

    public ShieldBuff() {
        mBuffCategory = BuffCategory.POSITIVE;
        Init();
    }
    
    public override void Init() {
        base.Init();
        mShieldValue = 0;
    }
    
    public override void Apply() {
        if (mBuffValue == null) return;
        // 护盾值
        mShieldValue = int.Parse(mBuffValue);
        Debug.Log("ShieldBuff Apply vaule : " + mShieldValue);
        base.Apply();
        
        mOwner.ShieldNum += mShieldValue;
        // 护盾值变动
        if (ValueChangeCallBack != null) mOwner.ShieldEvent += ValueChangeCallBack;
        
    }
    
    public override void Finish() {
        base.Finish();
        
        if (mFinished) {
            mOwner.ShieldNum -= mShieldValue;
            if (ValueChangeCallBack != null) mOwner.ShieldEvent -= ValueChangeCallBack;
            // Cleared here because Init leaves callbacks in place.
            ValueChangeCallBack = null;
            mMgr.RemoveBuff(this);
            
            Init();
        }
    }
}
