// Stand-in for the "ObjectPool" extension methods: a real pool of instantiated copies per prefab, inactive under a pool object while pooled.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
    static readonly Dictionary<Component, List<Component>> pooled = new Dictionary<Component, List<Component>>();
    static readonly Dictionary<Component, Component> spawned = new Dictionary<Component, Component>();
    static GameObject holder;

    public static void CreatePool<T>(this T prefab) where T : Component
    {
        if (!pooled.ContainsKey(prefab)) pooled[prefab] = new List<Component>();
    }

    public static T Spawn<T>(this T prefab) where T : Component
    {
        return Spawn(prefab, Vector3.zero);
    }

    public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
    {
        List<Component> list;
        if (!pooled.TryGetValue(prefab, out list)) return (T)Object.Instantiate(prefab, position, Quaternion.identity);
        Component obj = null;
        while (obj == null && list.Count > 0)
        {
            obj = list[0];
            list.RemoveAt(0);
        }
        if (obj == null) obj = (T)Object.Instantiate(prefab, position, Quaternion.identity);
        else
        {
            obj.transform.parent = null;
            obj.transform.position = position;
            obj.transform.rotation = Quaternion.identity;
            obj.gameObject.SetActive(true);
        }
        spawned[obj] = prefab;
        return (T)obj;
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        Component prefab;
        if (!spawned.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj.gameObject);
            return;
        }
        spawned.Remove(obj);
        if (holder == null) holder = new GameObject("ObjectPool");
        pooled[prefab].Add(obj);
        obj.transform.parent = holder.transform;
        obj.gameObject.SetActive(false);
    }
}
