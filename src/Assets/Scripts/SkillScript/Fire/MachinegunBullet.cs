/*
 * A pooled bullet that moves along its local right at 15 units per second. It returns to the pool
 * after covering the range set in Init, or on hitting ground or any character other than its
 * caster.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 火焰加特林子弹脚本，继承自SkillManager
/// </summary>
public class MachinegunBullet : SkillManager
{
    private bool isObjExecute;
    //射出距离
    private float distance;
    //射出X方向
    private float initPos;
    private bool isOver;

    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam)
    {
        base.Init(owner, target, skillParam, extraParam);
        if (skillParam.Count > 0)
        {
            distance = float.Parse(skillParam[1]);
        }
    }
    public override void Fire()
    {
        base.Fire();
        isOver = false;
        isObjExecute = true;
        // Fire resets both flags and the start x, so a reused pooled bullet starts fresh.
        initPos = CacheTransform.position.x;
    }
    void Update()
    {
        //子弹运动
        if (isObjExecute)
        {
            CacheTransform.Translate(Vector3.right * 15 * Time.deltaTime);
        }
        // Range is measured only in +x: with distance 10 the despawn comes after about 0.67 s.
        if (CacheTransform.position.x - initPos >= distance && !isOver)
        {
            isOver = true;
            MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
        }
    }
    void OnTriggerEnter(Collider collision)
    {
        //碰触到地面或者角色消亡技能
        if (collision.CompareTag("earth"))
        {
            Hit();
        }
        if (collision.CompareTag("character") && collision.transform != conjure)
        {
            Hit();
        }
    }
    //消亡子弹
    private void Hit()
    {
        if (isObjExecute)
        {
            isObjExecute = false;
            MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
        }
    }
}
