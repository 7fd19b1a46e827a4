// Stand-in for Unity's Android Java bridge (AndroidJavaClass/AndroidJavaObject): no Java VM here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal IntPtr raw;
        public IntPtr GetRawObject() { return raw; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        // static fields a later stand-in provides, keyed "class.field"
        public static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            object v;
            return statics.TryGetValue(className + "." + fieldName, out v) ? (T)v : default(T);
        }
    }
}
