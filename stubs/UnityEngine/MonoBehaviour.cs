// Stand-in for UnityEngine.MonoBehaviour: the base of scripts, with coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCo(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCo(this, (IEnumerator)r, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCo(this, c => c.method == methodName); }
        public void StopAllCoroutines() { Engine.StopCo(this, c => true); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Inv { mb = this, name = methodName, at = Time.time + time, rate = repeatRate });
        }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.mb == this && i.name == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
