// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject: assets read from the Resources folder beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] texts = { ".txt", ".csv", ".json", ".bytes" };

        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
            string text = Array.Find(texts, e => File.Exists(file + e));
            if (text != null && (type == null || type == typeof(TextAsset)))
                o = new TextAsset { name = name, bytes = File.ReadAllBytes(file + text) };
            else if (type == typeof(TextAsset))
                return null;
            else if (type == null || type == typeof(GameObject) || type == typeof(Object))
                o = Prefab(name, file + ".prefab");
            else
            {
                if (type.IsAbstract) type = Array.Find(type.Assembly.GetTypes(), t => type.IsAssignableFrom(t) && !t.IsAbstract);
                // Other types get a fresh default instance rather than data read from an asset, so
                // the call never returns null, as Unity's does for a missing asset.
                o = (Object)Activator.CreateInstance(type);
                o.name = name;
            }
            return cache[key] = o;
        }

        static GameObject Prefab(string name, string file)
        {
            GameObject g = new GameObject(name, true);
            List<KeyValuePair<GameObject, string>> values = new List<KeyValuePair<GameObject, string>>();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] s = line.Trim().Split(':');
                    GameObject o = g;
                    if (s.Length > 1)
                        foreach (string part in s[0].Split('/'))
                        {
                            Transform k = o.tf.Find(part);
                            if (k == null) { k = new GameObject(part, true).tf; k.p = o.tf; o.tf.kids.Add(k); }
                            o = k.go;
                        }
                    for (int i = s.Length > 1 ? 1 : 0; i < s.Length; i++)
                    {
                        if (s[i].Trim().Length == 0) continue;
                        if (s[i].Trim() == "inactive") { o.self = false; continue; }
                        if (s[i].Contains("=")) { values.Add(new KeyValuePair<GameObject, string>(o, s[i])); continue; }
                        Type t = FindType(s[i].Trim());
                        if (t == null) Debug.LogError("Prefab " + file + ": no type " + s[i]);
                        else o.AddComponent(t);
                    }
                }
            foreach (KeyValuePair<GameObject, string> v in values)
                SetField(v.Key, v.Value.Substring(0, v.Value.IndexOf('=')).Trim(), v.Value.Substring(v.Value.IndexOf('=') + 1));
            foreach (Component c in g.GetComponentsInChildren<Component>(true))
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        Transform k = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(c) == null ? c.transform.Find(f.Name) : null;
                        if (k == null) continue;
                        if (f.FieldType == typeof(GameObject)) f.SetValue(c, k.gameObject);
                        else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, k.GetComponent(f.FieldType));
                    }
            return g;
        }

        // A serialized value from the description (name=value), set once the hierarchy is made: a number, enum or string, a Vector3
        // as "x y z", a list as items split by ';', a reference to a component as the path of a child (empty: the object itself);
        // tag=TAG is the object's tag.
        static void SetField(GameObject o, string name, string value)
        {
            if (name == "tag") o.tag = value.Trim();
            foreach (Component c in o.comps)
            {
                System.Reflection.FieldInfo f = c.GetType().GetField(name);
                if (f != null) f.SetValue(c, Parse(o, f.FieldType, value));
            }
        }

        static object Parse(GameObject o, Type t, string v)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (string item in v.Split(';')) list.Add(Parse(o, t.GetGenericArguments()[0], item));
                return list;
            }
            string[] x = v.Trim().Split(' ');
            if (t == typeof(Vector3)) return new Vector3((float)Parse(o, typeof(float), x[0]), (float)Parse(o, typeof(float), x[1]), (float)Parse(o, typeof(float), x[2]));
            if (typeof(Component).IsAssignableFrom(t)) return (v.Trim().Length > 0 ? o.transform.Find(v.Trim()) : o.transform).GetComponent(t);
            if (t.IsEnum) return Enum.Parse(t, v.Trim());
            return Convert.ChangeType(v.Trim(), t, System.Globalization.CultureInfo.InvariantCulture);
        }

        static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Resources).Assembly).Assemblies)
            {
                Type t = a.GetType(name);
                if (t != null) return t;
            }
            foreach (System.Reflection.Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Resources).Assembly).Assemblies)
            {
                Type[] all;
                try { all = a.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
    }

    public class ScriptableObject : Object { }
}
