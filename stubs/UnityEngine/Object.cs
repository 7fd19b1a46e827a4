// Stand-in for UnityEngine.Object: name, Unity's null test of destroyed objects, Destroy/Instantiate/find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool dead;

        public Object() { }

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.dead; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, null) && !Alive(b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o == null ? !Alive(this) : ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (g != null) g.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object c = Engine.Clone(original);
            Transform t = c is GameObject ? ((GameObject)c).transform : c is Component ? ((Component)c).transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return c;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Only components are matched, so typeof(GameObject) gives an empty array here, where
        /// Unity returns the active GameObjects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (GameObject g in Engine.objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps)
                        if (type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }

        internal object Copy() { return MemberwiseClone(); }
    }
}
