/*
 * Abstract base for timed effects on a Character. Construct stores owner, giver, duration and
 * value, and Apply subscribes Update and OnBuffEvent to the manager's events. The manager then
 * calls Update each frame, which counts elapsed time and calls OnFrame until the duration runs
 * out. At that point Finish fires the finish callback and unsubscribes, and each subclass parses
 * its value in Apply and reverts its effect after base.Finish.
 */
using UnityEngine;

public abstract class Buff
{
    // 管理者
    protected BuffMgr mMgr;
    // 本Buff ID
    public BuffID mBuffID;

    // 本Buff特征
    public BuffCategory mBuffCategory;

    // Buff原始持久时间
    protected float mOriginBuffTime;
    
    // Buff持久时间
    protected float mBuffTime;

    // Buff值
    protected string mBuffValue;

    private float tick;    
        
    // 本Buff完结
    public bool mFinished;
        
    // 对象值
    public Character mOwner;
    // 施加者
    public Character mGiver;

    // 回调函数
    public System.Action ValueChangeCallBack;
    public System.Action<Buff> FinishCallBack;
    
    protected Buff()
    {    }

    // 构造方法
    public virtual void Construct(Character owner, Character giver, float buffTime, string buffValue, BuffMgr mgr, BuffID buffID,
                                    System.Action valueChangeCallBack = null, System.Action<Buff> finishCallBack = null)
    {
		mGiver = giver;
		mOwner = owner;
        mBuffTime = buffTime;        
        mBuffValue = buffValue;
        mMgr = mgr;
        mBuffID = buffID;
        // Keeps the unscaled duration, because OnBuffEvent may scale mBuffTime later; the null
        // callback arguments below leave any earlier callback in place.
        mOriginBuffTime = mBuffTime;
        // 回调函数赋值
        if (valueChangeCallBack != null) ValueChangeCallBack = valueChangeCallBack;
        if (finishCallBack != null) FinishCallBack = finishCallBack;        
    }
    
    // 重置方法
    public virtual void Init()
    {
        mBuffTime = 0;
        mBuffValue = null;
        tick = 0;
        mFinished = false;
        mOwner = null;
        mGiver = null;
    }
    
    // 管理者事件
    public virtual void Apply()
    {
        // 应用Buff Update
        if (mMgr != null) mMgr.OnBuffUpdate += Update;
		// 应用Buff OnBuffEvent
		if (mMgr != null) mMgr.OnBuffEvent += OnBuffEvent;
    }
    
    // 离管理者每一帧的更新
    public void Update()
    {
        tick += Time.deltaTime;
        // With mBuffTime 2 and 0.5 s frames, OnFrame runs at ticks 0.5, 1 and 1.5, and Finish at
        // 2; the mFinished test stops a second Finish.
        if (mBuffTime - tick <= 0 && !mFinished)
        {
            Finish();
        }
        else
        {
            OnFrame();
        }
    }
    
    // 每一帧更新
    public virtual void OnFrame()
    {
        
    }
    
    // 结束Buff
    public virtual void Finish()
    {
        mFinished = true;
        
        if (FinishCallBack != null)
        {
            // Runs while the buff is still subscribed and before the subclass reverts its effect;
            // the field is cleared next so it fires at most once.
            FinishCallBack(this);
        }
        FinishCallBack = null;
        
        // 解除Buff Update
        if (mMgr != null) mMgr.OnBuffUpdate -= Update;
		if (mMgr != null) mMgr.OnBuffEvent -= OnBuffEvent;
    }

    /// <summary>
    /// 从类型创建Buff
    /// </summary>
    /// <param name="type">Buff类型</param>
    /// <returns>返回该类型Buff</returns>
    public static Buff CreateBuff(BuffID type)
    {
        // NULL and unlisted IDs return null, and all four disable IDs share DisableOperateBuff,
        // whose Apply reads which operation to block from the value.
        Buff buff = null;
        switch (type)
        {
            case BuffID.NULL:
                break;

            case BuffID.ADDSPEED:
                buff = new AddSpeedBuff();
                break;

            case BuffID.SUBSPEED:
                buff = new SubSpeedBuff();
                break;

            case BuffID.SHIELD:
                buff = new ShieldBuff();
                break;

            case BuffID.SUBNEGATIVE:
                buff = new SubNegativeBuff();
                break;

            case BuffID.DISABLEJUMPONE:
                buff = new DisableOperateBuff();
                break;

            case BuffID.DISABLEJUMPTWO:
                buff = new DisableOperateBuff();
                break;

            case BuffID.DISABLESKILLONE:
                buff = new DisableOperateBuff();
                break;

            case BuffID.DISABLESKILLTWO:
                buff = new DisableOperateBuff();
                break;
            case BuffID.DECEMAGIC:
                buff = new DecemagicBuff();
                break;
            default:
                break;
        }
        
        return buff;
    }

	public void OnBuffEvent(float value)
    {
        // 负面BUFF收debuff累计效果 影响
		if (mBuffCategory == BuffCategory.NEGATIVE)
        {
			// Only negative buffs react, and the factor multiplies the whole duration: 6 s with
			// value 0.5 becomes 3 s, and repeated events compound. Because tick is unchanged, a
			// scaled time already below tick ends the buff on the next frame.
			this.mBuffTime *=  value;
        }
    }
}
