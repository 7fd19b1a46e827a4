// Stand-in for the LWF player component (Flash animations): keeps the movie state set and advances frameNo on game time while playing; draws nothing.
using UnityEngine;

public class LWFPlayer : MonoBehaviour
{
    const float DefaultTick = 1f / 30f;
    public int frameNo;
    public bool isMulti;
    public string otherLwfName;
    bool loaded, playing;
    float tick = DefaultTick, clock;

    /// <summary>
    /// Every argument is ignored and this always succeeds, while LWF loads the movie data.
    /// </summary>
    public bool Load(string path, string texturePrefix, string fontPrefix, float zOffset, float zRate, int renderQueueOffset, int sortingOrder, Camera camera, bool autoUpdate,
        object lwfDataCallback, object lwfLoadCallback, object lwfDestroyCallback, object lwfDataLoader, object textureLoader, object textureUnloader)
    {
        loaded = playing = true;
        frameNo = 0;
        clock = 0f;
        return true;
    }

    public bool InitializeAllMeshes()
    {
        return loaded;
    }

    public virtual void Play()
    {
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    public void SetTickRate(float seconds)
    {
        tick = seconds;
    }

    public float GetDefaultTick()
    {
        return DefaultTick;
    }

    // LateUpdate, as subclasses use Update for their own frame checks.
    public void LateUpdate()
    {
        if (!playing || !loaded || tick <= 0f) return;
        for (clock += Time.deltaTime; clock >= tick; clock -= tick) frameNo++;
    }
}
