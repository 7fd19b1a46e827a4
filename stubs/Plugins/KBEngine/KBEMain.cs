// Stand-in of the KBEngine client plug-in: KBEMain (the scene object that runs the client)
using KBEngine;
using UnityEngine;

public class KBEMain : MonoBehaviour
{
    public KBEngineApp gameapp = null;
    public string ip = "127.0.0.1";
    public int port = 20013;

    /// <summary>
    /// Nothing here calls installEvents and initKBEngine, unlike the plug-in's KBEMain, whose Start
    /// calls them in that order.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public virtual void installEvents()
    {
    }

    public virtual void initKBEngine()
    {
        KBEngineArgs args = new KBEngineArgs();
        args.ip = ip;
        args.port = port;
        gameapp = new KBEngineApp(args);
    }

    protected virtual void Update()
    {
        if (gameapp != null)
            gameapp.process();
    }

    protected virtual void OnDestroy()
    {
        if (gameapp != null)
            gameapp.destroy();
    }
}
