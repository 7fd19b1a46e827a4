/*
 * Plays punch clips on an LWF sprite, using frame ranges read from a text resource into a static
 * table shared by every instance. Start loads the table once, subscribes to the sprite's
 * completion callback and starts the looping NormalPunch clip. PlayAttackAnimation switches to a
 * one-shot BigPunch, and the completion handler returns to NormalPunch. If the sprite is not yet
 * initialized, a coroutine polls until it is and then plays whichever clip is current.
 * PlayDestroyAnimation stops the sprite, detaches the object and adds ChainsawDestroyAnimation to
 * fling it away.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BGELWFScript : MonoBehaviour 
{
    //******************************
    // Enums, structs, fields & properties
    //******************************
    protected enum Animations
    {
        NormalPunch,
        BigPunch,
    };
    
    /// <summary>
    /// Frame range of one clip: playback starts at startFrame and covers frameCount frames, both
    /// read from the flags file.
    /// </summary>
    protected struct LWFAnimationInfo
    {
        public Animations animation;
        public int startFrame;
        public int frameCount;
        
        public LWFAnimationInfo(Animations ani, int start, int cnt)
        {
            animation = ani;
            startFrame = start;
            frameCount = cnt;
        }
    };
    
    /// <summary>
    /// Resources path of the TextAsset holding the frame table; only the first instance to load
    /// reads it, since the table is static.
    /// </summary>
    public string animationFlagsPath;
    /// <summary>
    /// shared info among all chainsaw instances
    /// </summary>
    protected static Dictionary<Animations, LWFAnimationInfo> animationInfo = null;
    
    /// <summary>
    /// Checked before switching, so asking for the clip that is already chosen does not restart it.
    /// </summary>
    protected Animations currentAnimation = Animations.NormalPunch;
    
    public LWFPlayerAnimatedSprite lwfSprite = null;
    
    //******************************
    // Public & protected methods
    //******************************
    
    protected void animationCompleteHandler(int startFrame, int endFrame)
    {
        // After a clip completes, go back to NormalPunch; when NormalPunch is already current this
        // does nothing.
        PlayIdleAnimation();
    }
    
    /// <summary>
    /// Read the AnimationFlags.txt to get the animation frame data.
    /// </summary>
    protected void LoadAllAnimationInfo()
    {
        // The dictionary is created before the file is read, so if the file is missing the table
        // stays empty for every instance, no later instance retries, and PlayCurrentAnimation
        // plays nothing.
        if (animationInfo == null)
        {
            animationInfo = new Dictionary<Animations, LWFAnimationInfo>();
            
            TextAsset flagsFile = Resources.Load(animationFlagsPath, typeof(TextAsset)) as TextAsset;
            if (flagsFile == null)
            {
                Debug.LogError("Can't load Animation Flag File");
                return;
            }
            
            char[] splitter = {'\n'};
            // element 0 is the first line, 1 is the second line, 2 will be the third
            string[] rows = flagsFile.text.Split(splitter);
            // Starting at index 2 skips the first two lines as headers; blank lines are skipped
            // below.
            for (int i = 2; i < rows.Length; i++)
            {
                string row = rows[i];
                // Each row will hold something like this
                // AnimationName, FrameStart, FrameCount
                if (row.Trim() == String.Empty)
                {
                    continue;
                }
                string[] eachElement = GHTool.ParseRow(row);
                string name = eachElement[0].Trim();
                
                // Parse the animation name to get the corresponding enum value.
                object value = null;
                // IsDefined matches the exact, case-sensitive member name, so a row named
                // normalpunch is logged and skipped.
                if (Enum.IsDefined(typeof(Animations), name))
                {
                    value = Enum.Parse(typeof(Animations), name);
                }
                if (value == null)
                {
                    Debug.LogError(name + " is not found in Animations enum.");
                    continue;
                }
                
                Animations eachValue = (Animations)value;
                // Text that is not an integer makes Convert.ToInt32 throw, which ends loading with
                // the later rows unread.
                int startframe = Convert.ToInt32(eachElement[1]);
                int framecount = Convert.ToInt32(eachElement[2]);
                LWFAnimationInfo ani = new LWFAnimationInfo(eachValue, startframe, framecount);
                // The first row for a name wins; a repeated name later in the file is ignored.
                if (!animationInfo.ContainsKey(eachValue))
                {
                    animationInfo.Add(eachValue, ani);
                }
            }
        }
    }
    
    protected void OnDestroy()
    {
        // Removes the handler added in Start, so the sprite stops calling into this destroyed
        // component.
        lwfSprite.animationCompleteDelegate -= animationCompleteHandler;
    }
    
    [ContextMenu("PlayAttackAnimation")]
    public void PlayAttackAnimation()
    {
        if (currentAnimation != Animations.BigPunch)
        {
            currentAnimation = Animations.BigPunch;
            PlayCurrentAnimation();
        }
    }
    
    [ContextMenu("PlayCurrentAnimation")]
    public void PlayCurrentAnimation()
    {
        // Deferred: WaitForInit calls back here once the sprite is ready and plays whatever
        // currentAnimation holds at that time. Each call made before then starts another waiting
        // coroutine.
        if (!lwfSprite.IsInitialized())
        {
            StartCoroutine(WaitForInit());
        }
        else
        {
            switch (currentAnimation)
            {
                case Animations.NormalPunch:
                    if (animationInfo.ContainsKey(Animations.NormalPunch))
                    {
                        LWFAnimationInfo ani = animationInfo[Animations.NormalPunch];
                        LWFAnimationInfo ani2 = animationInfo[Animations.NormalPunch];
                        // Looped for NormalPunch and played once for BigPunch. A row such as
                        // NormalPunch, 10, 20 plays 20 frames starting at frame 10.
                        lwfSprite.PlayLoopedClip(ani.startFrame, ani2.frameCount);
                    }
                    break;
                case Animations.BigPunch:
                    // A clip missing from the table plays nothing and raises no error.
                    if (animationInfo.ContainsKey(Animations.BigPunch))
                    {
                        LWFAnimationInfo ani = animationInfo[Animations.BigPunch];
                        LWFAnimationInfo ani2 = animationInfo[Animations.BigPunch];
                        lwfSprite.PlayClipOnce(ani.startFrame, ani2.frameCount);
                    }
                    break;
            }
        }
    }
    
    [ContextMenu("PlayDestroyAnimation")]
    public void PlayDestroyAnimation()
    {
        lwfSprite.Stop();
        // Detached so the fall moves in world space, independent of the former parent.
        transform.parent = null;
        gameObject.AddComponent<ChainsawDestroyAnimation>();
    }
    
    public void PlayIdleAnimation()
    {
        if (currentAnimation != Animations.NormalPunch)
        {
            currentAnimation = Animations.NormalPunch;
            PlayCurrentAnimation();
        }
    }
    
    //******************************
    // Built-in methods
    //******************************
    
    protected void Start()
    {
        // Order matters: the table must exist before PlayCurrentAnimation reads it, and the
        // handler is attached before the first clip plays.
        LoadAllAnimationInfo();
        lwfSprite.animationCompleteDelegate += animationCompleteHandler;
        currentAnimation = Animations.NormalPunch;
        // Called directly because PlayIdleAnimation would skip playing when currentAnimation is
        // already NormalPunch.
        PlayCurrentAnimation();
    }
    
    protected IEnumerator WaitForInit()
    {
        // Waits one frame first, then checks every 0.1 seconds.
        yield return null;
        while (!lwfSprite.IsInitialized())
        {
            yield return new WaitForSeconds(0.1f);
        }
        PlayCurrentAnimation();
    }
}
