// Stand-in of the KBEngine client plug-in: Dbg (log output)
namespace KBEngine
{
    public class Dbg
    {
        public static void DEBUG_MSG(object s) { UnityEngine.Debug.Log(s); }
        public static void ERROR_MSG(object s) { UnityEngine.Debug.LogError(s); }
    }
}
