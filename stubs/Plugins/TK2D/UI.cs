// Stand-in for 2D Toolkit's UI: tk2dUIItem raises its events for one press in tk2d's order; the manager, scrollbar, layout and legacy button.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown, OnUp, OnClick;
    public event Action<tk2dUIItem> OnDownUIItem, OnClickUIItem;
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    // One press and release on this item, as a touch on it does; false when it cannot be pressed (inactive, disabled, collider off).
    public bool SimulateClick()
    {
        Collider c = GetComponent<Collider>();
        if (!enabled || !gameObject.activeInHierarchy || (c != null && !c.enabled)) return false;
        tk2dUIManager m = tk2dUIManager.Instance;
        m.PressedUIItem = this;
        m.RaiseAnyPress();
        Raise(OnDown, OnDownUIItem);
        Raise(OnUp, null);
        Raise(OnClick, OnClickUIItem);
        if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0) sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
        if (m.PressedUIItem == this) m.PressedUIItem = null;
        return true;
    }

    void Raise(Action a, Action<tk2dUIItem> b)
    {
        if (a != null) a();
        if (b != null) b(this);
    }
}

public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager instance;
    public event Action OnAnyPress, OnInputUpdate;
    public tk2dUIItem PressedUIItem { get; internal set; }

    public static tk2dUIManager Instance__NoCreate { get { return instance; } }

    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType(typeof(tk2dUIManager)) as tk2dUIManager;
            if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null) instance = this;
    }

    void Update()
    {
        if (OnInputUpdate != null) OnInputUpdate();
    }

    /// <summary>
    /// Only a simulated click raises OnAnyPress here, while 2D Toolkit raises it on any real press.
    /// </summary>
    internal void RaiseAnyPress()
    {
        if (OnAnyPress != null) OnAnyPress();
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public static void ChangeGameObjectActiveState(GameObject go, bool isActive)
    {
        go.SetActive(isActive);
    }

    public static void ChangeGameObjectActiveStateWithNullCheck(GameObject go, bool isActive)
    {
        if (go != null) ChangeGameObjectActiveState(go, isActive);
    }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    float value;
    public tk2dUIItem barUIItem, thumbBtn;
    public GameObject SendMessageTarget;
    public string SendMessageOnScrollMethodName = "";

    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == this.value) return;
            this.value = v;
            if (SendMessageTarget != null && SendMessageOnScrollMethodName.Length > 0) SendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class tk2dUILayout : MonoBehaviour
{
    /// <summary>
    /// This is never raised here, while 2D Toolkit raises it when the layout is reshaped.
    /// </summary>
    public event Action<Vector3, Vector3> OnReshape;
}

public class tk2dButton : MonoBehaviour
{
    /// <summary>
    /// This is never raised here, while 2D Toolkit raises it when the button is pressed.
    /// </summary>
    public event Action<tk2dButton> ButtonPressedEvent;
}
