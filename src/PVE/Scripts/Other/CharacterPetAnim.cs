/*
 * While mounted, run, jump and fall all hold the mounted pose, so the double-jump and soft-fall
 * flags change nothing. Other clips are inherited from CharacterNormalAnim.
 */
using UnityEngine;

//骑在坐骑上的状态：角色保持骑乘姿势，跑跳由坐骑表现
public class CharacterPetAnim : CharacterNormalAnim
{
    public override void SetToRunAnimation(GameObject value, bool isStarRun = false, bool isSoftfall = false)
    {
        Anim(value).SetAnimationToMounted();
    }

    public override void SetToJumpAnimation(GameObject value, bool isJumpSecond)
    {
        Anim(value).SetAnimationToMounted();
    }

    public override void SetToFallAnimation(GameObject value)
    {
        Anim(value).SetAnimationToMounted();
    }
}
