/*
 * Run uses the tied-run clip, while jump and fall share the tied-jump clip. The double-jump and
 * soft-fall flags are ignored.
 */
using UnityEngine;

//被筐罩住的状态
public class CharacterTiedAnim : CharacterNormalAnim
{
    public override void SetToRunAnimation(GameObject value, bool isStarRun = false, bool isSoftfall = false)
    {
        Anim(value).SetAniamtionToTiedRun();
    }

    public override void SetToJumpAnimation(GameObject value, bool isJumpSecond)
    {
        Anim(value).SetAniamtionToTiedJump();
    }

    public override void SetToFallAnimation(GameObject value)
    {
        Anim(value).SetAniamtionToTiedJump();
    }
}
