/*
 * Lazily fills a shared static cache of effect and projectile prefabs loaded from Resources, keyed
 * by short names; other skills such as Spear read entries from it directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabNeeds : MonoBehaviour
{
    public static Dictionary<string, GameObject> prefab = new Dictionary<string, GameObject>();

    public static void LoadingSkill()
    {
        // Only the first key is checked: once WhiteStar is present the whole block is skipped, so
        // repeat calls add nothing and avoid Add's duplicate-key exception.
        if (!prefab.ContainsKey("WhiteStar"))
        {
            prefab.Add("WhiteStar", Resources.Load("Effect/WhiteStar") as GameObject);
            prefab.Add("Sign", Resources.Load("Effect/Sign") as GameObject);
            prefab.Add("FireRaindrops", Resources.Load("Prefab/FireRaindrops") as GameObject);
            prefab.Add("Wool", Resources.Load("Prefab/Wool") as GameObject);
            prefab.Add("CaterpillarShit", Resources.Load("Prefab/CaterpillarShit") as GameObject);
        }
    }
}
