/*
 * Base animation hooks that each take the character's GameObject. Only the idle hook does
 * anything: it calls SetAnimationToReady on the object's CharacterAnimation component. Every other
 * hook is an empty virtual method that does nothing unless a subclass overrides it.
 */
using UnityEngine;

//控制角色动画类
public class CharacterAnim
{
    //设置角色为准备动画
    public virtual void SetAnimationToIdle(GameObject value)
    {
        // GetComponent returns null when the component is missing, so this call then throws.
        value.GetComponent<CharacterAnimation>().SetAnimationToReady();
    }

    //设置角色为run动画
    public virtual void SetToRunAnimation(GameObject value, bool isStarRun = false, bool isSoftfall = false)
    {
    }

    //设置角色为jump动画
    public virtual void SetToJumpAnimation(GameObject value, bool isJumpSecond)
    {
    }

    ///设置角色为fall动画
   public virtual void SetToFallAnimation(GameObject value)
    {
    }

    //设置角色为tools动画
    public virtual void SetToToolsAnimation(GameObject value)
    {
    }

    //设置角色为减速动画
    public virtual void SetToDecelerateAnimtion(GameObject value)
    { 
    }

    //设置角色为被撞动画
    public virtual void SetToHeartedAnimation(GameObject value,HeartStyle heartStyle)
    { 
    }

    //设置角色为放置循环动画
    public virtual void SetAnimationPlaceLoop(GameObject value,int rank)
    {
    }

    //设置角色为死亡动画
    public virtual void SetAnimationDeath(GameObject value, DeathStyle deathStyle)
    {
    }
}
