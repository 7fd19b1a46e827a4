/*
 * Models raise ValueUpdateEvent through DispatchValueUpdateEvent, and listeners such as
 * UpBarManager filter on key. Destroy removes every subscriber at once.
 */
using System;

/// <summary>
/// 数据模型基类：数值改变时派发 ValueUpdateEvent
/// </summary>
public class BaseModel
{
    public event EventHandler<ValueUpdateEventArgs> ValueUpdateEvent;

    protected void DispatchValueUpdateEvent(ValueUpdateEventArgs e)
    {
        if (ValueUpdateEvent != null)
        {
            ValueUpdateEvent(this, e);
        }
    }

    public virtual void Destroy()
    {
        ValueUpdateEvent = null;
    }
}

public class ValueUpdateEventArgs : EventArgs
{
    /// <summary>
    /// Names the changed value, for example CoinValue or DiamondValue.
    /// </summary>
    public string key;
    public object oldValue;
    public object newValue;
    public bool deal;
}
