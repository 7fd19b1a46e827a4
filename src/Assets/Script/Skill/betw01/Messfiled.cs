/*
 * Pooled projectile that drops under gravity, sticks to the first "earth" object it collides with
 * by taking its rotation and becoming its child, and is returned to the "prefabs" pool after the
 * configured time or once it falls below y -50. isRetry makes sure only one of those two paths
 * despawns it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Messfiled : SkillManager
{
    #region Field

    private float skillTime;
    private bool isRetry;
    public tk2dSpriteAnimator messAnimation;

    #endregion

    #region Method

    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam)
    {
        base.Init(owner, target, skillParam, extraParam);

        if (skillParam.Count > 0)
        {
            // Entry 1 is the lifetime in seconds.
            skillTime = float.Parse(skillParam[1]);
        }
        isRetry = false;
    }

    public override void Fire()
    {
        base.Fire();
        isRetry = false;


        CacheRigidbody.useGravity = true;
        CacheCollider.enabled = true;

        // Layer 12 while falling; landing switches it to layer 14 and turns the collider off.
        CacheGameObject.layer = 12;
        CacheRigidbody.velocity = Vector3.zero;

        messAnimation.Play();

        // A reused instance runs Fire again, so isRetry is cleared before this timer starts.
        StartCoroutine("DestoryTime");
    }

    IEnumerator DestoryTime()
    {
        yield return new WaitForSeconds(skillTime);
        if (!isRetry)
        {
            isRetry = true;
            MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
        }
    }

    void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.CompareTag("earth"))
        {
            CacheRigidbody.velocity = Vector3.zero;
            CacheRigidbody.useGravity = false;
            CacheCollider.enabled = false;
            CacheTransform.eulerAngles = collision.transform.eulerAngles;
            CacheTransform.parent = collision.transform;
            CacheGameObject.layer = 14;
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("character"))
        {
            if (collision.transform != conjure)
            {

            }
        }
    }

    #endregion

    #region Interface
    public override void CauseDamage()
    {

    }

    void Update()
    {
        if (CacheTransform.position.y < -50f && !isRetry)
        {
            isRetry = true;
            MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
        }
    }

    #endregion
}
