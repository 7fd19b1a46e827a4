/*
 * Moves a pooled leaf projectile sideways at 10 units per second until it has covered the
 * configured distance or enters an "end" trigger, then stops its animation and returns it to the
 * "prefabs" pool. Init must run before Fire: Init reads distance, hit duration and speed value and
 * picks the direction, and Fire records the start x that Update measures against. Characters other
 * than the caster that it touches receive a Leafattack hit carrying those values.
 */
using UnityEngine;
using System.Collections.Generic;
public class Leafattack : SkillManager
{
    #region Field

    private float distance;
    private string subSpeed;
    private float skillTime;
    private int OnlyID;
    private bool finishFlag;
    private bool trackFlag;
    private Vector3 leafScale = new Vector3(0, 0, 1);
    private float initialX;
    private float leafSize;
    private Vector3 moveDirection;
    public tk2dSpriteAnimator effectAmation;
    #endregion

    #region Method

    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam = null)
    {
        base.Init(owner, target, skillParam);

        if (skillParam.Count > 0)
        {
            distance = float.Parse(skillParam[0]);
            skillTime = float.Parse(skillParam[1]);
            subSpeed = skillParam[2];
            if (extraParam != null)
            {
                // Extra parameter "2" sends the leaf left; any other non-null value sends it
                // right.
                if (extraParam == "2")
                {
                    moveDirection = Vector3.left;
                }
                else
                {
                    moveDirection = Vector3.right;
                }
            }
        }
    }

    public override void Fire()
    {
        base.Fire();
        finishFlag = false;
        trackFlag = false;
        leafSize = 0.0f;
        initialX = CacheTransform.position.x;
        effectAmation.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (!finishFlag)
        {
            CacheTransform.Translate(moveDirection * 10 * Time.deltaTime);
        }

        // Example: with distance 5 and a start x of 2, Over runs once x reaches 7 moving right or
        // -3 moving left.
        if (Mathf.Abs(transform.position.x - initialX) >= distance)
        {
            Over();
        }
    }


    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "end")
        {
            Over();
        }
        if (collision.gameObject.tag == "character")
        {
            if (conjure != null && collision.transform != conjure)
            {
                Debug.Log("Leafattack onTriggerEnter : " + collision.transform.name);
                collision.GetComponent<Character>().Heart_NetWorkDone(HeartStyle.Leafattack, skillTime, float.Parse(subSpeed), 0, collision.GetComponent<CharacterAttribute>().dbid);
            }
        }
    }

    private void Over()
    {
        finishFlag = true;
        effectAmation.Stop();
        MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
    }


    #endregion
}
