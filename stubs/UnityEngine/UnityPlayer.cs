// Stand-in for the Unity player's side of native plug-ins: the current activity they get as context, through which they call UnitySendMessage
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    static class UnityPlayer
    {
        delegate void SendFn(IntPtr gameObject, IntPtr method, IntPtr message);
        static readonly SendFn send = UnitySendMessage;

        // the activity's raw object holds the UnitySendMessage entry point
#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Init()
        {
            IntPtr activity = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(activity, Marshal.GetFunctionPointerForDelegate(send));
            AndroidJavaClass.statics["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject { raw = activity };
        }

        // as Unity does: the message reaches the named object's scripts on the next frame
        static void UnitySendMessage(IntPtr gameObject, IntPtr method, IntPtr message)
        {
            string name = Marshal.PtrToStringUTF8(gameObject);
            GameObject g = GameObject.Find(name);
            MonoBehaviour b = g ? g.GetComponent<MonoBehaviour>() : null;
            if (b)
                b.StartCoroutine(Later(g, Marshal.PtrToStringUTF8(method), Marshal.PtrToStringUTF8(message)));
            else
                Debug.LogWarning("UnitySendMessage: object " + name + " not found");
        }

        static IEnumerator Later(GameObject g, string method, string message)
        {
            yield return null;
            g.SendMessage(method, message);
        }
    }
}
