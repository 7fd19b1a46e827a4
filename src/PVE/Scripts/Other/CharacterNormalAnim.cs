/*
 * Default mapping from character states to clips on the character's CharacterAnimation component.
 * The Character_*State classes call these methods through GetCharacterAnim when a state is
 * entered. The impact, pet, skate and tied subclasses override only run, jump and fall, so the
 * cast, hurt, placing and death clips here are shared by all of them.
 */
using UnityEngine;

//普通跑动状态的角色动画
public class CharacterNormalAnim : CharacterAnim
{
    /// <summary>
    /// value must carry a CharacterAnimation component. The component is not cached; it is looked
    /// up again on every call.
    /// </summary>
    protected CharacterAnimation Anim(GameObject value)
    {
        return value.GetComponent<CharacterAnimation>();
    }

    //isSoftfall：复活后轻落地再跑
    public override void SetToRunAnimation(GameObject value, bool isStarRun = false, bool isSoftfall = false)
    {
        // Character_RunState sets isSoftfall when it enters from JumpOne, JumpTwo or Down, so a
        // landing plays the soft end-jump clip. isStarRun is not read here.
        if (isSoftfall)
        {
            Anim(value).SetAnimationToSoftEndJump();
        }
        else
        {
            Anim(value).SetAnimationToRun();
        }
    }

    public override void SetToJumpAnimation(GameObject value, bool isJumpSecond)
    {
        if (isJumpSecond)
        {
            Anim(value).SetAnimationToStartDoubleJump();
        }
        else
        {
            Anim(value).SetAnimationToStartJump();
        }
    }

    public override void SetToFallAnimation(GameObject value)
    {
        Anim(value).SetAnimationToFallJump();
    }

    public override void SetToToolsAnimation(GameObject value)
    {
        Anim(value).SetAnimationToCast();
    }

    public override void SetToHeartedAnimation(GameObject value, HeartStyle heartStyle)
    {
        // Null means no effect and returns to the run clip, and Bubble reuses the fall clip. Wool,
        // Leafattack, Silentmagic and Glue have no case, so they fall to the goo-walk default.
        switch (heartStyle)
        {
            case HeartStyle.Null:
                Anim(value).SetAnimationToRun();
                break;
            case HeartStyle.Electric:
                Anim(value).SetAniamtionToElectric();
                break;
            case HeartStyle.Slid:
                Anim(value).SetAniamtionToTridForward();
                break;
            case HeartStyle.GoBack:
                Anim(value).SetAniamtionToLaunchBack();
                break;
            case HeartStyle.Bubble:
                Anim(value).SetAnimationToFallJump();
                break;
            default:
                Anim(value).SetAnimationToGooWalk();
                break;
        }
    }

    public override void SetAnimationPlaceLoop(GameObject value, int rank)
    {
        // rank is 1-based. Ranks 1 to 3 each get their own loop, and any other value, such as 0 or
        // 5, plays the fourth-place loop.
        switch (rank)
        {
            case 1:
                Anim(value).SetAnimationToFirstPlaceLoop();
                break;
            case 2:
                Anim(value).SetAnimationToSecondPlaceLoop();
                break;
            case 3:
                Anim(value).SetAnimationToThirdPlaceLoop();
                break;
            default:
                Anim(value).SetAnimationToFourthPlaceLoop();
                break;
        }
    }

    public override void SetAnimationDeath(GameObject value, DeathStyle deathStyle)
    {
        // Only OutScreen and LaunchBack have their own clips. Every other DeathStyle, for example
        // Fire or Nail, plays the crushed animation.
        switch (deathStyle)
        {
            case DeathStyle.OutScreen:
                Anim(value).CrashIntoScreen();
                break;
            case DeathStyle.LaunchBack:
                Anim(value).SetAniamtionToLaunchBack();
                break;
            default:
                Anim(value).SetAnimationToCrushed();
                break;
        }
    }
}
