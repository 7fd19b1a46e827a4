/*
 * A projectile effect that, after Fire, moves along its local left axis at 35 units per second
 * until it is a set horizontal distance from where it started, then stops its animation and
 * returns to the "prefabs" pool. Init must run before Fire so that distance is set. Each character
 * it touches other than its caster gets DeathEvent with the Through style, naming the caster.
 */
using System.Collections.Generic;
using UnityEngine;

public class Arrow : SkillManager
{
    private float distance;     //特效飞行距离
    private bool isMove;       //飞行
    private bool isOver;       //飞行结束
    private float initPos;

    public override void Init(Transform owner, Transform target ,List<string> skillParam,string extraParam)
    {
        base.Init(owner, target, skillParam, extraParam);
        if (extraParam != null)
        {
            // extraParam arrives as text, such as ArrowmagicRoll's distance; a non-numeric string
            // makes float.Parse throw. A null value falls back to 200.
            distance = float.Parse(extraParam);
        }
        else
        {
            distance = 200;
        }
        isMove = false;
        isOver = false;
    }

    public override void Fire()
    {
        base.Fire();
        isMove = true;
        // Only the x coordinate is recorded, so the distance check measures horizontal travel
        // alone.
        initPos = CacheTransform.position.x;
        Cachetk2dSpriteAnimator.Play();
    }

    void Update()
    {
        if (isMove && !isOver)
        {
            CacheTransform.Translate(Vector3.left * 35 * Time.deltaTime);
        }

        if (Mathf.Abs(initPos - CacheTransform.position.x) >= distance && !isOver)
        {
            // Setting isOver first stops movement and keeps the stop and despawn to a single call.
            isOver = true;
            Cachetk2dSpriteAnimator.Stop();
            MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        //charater为角色单位
        if (collision.gameObject.CompareTag("character") && conjure != null && collision.transform != conjure)
        {
            //碰撞到其他单位就删除该单位
            Debug.Log("Arrow OnTriggerEnter : " + collision.transform.name);
            collision.GetComponent<Character>().DeathEvent(DeathStyle.Through, conjure, SkillName.Arrowmagic, 0, 0);
        }
    }
}
