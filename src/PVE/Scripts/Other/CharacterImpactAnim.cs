/*
 * Animation set for a character holding an impact item. Run plays the item run clip, and jump and
 * fall both play the crest-jump clip. All other animations come from CharacterNormalAnim.
 */
using UnityEngine;

//手持道具冲撞状态（电锯、拳套）
public class CharacterImpactAnim : CharacterNormalAnim
{
    public override void SetToRunAnimation(GameObject value, bool isStarRun = false, bool isSoftfall = false)
    {
        Anim(value).SetAnimationToItemRun();
    }

    public override void SetToJumpAnimation(GameObject value, bool isJumpSecond)
    {
        Anim(value).SetAnimationToItemCrestJump();
    }

    public override void SetToFallAnimation(GameObject value)
    {
        Anim(value).SetAnimationToItemCrestJump();
    }
}
