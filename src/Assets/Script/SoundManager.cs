/*
 * Creates one GameObject per sound with an AudioSource, plays it and schedules its destruction;
 * the manager itself is created lazily on the first use of intance.
 */
using UnityEngine;

/// <summary>
/// 音效播放：每个音效一个带 AudioSource 的对象。
/// time > 0 时播放 time 秒后销毁；否则不循环的播完即销毁，循环的由调用者处理
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    public static SoundManager intance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }
            return instance;
        }
    }

    public GameObject Play3DAudioClip(AudioClip clip, Vector3 position, float volume = 1f, bool loop = false, float time = 0f)
    {
        GameObject go = new GameObject("Audio_" + (clip == null ? "" : clip.name));
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        if (time > 0f)
        {
            // For example, time 3 destroys the sound after 3 seconds even if it loops.
            Destroy(go, time);
        }
        else if (!loop)
        {
            // A null clip is destroyed at once.
            Destroy(go, clip == null ? 0f : clip.length);
        }
        return go;
    }

    public GameObject Play2DAudioClip(AudioClip clip, float volume, bool loop)
    {
        // The sound is placed at the manager's position, with no timed destruction.
        return Play3DAudioClip(clip, transform.position, volume, loop);
    }
}
