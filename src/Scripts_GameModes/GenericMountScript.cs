using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MountID = MOUNTID;

//
// This is a generic mount to be inherited for all specific mounts
// 
public class GenericMountScript : MonoBehaviour
{
    // Get the one that instantiated this weapon
    protected GameObject ownerCharacter;                  // the character that owns this weapon
    protected CharacterStateOPS ownerStateOPS;              // character state to determine location of the weapon dependent on character jump state, etc
    protected CharacterAnimationOP ownerAnimationOP;              // character animation component to control character animations
    protected bool isAppExiting;

    protected NetworkViewID ownerViewID;            // The one that instantiated this weapon (if the instantiator is this weapon, then it's unknown)
    public AudioClip creationSound;                     // what sound to play when this weapon is instantiated

    // Mount params
    public bool attackOnStart = true;               // should the mount start in an attack mode
    public float MountAttackDuration = 2f;          // duration of the attack mode
    protected float attackTimer = 0;                // timer during the attack mode
    public float MountBoostAmount = .5f;            // how much the mount boosts you when it starts running
    public float MountTotalDuration = 5f;           // how long this mount stays alive
    public GameObject destroyAnimationPS;              // the animation to play before being destroyed
    public bool destructionAnimationInFrontOfCharacter = true;      // when the mount is being destroyed by an animation, is it in front of the character?
    protected float destroyTimer;                       // amount of time left of MountTotalDuration
    protected bool hasPlayedDestroyAnimation;           // so the destroyAnimation only gets called once

    // Mount Respawn
    public float RespawnTime = 2f;                      // how long until the mount comes back after destroyAnimation

    // Weapon buff parameters
    public float MountSpecial;
    protected float MountAcceleration;                  // mount bonus acceleration

    public GameObject hitPSPrefab;              // the particle system to play when character gets hit

    public MountID mountID;                     // the id of this mount
    protected int parameter1;					// passed from the uLink instantiate
    protected int parameter2;					// passed from the uLink instantiate
    protected int parameter3;					// passed from the uLink instantiate
    protected int parameter4;					// passed from the uLink instantiate
    protected int parameter5;					// passed from the uLink instantiate
    public float MaxBonusRatio = .3f;			// the maximum bonus ratio for each parameter (is multiplied by percentages
    protected float timeBeforeFade = 0;         // the time before the weapon destroyAnimation should be played
    protected float[] mountParameters;			// a list of mount parameters (real numbers instead of percentages)

    // Damage callee check
    public bool canHitMultipleTimes = true;		// if it can hit multiple times during its lifetime
    protected float attackCooldown;             // rate at which the weapon can hit multiple times
    protected List<NetworkViewID> playersHit;   // list of player ids that were hit

    //
    // INITIALIZATION
    //

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        // Init must run first. It looks up ownerAnimationOP, and without it the attack animation
        // calls below do nothing.
        Init();

        if (attackOnStart)
        {
            PlayMountAttackAnimation();
            attackTimer = MountAttackDuration;
        }
        else
        {
            StopMountAttackAnimation();
            attackTimer = 0;
        }

