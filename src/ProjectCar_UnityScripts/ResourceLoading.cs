/*
 * Lazily created singleton. Each of its Loaded tables maps a key to an asset that is produced once
 * by the table's load delegate and then kept in the dictionary. Sounds, effect prefabs and exhaust
 * particle systems are read from their own Resources folders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音效、特效、尾气：按名字从 Resources 读取（Sound/、Effect/、Exhaust/），读过的缓存
/// </summary>
public class ResourceLoading
{
    private static ResourceLoading instance;

    public Loaded<string, AudioClip> audioClip = new Loaded<string, AudioClip>(k => Resources.Load("Sound/" + k, typeof(AudioClip)) as AudioClip);
    public Loaded<string, GameObject> specialEffects = new Loaded<string, GameObject>(k => Resources.Load("Effect/" + k) as GameObject);
    /// <summary>
    /// The enum value's name is joined into the path, so TW3 loads Exhaust/TW3. The prefab's
    /// ParticleSystem component is returned.
    /// </summary>
    public Loaded<ExhaustAccessoryID, ParticleSystem> Exhausts = new Loaded<ExhaustAccessoryID, ParticleSystem>(k => (Resources.Load("Exhaust/" + k) as GameObject).GetComponent<ParticleSystem>());

    public static ResourceLoading GetInstance()
    {
        if (instance == null)
        {
            instance = new ResourceLoading();
        }
        return instance;
    }

    public class Loaded<K, T> : Dictionary<K, T>
    {
        private Func<K, T> load;

        public Loaded(Func<K, T> load)
        {
            this.load = load;
        }

        public new T this[K key]
        {
            get
            {
                T value;
                // This indexer hides Dictionary's indexer only when the object is accessed through
                // a Loaded reference. On a miss it calls load and caches the result, even a null
                // clip or effect, so a missing asset is not loaded again.
                if (!TryGetValue(key, out value))
                {
                    value = load(key);
                    Add(key, value);
                }
                return value;
            }
        }
    }
}
