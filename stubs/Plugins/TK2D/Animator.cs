// Stand-in for 2D Toolkit's sprite animator: a played clip runs its frames at its fps on game time, then calls AnimationCompleted.
using System;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
    public string name = "";
    /// <summary>
    /// Every clip here ends after 8 frames at 16 fps (0.5 s), while tk2d uses each clip's own
    /// frames.
    /// </summary>
    public int frameCount = 8;
    public float fps = 16f;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // No clip data comes with the art here: a name plays a placeholder clip of the default length.
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
    tk2dSpriteAnimationClip clip;
    bool playing;
    float clipTime;
    int frame, plays;

    public void Play()
    {
        Play(clip != null ? clip.name : "");
    }

    public void Play(string name)
    {
        clip = new tk2dSpriteAnimationClip { name = name };
        playing = true;
        plays++;
        clipTime = 0f;
        frame = -1;
    }

    public bool IsPlaying(string name)
    {
        return playing && clip.name == name;
    }

    public void Stop()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing) return;
        tk2dSpriteAnimationClip c = clip;
        int n = plays;
        clipTime += Time.deltaTime;
        int f = (int)(clipTime * c.fps);
        if (f >= c.frameCount)
        {
            playing = false;
            if (AnimationCompleted != null) AnimationCompleted(this, c);
            return;
        }
        // Placeholder clips carry no per-frame event flags, so every frame entered raises the event.
        while (frame != f && AnimationEventTriggered != null && plays == n && playing)
        {
            frame = (frame + 1) % c.frameCount;
            AnimationEventTriggered(this, c, frame);
        }
        if (plays == n) frame = f;
    }
}
