/*
 * Positions a mount on a character and holds its shared animation hooks. ParentToCharacter places
 * it under the character's sprite and caches that character's state and animation components, and
 * the empty virtual Play methods are left for subclasses. After PlayGoAwayAniamtion sets the flag,
 * Update swings the opacity between 1 and goAwayAnimationFadeValue through SetOpacity every frame
 * until StopGoAwayAnimation clears it.
 */
using UnityEngine;
using MountID = MOUNTID;

public class MountScript : MonoBehaviour {

	//anchor for character positioning
	public Transform saddlePosition;

    public MountID mountID;
	
	//bounds for movement
	public float maxRunHeight
	{
		// Only this class and subclasses can assign these bounds.
		get;
		protected set;
	}
	
	public float minRunHeight
	{
		get;
		protected set;
	}

    // for when the mount is being destroyed by an animation, is it in front or back of the character?
    public bool mountInFrontOfCharacter = false;
    // The particle system for when this mount is being destroyed
    public GameObject mountDestroyPSPrefab;

	protected CharacterStateOPS characterStateOPS;
	protected CharacterAnimationOP characterAnimationOP;
	protected bool groundedLastFrame = false;
    protected bool doGoAwayAnimation = false;
    protected bool hasDoubleJumped = false;
    protected bool hasPlayedAttack = false;		// so attack won't play multiple times during air time

	protected Vector2 velocityLastFrame = Vector2.zero;

    /// <summary>
    /// The rate is per second because Update scales it by Time.deltaTime, so at 0.05 going from 1
    /// down to 0.7 takes 6 seconds, and coming back up takes another 6.
    /// </summary>
    public float goAwayAnimationFadeValue = .7f;
    public float goAwayAnimationFadeRate = .05f;
    /// <summary>
    /// Direction and current value of the fade, which StopGoAwayAnimation does not reset, so a
    /// restart continues from where the fade stopped.
    /// </summary>
    protected bool fadingDown = true;
    protected float currentOpacity = 1f;
    protected virtual void Start () {
    }

    public virtual void ParentToCharacter(GameObject characterGO, GameObject characterSpriteGO)
    {
        // Parenting to the sprite object makes the mount follow the sprite's transform, while the
        // components come from the character object.
        transform.parent = characterSpriteGO.transform;
        characterStateOPS = characterGO.GetComponent<CharacterStateOPS>();
        characterAnimationOP = characterGO.GetComponent<CharacterAnimationOP>();
    }
   
    protected virtual void Update()
    {
        if (doGoAwayAnimation)
        {
            if (fadingDown)
            {
                currentOpacity -= goAwayAnimationFadeRate * Time.deltaTime;
                // Clamps to the floor and turns around, so the opacity never drops below
                // goAwayAnimationFadeValue.
                if (currentOpacity <= goAwayAnimationFadeValue)
                {
                    fadingDown = false;
                    currentOpacity = goAwayAnimationFadeValue;
                }
                SetOpacity(currentOpacity);
            }
            else
            {
                currentOpacity += goAwayAnimationFadeRate * Time.deltaTime;
                if (currentOpacity >= 1f)
                {
                    fadingDown = true;
                    currentOpacity = 1f;
                    
                }
                SetOpacity(currentOpacity);
            }
        }
	}

    public virtual void PlayAnimationOnce(MountScriptLWF.MountAnimations animation, bool isAttack) { }
    public virtual void PlayAnimationLooped(MountScriptLWF.MountAnimations animation, bool isAttack) { }
    public virtual void PlayStartJump() { }
    public virtual void PlayCrestJump() { }
    public virtual void PlayStartDoubleJump() { }
    public virtual void PlayEndJump() { }
    public virtual void SetOpacity(float opacity) { }
    public virtual void PlayRun() { }
    public virtual void PlayAttack() { }
    public virtual void PlayAttackOnce() { }
    public virtual void StopAttack() { }

    public void PlayGoAwayAniamtion()
    {
        doGoAwayAnimation = true;
        MyDebug.Log("doGoAwayAnimation");
    }

    public virtual void StopGoAwayAnimation()
    {
        // The last opacity passed to SetOpacity stays as it is.
        doGoAwayAnimation = false;
    }

}
