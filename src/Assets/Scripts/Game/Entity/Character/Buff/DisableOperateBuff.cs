/*
 * Negative buff that blocks one operation on its owner for its duration. Apply parses the value as
 * an OperateType name and passes false to ApplyBuffOperateChange, and Finish passes true for the
 * same type.
 */
using UnityEngine;

/// <summary>
/// 冻结操作BUFF
/// </summary>
public class DisableOperateBuff : Buff 
{
    public OperateType mOperateType;

    public DisableOperateBuff( )
    {        
        mBuffCategory = BuffCategory.NEGATIVE;
        Init();
    }
    
    public override void Init()
    {
        base.Init();
    }
    
    public override void Apply()
    {
        if (mBuffValue == null) return;
        // Enum.Parse throws if the string is not the name of an OperateType member.
        mOperateType = (OperateType)System.Enum.Parse( typeof(OperateType), mBuffValue);
        
        base.Apply();

        Debug.Log("DisableOperate : " + mOperateType.ToString());
        mOwner.ApplyBuffOperateChange(mOperateType, false);
    }
    
    public override void Finish()
    {
        base.Finish();
        
        if (mFinished)
        {
            mOwner.ApplyBuffOperateChange(mOperateType, true);
            mMgr.RemoveBuff(this);
            
            Init();
        }
    }
}
