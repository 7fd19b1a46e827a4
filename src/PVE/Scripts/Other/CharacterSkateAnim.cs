/*
 * Run, jump and fall all play the hover-board clip, so double jumps and soft landings look
 * identical. The hurt, death and placing clips stay inherited.
 */
using UnityEngine;

//踩滑板状态：跑、跳、落都站在滑板上
public class CharacterSkateAnim : CharacterNormalAnim
{
    public override void SetToRunAnimation(GameObject value, bool isStarRun = false, bool isSoftfall = false)
    {
        Anim(value).SetAnimationToHoverBoard();
    }

    public override void SetToJumpAnimation(GameObject value, bool isJumpSecond)
    {
        Anim(value).SetAnimationToHoverBoard();
    }

    public override void SetToFallAnimation(GameObject value)
    {
        Anim(value).SetAnimationToHoverBoard();
    }
}
