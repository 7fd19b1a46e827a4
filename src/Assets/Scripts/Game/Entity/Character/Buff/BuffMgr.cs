/*
 * Tracks the buffs on one character, with at most one buff per BuffID in a dictionary. AddBuff
 * first calls CheckBuff, which finishes and removes any existing buff of the same ID, except
 * DECEMAGIC, whose existing instance is kept and the new one refused. After that check the new
 * buff is created, constructed with this manager and applied only while the character reports
 * GetIsNormal. Update raises OnBuffUpdate each call, and setting SubDebuffRate raises OnBuffEvent
 * with the new rate.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffMgr
{
    private Character mCharacter;

    private Dictionary<BuffID, Buff> mBuff = new Dictionary<BuffID, Buff>();

	/// <summary>
	/// Starts at 1, and each assignment is passed to OnBuffEvent listeners.
	/// </summary>
	private float mSubDebuffRate = 1;
	public float SubDebuffRate
    {
        get 
        { 
			return mSubDebuffRate; 
        }
        set 
        { 
			mSubDebuffRate = value;
            // 应用事件
            if (OnBuffEvent != null) OnBuffEvent(mSubDebuffRate);
        }
    }

    // 增加减少Buff时间事件
	public event System.Action<float> OnBuffEvent;

    // Buff的Update
    public event System.Action OnBuffUpdate;
    
    public BuffMgr(Character character)
    {
        mCharacter = character;
    }

    /// <summary>
    /// 添加Buff
    /// </summary>
    /// <param name="giver">施加者</param>
    /// <param name="buffID">Buff ID</param>
    /// <param name="buffTime">Buff时间 秒</param>
    /// <param name="buffValue">Buff值</param>
    public void AddBuff(Character giver, BuffID buffID, float buffTime, string buffValue,
                            System.Action valueChangeCallBack = null, System.Action<Buff> finishCallBack = null)
    {
        // 控制不符合条件的Buff增加
        if (mCharacter == null) return;
        // CheckBuff runs before the GetIsNormal test, so an existing buff of this ID can be
        // removed even when no replacement is added.
        if (!CheckBuff(buffID)) return;
        
        if (mCharacter.GetIsNormal())
		{
            // 创建Buff并设置参数
            Buff buff = Buff.CreateBuff(buffID);
            buff.Construct(mCharacter, giver, buffTime, buffValue, this, buffID, valueChangeCallBack, finishCallBack);
            // 添加到字典

            mBuff.Add(buffID, buff);
            buff.Apply();
		}
    }
        
    
    /// <summary>
    /// 判定BUFF是否可以添加
    /// </summary>
    /// <param name="buffID">Buff ID</param>
    /// <returns>可以添加返回true</returns>
    public bool CheckBuff(BuffID buffID)
    {
        // 已经加过该类Buff
        if (mBuff.ContainsKey(buffID))
        {
            // 特殊处理 DECEMAGIC如果已经存在 则不去刷新时间 
			if(buffID == BuffID.DECEMAGIC)
            { 
                // Rejecting a duplicate DECEMAGIC keeps the first buff and its remaining time
                // unchanged.
                return false;
            }
            else
            {
                RemoveBuffID(buffID);
            }
        }

        return true;
    }
    
    // 去掉该类型Buff
    public void RemoveBuffID(BuffID buffID)
    {
        if (mBuff.ContainsKey(buffID))
        {
            // The mFinished check keeps an already finished buff from being finished a second time
            // before its entry is dropped.
            if (!mBuff[buffID].mFinished )
            {
                mBuff[buffID].Finish();
            }
            mBuff.Remove(buffID);
        }
    }

    /// <summary>
    /// 去掉指定Buff
    /// </summary>
    /// <param name="buff">要去掉的Buff</param>
    public void RemoveBuff(Buff buff)
    {
        RemoveBuffID(buff.mBuffID);
    }

    /// <summary>
    /// 去掉全部Buff
    /// </summary>
    public void RemoveAllBuff()
    {
        if (mCharacter == null) return;
        if (mBuff.Count > 0)
        {
            // Looping over a snapshot list keeps enumeration valid if a Finish call changes mBuff.
            foreach (var kvb in new List<Buff>(mBuff.Values))
            {
                if (!kvb.mFinished)
                {
                    kvb.Finish();
                }
            }
            mBuff.Clear();
        }
        
    }
    
    // 更新调用Buff
    public void Update()
    {
        if (OnBuffUpdate != null)
        {
            OnBuffUpdate();
        }
    }
}
