/*
 * Pools prefab instances under keys of the form poolName/name. prefabs maps each key to its loaded
 * resource, idle stacks disabled instances ready for reuse, and spawned records which key each
 * live instance came from. Spawner loads Prefab/name on first use, then reuses an idle instance or
 * instantiates a new one. Despawn disables the instance and parks it under this object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：SpawnInitial 按路径登记预制体（以路径末段为名），Spawner 取出或复制一个，Despawn 收回
/// </summary>
public class AssembleModel : MonoSingleton<AssembleModel>
{
    private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private Dictionary<string, Stack<Transform>> idle = new Dictionary<string, Stack<Transform>>();
    private Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();

    public void SpawnInitial(string path, string poolName)
    {
        // Only the last path segment counts, so "Prefab/Coin" in pool "prefabs" gives the key
        // "prefabs/Coin".
        string key = poolName + "/" + path.Substring(path.LastIndexOf('/') + 1);
        if (!prefabs.ContainsKey(key))
        {
            prefabs.Add(key, Resources.Load(path) as GameObject);
            idle.Add(key, new Stack<Transform>());
        }
    }

    public Transform Spawner(string name, Vector3 position, Quaternion rotation, string parentName = "", string poolName = "prefabs")
    {
        string key = poolName + "/" + name;
        if (!prefabs.ContainsKey(key))
        {
            SpawnInitial("Prefab/" + name, poolName);
        }
        Transform t = null;
        // Null entries, such as pooled objects destroyed elsewhere, are popped and skipped.
        while (t == null && idle[key].Count > 0)
        {
            t = idle[key].Pop();
        }
        if (t == null)
        {
            t = (Instantiate(prefabs[key], position, rotation) as GameObject).transform;
        }
        else
        {
            t.position = position;
            t.rotation = rotation;
        }
        // An empty parentName detaches the object; any other name is looked up in the scene each
        // time.
        t.parent = parentName == string.Empty ? null : GameObject.Find(parentName).transform;
        spawned[t] = key;
        t.gameObject.SetActive(true);
        return t;
    }

    public void Despawn(Transform t, string poolName = "prefabs")
    {
        string key;
        // Transforms this pool did not hand out are destroyed rather than pooled.
        if (!spawned.TryGetValue(t, out key))
        {
            Destroy(t.gameObject);
            return;
        }
        spawned.Remove(t);
        t.gameObject.SetActive(false);
        t.parent = transform;
        idle[key].Push(t);
    }
}