        // The countdown starts at the full lifetime. Update plays the destroy animation once it
        // drops to timeBeforeFade.
        destroyTimer = MountTotalDuration;
    }


    //
    // GAMEPLAY FUNCTIONALITY FUNCTIONS
    //

    public virtual void DestroyThisWeapon()
    {
        Destroy(gameObject);
    }

    public virtual void DestroyThisWeapon(float delayTime)
    {
        // Runs as a coroutine on this component, so it stops if this GameObject is deactivated or
        // destroyed first.
        StartCoroutine(DelayDestroy(delayTime));
    }

    public virtual void DismountPlayer(GameObject Player)
	{
	}

    public virtual void KillPlayer(GameObject Player)
    {
    }

    public virtual void AttackPlayer(GameObject Player)
    {
        CharacterStateOPS player_state = (CharacterStateOPS)Player.GetComponent<CharacterStateOPS>();
        if (!player_state.IsCharacterInvulnerable())
        {
			// for a mount, if the player is mounted, then dismount the player.
			// if the player is unmounted, the player dies.
			if (player_state.IsCharacterMounted())
			{
				DismountPlayer(Player);
			}
			else
			{
                KillPlayer(Player);
            }
            // The cooldown runs only for mounts that may hit again, and whether the player was
            // dismounted or killed.
            if (canHitMultipleTimes)
            {
                StartCoroutine(DoWeaponCooldown(Player));
            }
        }
    }


    //
    // COLLISION / TRIGGER CALLBACKS
    //

    virtual protected void OnTriggerStay(Collider iCollider)
    {
    }


    //
    // HELPER FUNCTIONS
    //

    protected void Init()
    {
        // Only finds an active object with exactly this name. If none exists, the owner references
        // stay null, the mount is not reparented, and every owner animation call is skipped.
        ownerCharacter = GameObject.Find("CharacterOwner");
        if (ownerCharacter != null)
        {
            ownerStateOPS = ownerCharacter.GetComponent<CharacterStateOPS>();
            ownerAnimationOP = ownerCharacter.GetComponent<CharacterAnimationOP>();
            transform.parent = ownerCharacter.transform;

            // After reparenting, a zero local position puts the mount on the owner's origin.
            transform.localPosition = Vector3.zero;
        }			
	}

    // Sets the character animation to MountGoAwayAnimation
    public virtual void PlayDestroyAnimation()
    {
        if (ownerAnimationOP != null)
        {
            ownerAnimationOP.CharacterAnimationMountGoAwaySoon();
        }
    }

    // Sets the character animation to MountAttackAnimation
    public virtual void PlayMountAttackAnimation()
    {
        if (ownerAnimationOP != null)
        {
            ownerAnimationOP.MountStartAttackAnimation();
        }
    }

    // Sets the character animation to MountAttackAnimation ONLY ONCE
    public virtual void PlayMountAttackAnimationOnce()
    {
        if (ownerAnimationOP != null)
        {
            ownerAnimationOP.MountStartAttackAnimationOnce();
        }
    }

    // Plays the attacking particle sys
    public virtual void PlayAttackPS(Vector2 pos)
    {
        if (hitPSPrefab != null)
        {
            // Only x and y come from the caller. Depth is always -0.15.
            Vector3 psPos = new Vector3(pos.x, pos.y, -.15f);
            Instantiate(hitPSPrefab, psPos, Quaternion.identity);
        }
    }

    // Applies the bonus parameters to this mount
    virtual public void uLink_OnNetworkInstantiate(NetworkMessageInfo data)
    {
        //Initialize
        MountBoostAmount *= (1f + MaxBonusRatio * parameter1 / 100f);
        // Each factor is 1 + MaxBonusRatio * percent / 100. With a ratio of 0.3 and parameter2 of
        // 50, that is 1.15, so a duration of 2 becomes 2.3. A parameter of 0 leaves the value
        // unchanged. Values are scaled in place, so a second call compounds them.
        MountAttackDuration *= (1f + MaxBonusRatio * parameter2 / 100f);
        RespawnTime *= (1f + MaxBonusRatio * parameter3 / 100f);
        MountTotalDuration *= (1f + MaxBonusRatio * parameter4 / 100f);
        MountSpecial *= (1f + MaxBonusRatio * parameter5 / 100f);
        MountAcceleration = 1f;
        attackCooldown = .5f;
        // Must follow the MountTotalDuration scaling. For example, 5 * 1.15 = 5.75, so the fade
        // starts when 1.725 remain.
        timeBeforeFade = MountTotalDuration * .3f;
    }

    virtual protected void OnApplicationQuit()
    {
        isAppExiting = true;
    }

    public virtual void OnDestroy()
    {
    }

    // Delays the destruction of this object
    protected IEnumerator DelayDestroy(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        DestroyThisWeapon();
    }

    // Trigger the timer before hitting player again if canHitMultipleTimes
    protected IEnumerator DoWeaponCooldown(GameObject PlayerHit)
    {
        yield return new WaitForSeconds(attackCooldown);
    }

    protected virtual void Update()
    {

        // The guard stops the animation only on the frame the timer crosses zero. After that the
        // timer stays at or below zero.
        if (attackTimer > 0)
        {
            attackTimer -= Time.deltaTime;
            if (attackTimer <= 0)
            {
                StopMountAttackAnimation();
            }
        }

        // If timeBeforeFade is still 0, the destroy animation plays on the frame the timer reaches
        // or passes zero.
        if (destroyTimer > 0)
        {
            destroyTimer -= Time.deltaTime;
            if (destroyTimer <= timeBeforeFade)
            {
                if (!hasPlayedDestroyAnimation)
                {
                    hasPlayedDestroyAnimation = true; //so it doesn't get called more than once
                    PlayDestroyAnimation();
                }
            }
        }
    }

    // Do after the attack ends
    virtual public void StopMountAttackAnimation()
    {
        if (ownerAnimationOP != null)
        {
            ownerAnimationOP.MountStopAttackAnimation();
        }
    }
}
