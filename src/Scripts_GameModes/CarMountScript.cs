/*
 * Reuses GenericMountScript's owner lookup and timers, and drives its own animations through a
 * MountScriptLWF component on the same object. It plays a burst effect on DoAttack. When it hits a
 * vulnerable mounted player it only dismounts them, and it never kills an unmounted one.
 */
using UnityEngine;
using System.Collections;

public class CarMountScript : GenericMountScript {

    protected MountScriptLWF mountScriptLWF;
    protected float timeUntilAttack = 4f;

    public ParticleSystem burstPS;
    public AudioClip shootSound;
    public AudioClip transformSound;

    public override void AttackPlayer(GameObject Player)
    {
        CharacterStateOPS player_state = (CharacterStateOPS)Player.GetComponent<CharacterStateOPS>();
        // Unlike the base version, an unmounted player is left untouched here.
        if (!player_state.IsCharacterInvulnerable())
        {
            // for a mount, if the player is mounted, then dismount the player.
            if (player_state.IsCharacterMounted())
            {
                DismountPlayer(Player);
            }
            if (canHitMultipleTimes)
            {
                StartCoroutine(DoWeaponCooldown(Player));
            }
        }
    }

    IEnumerator DelayAttack()
    {
        yield return new WaitForSeconds(timeUntilAttack);
      
    }

    public void DoAttack()
    {
        //is particle system attached?
        if (burstPS != null)
        {
            // Does nothing if no burst effect is assigned.
            burstPS.Play();
        }
    }


    protected void SetToRunAnimation(int startFrame, int endFrame)
    {
    }

    protected override void Start()
    {
        base.Start();
        // Set after base.Start so it replaces whatever cooldown was there before.
        attackCooldown = 2f;
        // Expects a MountScriptLWF on the same GameObject, because the next line uses it without a
        // null check.
        mountScriptLWF = GetComponent<MountScriptLWF>();
        mountScriptLWF.PlayAttackOnce();
    }

  
    /// <summary>
    /// Empty override, so when the base attack timer expires the owner's attack animation is not
    /// stopped.
    /// </summary>
    public override void StopMountAttackAnimation()
    {
    }


    protected override void Update()
    {
        base.Update();
        // Number keys 3 to 6 each play one mount animation directly.
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            mountScriptLWF.PlayRun();
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            mountScriptLWF.PlayStartJump();
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            mountScriptLWF.PlayCrestJump();
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            mountScriptLWF.PlayAttack();
        }
    }
}
