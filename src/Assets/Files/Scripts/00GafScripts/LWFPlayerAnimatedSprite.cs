/*
 * Plays an LWF animation as a frame-range clip player. Start loads the data from
 * animationBytesPath and animationTextureFolder, applies a fixed small scale, optionally stops
 * playback, and initializes meshes. Until initialization succeeds, frame changes are recorded or
 * deferred rather than applied. PlayLoopedClip and PlayClipOnce set a frame window that Update
 * enforces every frame: looping wraps back to the start, while play-once clamps at the end and
 * invokes animationCompleteDelegate once. SetFrameNo applies a frame at once, or polls until
 * initialization before applying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LWF player animated sprite.
/// </summary>
public class LWFPlayerAnimatedSprite : LWFPlayer
{
    public delegate void LWFAnimationCompleteDelegate(int startFrame, int endFrame);

    /// <summary>
    /// The animation complete delegate.
    /// </summary>
    public LWFAnimationCompleteDelegate animationCompleteDelegate = null;

    public string animationBytesPath;
    public string animationTextureFolder;

    /// <summary>
    /// Starts true so nothing fires before PlayClipOnce clears it, and is set again only after the
    /// delegate has actually been invoked.
    /// </summary>
    private bool completionDelegateCalled = true;

    private bool isLooping;
    private bool isPlayOnce;

    public int loopStartFrame;
    public int loopEndFrame;

    /// <summary>
    /// Set once all meshes are initialized; frame changes are only applied after that.
    /// </summary>
    private bool initialized;

    public bool playOnStart = true;

    /// <summary>
    /// Uniform XY scale applied in Start; for example, a 100-unit-wide LWF ends up 3.2 world units
    /// wide.
    /// </summary>
    private float spriteXYScale = 0.032f;
    /// <summary>
    /// Near-flat Z scale; SetSpriteZScale only affects it if called before Start or OnInitial
    /// applies the scale.
    /// </summary>
    private float spriteZScale = 0.00001f;

    #region VARIABLES
    //
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
    }
    
    void Start()
    {
        Load(animationBytesPath, animationTextureFolder, string.Empty, 0, 1, 0, 0, null, true, null, null, null, null, null, null);

        // scale
        var scaleVec3 = new Vector3(spriteXYScale, spriteXYScale, spriteZScale);
        this.transform.localScale = scaleVec3;

        if(!playOnStart)
        {
            this.Stop();
        }

        if (!initialized)
        {
            // Stays false if InitializeAllMeshes reports failure; Play tries again.
            initialized = this.InitializeAllMeshes();
        }

    }

    /// <summary>
    /// Runs the same load, scale, stop and mesh steps as Start.
    /// </summary>
    private void OnInitial()
    {
        Load(animationBytesPath, animationTextureFolder, string.Empty, 0, 1, 0, 0, null, true, null, null, null, null, null, null);
        
        //scale
		var scaleVec3 = new Vector3(spriteXYScale, spriteXYScale, spriteZScale);
        this.transform.localScale = scaleVec3; 

        if(!playOnStart)
        {
            this.Stop();
        }

        if (!initialized)
        {
            initialized = this.InitializeAllMeshes();
        }
    }

    public void SetSpriteZScale(float iSpriteZScale)
    {
        this.spriteZScale = iSpriteZScale;
    }

    #endregion

    //
    // OPERATION METHODS
    // =========================================================================
    //

    /// <summary>
    /// Update the animation.
    /// </summary>
    void Update()
    {
        // we can't update unless meshes are loaded
        if(!initialized)
            return;

        if (this.isLooping)
        {
            // The check uses >, so loopEndFrame itself is shown. A clip of (10, 5) plays frames 10
            // through 15 and returns to 10 once frameNo reaches 16.
            if(this.frameNo > this.loopEndFrame)
            {
                this.frameNo = this.loopStartFrame;
            }
        }
        else if(this.isPlayOnce)
        {
            // The check uses >=, so play-once holds on frame startFrame+clipLength; for example,
            // (10, 5) stops on 15.
            if(this.frameNo >= this.loopEndFrame)
            {
                this.frameNo = this.loopEndFrame;
                if(completionDelegateCalled == false)
                {
                    if(this.animationCompleteDelegate != null)
                    {
                        // Invoked only when a delegate is set; otherwise the flag stays false and
                        // it fires on a later frame once a delegate is assigned.
                        this.animationCompleteDelegate (this.loopStartFrame, this.loopEndFrame);
                        completionDelegateCalled = true;
                    }
                }
            }
        }
    }

    public void PlayLoopedClip(int startFrame, int clipLength)
    {
        this.loopStartFrame = startFrame;
        // The end frame is inclusive. The window is stored even before initialization, so Update
        // enforces it later.
        this.loopEndFrame = startFrame + clipLength;
        this.isLooping = true;
        this.isPlayOnce = false;

        // Before initialization frameNo is left untouched, but the clip window is still recorded.
        if(!initialized)
            return;

        this.frameNo = startFrame;
    }

    public void PlayClipOnce(int startFrame, int clipLength)
    {
        this.loopStartFrame = startFrame;
        this.loopEndFrame = startFrame + clipLength;
        this.isLooping = false;
        this.isPlayOnce = true;
        this.completionDelegateCalled = false;

        if(!initialized)
            return;

        this.frameNo = startFrame;
    }

    public bool IsInitialized()
    {
        return this.initialized;
    }

    public void SetFrameNo(int frameNo)
    {
        if(this.IsInitialized())
        {
            this.frameNo = frameNo;
        }
        else
        {
            // The coroutine is started by name, so repeated calls before initialization each start
            // their own coroutine.
            this.StartCoroutine("SetFrameAfterInitialized", frameNo);
        }
    }

    protected IEnumerator SetFrameAfterInitialized(int frameNo)
    {
        while(!IsInitialized())
        {
            // Polls every 0.2 seconds, so the frame is applied on the first check after
            // initialization.
            yield return new WaitForSeconds(0.2f);
        }
        this.frameNo = frameNo;
    }

    public override void Play()
    {
        if (!initialized)
        {
            // Initializes meshes lazily here as well, so calling Play before Start still has
            // meshes.
            initialized = this.InitializeAllMeshes();
        }

        base.Play();
    }
}
