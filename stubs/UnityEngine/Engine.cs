// Stand-in for the Unity player loop: frames, MonoBehaviour lifecycle, coroutines, Invoke, Destroy, Instantiate, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1f / 60f;
        /// <summary>Set-up of each scene by name, run after a LoadLevel; Awake/OnEnable follow once it returns.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool Quit;

        internal class Inv { public MonoBehaviour mb; public string name; public float at, rate; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> mbs = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static string nextScene;
        internal static AsyncOperation nextOp;
        static int hold;
        const float Eps = 1e-4f;
        static double now;
        static float fixedAcc;
        static bool quitDone;

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0 && !Quit; i--) RunFrame();
        }

        public static void RunFrame()
        {
            Time.frameCount++;
            // Frame count times Step, so it ignores timeScale and takes no wall-clock time into
            // account; Unity's realtimeSinceStartup follows the real clock.
            Time.realtimeSinceStartup = Time.frameCount * Step;
            Time.deltaTime = Step * Time.timeScale;
            Time.time = (float)(now += Time.deltaTime);
            Input.Frame();
            MonoBehaviour[] list = mbs.ToArray();
            foreach (MonoBehaviour b in list)
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            // FixedUpdate advances by Step, the same length as a frame, so at timeScale 1 it runs
            // once a frame; Unity's default fixed step is 0.02 s, independent of the frame rate.
            for (fixedAcc += Time.deltaTime; fixedAcc >= Step * 0.999f; fixedAcc -= Step) Each(list, "FixedUpdate");
            Each(list, "Update");
            foreach (Inv i in invokes.ToArray())
            {
                if (!i.mb) { invokes.Remove(i); continue; }
                if (Time.time < i.at - Eps || !invokes.Contains(i)) continue;
                if (i.rate < 0f) invokes.Remove(i); else i.at += Math.Max(i.rate, Step);
                Call(i.mb, i.name);
            }
            Resume(false);
            Each(list, "LateUpdate");
            Resume(true);
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (d.Value <= Time.time + Eps) { doomed.Remove(d); Kill(d.Key); }
            // A requested load, async ones included, runs at the end of the same frame unless
            // allowSceneActivation is false, so its AsyncOperation is never seen part-done;
            // Unity's async loads span several frames.
            if (nextScene != null && (nextOp == null || nextOp.allowSceneActivation)) Load();
            if (Quit && !quitDone)
            {
                quitDone = true;
                foreach (MonoBehaviour b in mbs.ToArray()) if (b.live) Call(b, "OnApplicationQuit");
                foreach (GameObject g in objects.ToArray()) if (g.tf.p == null) Kill(g); // the player's exit destroys every object
            }
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause to every live script.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in mbs.ToArray()) if (b.live) Message(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (GameObject g in objects) { g.dead = true; foreach (Component c in g.comps) c.dead = true; }
            objects.Clear(); mbs.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            nextScene = null; nextOp = null; hold = 0; fixedAcc = 0f; now = 0; Quit = quitDone = false;
            Time.frameCount = 0; Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0f; Time.timeScale = 1f;
            Application.loadedLevelName = "";
            Resources.cache.Clear();
            Input.Clear();
        }

        static void Each(MonoBehaviour[] list, string name)
        {
            foreach (MonoBehaviour b in list) if (b.live && b.started) Call(b, name);
        }

        static void Load()
        {
            string name = nextScene;
            AsyncOperation op = nextOp;
            nextScene = null; nextOp = null;
            // Roots are destroyed before the set-up is even looked up, so an unknown name still
            // empties the scene and changes loadedLevelName; Unity refuses a level missing from
            // the build settings and keeps the current scene.
            foreach (GameObject g in objects.ToArray()) if (g.tf.p == null && !g.keep) Kill(g);
            Application.loadedLevelName = name;
            Action setup;
            if (!Scenes.TryGetValue(name, out setup)) Debug.LogError("Level '" + name + "' has no set-up");
            hold++;
            try { if (setup != null) setup(); }
            finally { hold--; }
            foreach (GameObject g in objects.ToArray()) if (g.tf.p == null) Refresh(g);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        internal static void Refresh(GameObject g)
        {
            if (hold > 0) return;
            foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour) Sync((MonoBehaviour)c);
            foreach (Transform t in g.tf.kids.ToArray()) Refresh(t.go);
        }

        internal static void Sync(MonoBehaviour b)
        {
            if (hold > 0 || b.dead) return;
            if (b.go.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
            bool run = !b.dead && b.en && b.go.activeInHierarchy;
            if (run && !b.live) { b.live = true; Call(b, "OnEnable"); }
            else if (!run && b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
                if (!b.go.activeInHierarchy) StopCo(b, c => true);
            }
        }

        internal static MethodInfo Method(Type t, string name, int args = 1)
        {
            var key = (t, name, args);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type x = t; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= args && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return methods[key] = m;
        }

        static object Call(MonoBehaviour b, string name) { return Invoke(b, Method(b.GetType(), name, 0), null); }

        internal static bool Message(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return false;
            Invoke(b, m, value);
            return true;
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            if (m == null) return null;
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (r is IEnumerator) StartCo(b, (IEnumerator)r, null);
                return r;
            }
            catch (Exception e) { Debug.LogError(e is TargetInvocationException ? e.InnerException : e); }
            return null;
        }

        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e, string method)
        {
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = b, method = method };
            c.stack.Push(e);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCo(MonoBehaviour b, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in routines.ToArray())
                if (c.owner == b && match(c)) { c.done = true; routines.Remove(c); }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner) { c.done = true; routines.Remove(c); continue; }
                object w = c.wait;
                if (endOfFrame != w is WaitForEndOfFrame) continue;
                bool ready = endOfFrame
                    || (c.frame < Time.frameCount && (w is WaitForSeconds ? Time.time >= c.until - Eps
                        : w is Coroutine ? ((Coroutine)w).done
                        : w is AsyncOperation ? ((AsyncOperation)w).isDone : true));
                if (ready) Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            c.wait = null;
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more = false;
                try { more = e.MoveNext(); }
                catch (Exception x) { Debug.LogError(x); c.done = true; }
                if (c.done) { routines.Remove(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    routines.Remove(c);
                    return;
                }
                object y = e.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.wait = y;
                if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        internal static void Destroy(Object o, float t)
        {
            if (o) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        static void Kill(Object o)
        {
            if (!o) return;
            GameObject g = o as GameObject;
            if (g == null)
            {
                Component c = o as Component;
                // Destroying a Transform is silently ignored here, while Unity logs an error
                // saying to destroy the GameObject instead.
                if (c is Transform) return;
                if (c != null) Drop(c);
                o.dead = true;
                return;
            }
            List<GameObject> all = new List<GameObject>();
            Tree(g, all);
            foreach (GameObject x in all)
                foreach (Component c in x.comps.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).live) { ((MonoBehaviour)c).live = false; Call((MonoBehaviour)c, "OnDisable"); }
            foreach (GameObject x in all)
            {
                foreach (Component c in x.comps.ToArray()) Drop(c);
                x.dead = true;
                objects.Remove(x);
            }
            if (g.tf.p != null) g.tf.p.kids.Remove(g.tf);
        }

        static void Drop(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                StopCo(b, x => true);
                invokes.RemoveAll(i => i.mb == b);
                mbs.Remove(b);
            }
            c.dead = true;
            if (!(c is Transform)) c.go.comps.Remove(c);
        }

        static void Tree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform t in g.tf.kids) Tree(t.go, all);
        }

        internal static Object Clone(Object o)
        {
            GameObject src = o as GameObject ?? (o is Component ? ((Component)o).go : null);
            if (src == null)
            {
                // A plain member copy, so reference fields such as arrays and lists stay shared
                // with the original; Unity's Instantiate copies serialized data into fresh
                // objects.
                Object copy = (Object)o.Copy();
                copy.name = o.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> from = new List<Component>();
            hold++;
            GameObject root;
            try
            {
                root = Build(src, null, map, from);
                root.name = src.name + "(Clone)";
                foreach (Component c in from) Fields(c, map[c], map, 0);
            }
            finally { hold--; }
            Refresh(root);
            return (Object)map[o];
        }

        static GameObject Build(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> from)
        {
            GameObject g = new GameObject(s.name) { self = s.self, tag = s.tag, layer = s.layer };
            map[s] = g;
            map[s.tf] = g.tf;
            if (parent != null) { g.tf.p = parent; parent.kids.Add(g.tf); }
            g.tf.localPosition = s.tf.localPosition;
            g.tf.localRotation = s.tf.localRotation;
            g.tf.localScale = s.tf.localScale;
            foreach (Component c in s.comps)
            {
                if (c is Transform) continue;
                Component n = g.Attach(c.GetType());
                if (c is Behaviour) ((Behaviour)n).en = ((Behaviour)c).en;
                map[c] = n;
                from.Add(c);
            }
            foreach (Transform k in s.tf.kids) Build(k.go, g.tf, map, from);
            return g;
        }

        static readonly string[] stand = { "UnityEngine", "Plugins" };

        static void Fields(object s, object d, Dictionary<object, object> map, int depth)
        {
            for (Type t = s.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool standIn = Array.IndexOf(stand, t.Assembly.GetName().Name) >= 0;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || Attribute.IsDefined(f, typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!standIn && !f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) continue;
                    object r;
                    if (Value(f.GetValue(s), map, depth, out r) || standIn) f.SetValue(d, r);
                }
            }
        }

        /// <summary>A new script's serialized fields hold what Unity's serializer gives them: "" and empty arrays, lists and [Serializable] objects.</summary>
        internal static void Serialized(object o, int depth)
        {
            for (Type t = o.GetType(); t != null && t.Assembly != typeof(Engine).Assembly && depth < 5; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(o) != null || f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField)))) continue;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (Attribute.IsDefined(ft, typeof(SerializableAttribute), false) && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft)
                        && !(ft.Namespace ?? "").StartsWith("System") && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        Serialized(v, depth + 1);
                    }
                    if (v != null) f.SetValue(o, v);
                }
        }

        static bool Value(object v, Dictionary<object, object> map, int depth, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            object m;
            if (v is Object) { if (map.TryGetValue(v, out m)) r = m; return true; }
            if (depth > 6) return false;
            Type t = v.GetType();
            if (v is Array || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                IList a = (IList)v, n;
                if (v is Array) n = Array.CreateInstance(t.GetElementType(), a.Count);
                else n = (IList)Activator.CreateInstance(t);
                for (int i = 0; i < a.Count; i++)
                {
                    object e;
                    Value(a[i], map, depth + 1, out e);
                    if (v is Array) n[i] = e; else n.Add(e);
                }
                r = n;
                return true;
            }
            if (!Attribute.IsDefined(t, typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System") || t.GetConstructor(Type.EmptyTypes) == null) return false;
            r = Activator.CreateInstance(t);
            Fields(v, r, map, depth + 1);
            return true;
        }
    }
}
