/*
 * Sketches a model-change event flow: ModelMgrTest fetches a TestModel from ModelMgr, listens for
 * its value updates and bumps xp on each left click. The xp setter skips unchanged values,
 * otherwise stores the new one and dispatches an event carrying the key "xp" with old and new
 * values, which the listener filters by key before casting them to int.
 */
using UnityEngine;

public class ModelMgrTest:MonoBehaviour
{
    private TestModel test;
    void Start()
    {
        test = ModelMgr.GetInstance().GetModel<TestModel>();
        test.ValueUpdateEvent += OnValueUpdateEventArgs;
    }

    void OnValueUpdateEventArgs(object obj,ValueUpdateEventArgs v)
    {
        if (v.key == "xp")
        {
            Change((int)v.oldValue, (int)v.newValue);
        }
    }

    void Change(int oldValue,int newValue)
    {
        MyDebug.Log("change");
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            test.xp++;
        }
    }

}

public class TestModel : BaseModel
{
    private int mxp;
    public int xp
    {
        set
        {
            if (mxp == value)
            {
                return;
            }
            if (value < 0)
            {
                mxp = 0;
            }
            ValueUpdateEventArgs v = new ValueUpdateEventArgs();
            v.key = "xp";
            v.oldValue = mxp;
            v.newValue = value;
            mxp = value;
            DispatchValueUpdateEvent(v);
        }

        get
        {
            return mxp;
        }
    }
}
