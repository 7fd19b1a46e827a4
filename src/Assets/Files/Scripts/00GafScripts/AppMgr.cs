/*
 * Application singleton that, on wake, sets an invariant culture and sets up other managers, and
 * spawns a copy of GMTrans each time G is pressed.
 */
using UnityEngine;

public class AppMgr : MonoSingleton<AppMgr>
{

    public bool DebugEnable = false;
    public Transform GMTrans;

    // Use this for initialization
    public void Awake()
    {
        base.Awake();
        // Invariant culture keeps number formatting and parsing on this thread independent of the
        // device locale.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        MonoSingleton<TJSDK>.Instance.Setup();
        MonoSingleton<KBEMgr>.Instance.Setup();
        Singleton<LoadingResources>.Instance.Setup();
    }


    void Update()
    {
		if (UnityEngine.Input.GetKeyDown(KeyCode.G))
        {
			if (GMTrans == null)
			{
				return;
			}
			Instantiate(GMTrans);
        }
    }
}
