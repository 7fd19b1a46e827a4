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
                o = (Object)Activator.CreateInstance(type);
                o.name = name;
            }
            return cache[key] = o;
        }

        static GameObject Prefab(string name, string file)
        {
            GameObject g = new GameObject(name, true);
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
                        string[] v = s[i].Split('=');
                        if (v.Length == 2)
                        {
                            // field=value: a serialized string field of the object's components, as the prefab holds it
                            foreach (Component c in o.GetComponents<Component>())
                                if (c.GetType().GetField(v[0].Trim()) is System.Reflection.FieldInfo f && f.FieldType == typeof(string)) f.SetValue(c, v[1].Trim());
                            continue;
                        }
                        Type t = FindType(s[i].Trim());
                        if (t == null) Debug.LogError("Prefab " + file + ": no type " + s[i]);
                        else o.AddComponent(t);
                    }
                }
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
