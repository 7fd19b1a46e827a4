/*
 * Boomerang projectile that flies right at 12 units per second, decelerates once it is the
 * configured distance past its start, returns left at 12, and drifts upward near the caster until
 * it is destroyed above y 20. Init reads the distance and attaches a looping 3D sound; Fire raises
 * the start point, records the start x, and begins the distance check, the outbound flight and a
 * trail of shadow copies. Any character it touches other than the caster is sent a physical
 * DeathEvent.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;
public class Shuriken : SkillManager
{


    #region Variable

    private const int stateOne = 1;
    private const int stateTwo = 2;
    private const int stateThree = 3;
    private Vector3 EulerAngles = new Vector3(0f, 0f, 25f);
    private Vector3 velocity;
    private int state;
    private float intitalPosition;
    private ShurikenShadow shurikenShadow;
    private Vector3 CreateShadowPos;
    private Transform Shadow;
    private Vector3 ShadowEulerAngles;
    private float distance;
    private int level;
    private GameObject source;
    #endregion
    #region Method
    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam)
    {
        base.Init(owner, target, skillParam, extraParam);

        if (skillParam.Count > 0)
        {
            // Only entry 1, the outbound distance, is used here.
            distance = float.Parse(skillParam[1]);
        }
        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boomerang"], CacheTransform.position, 1, true, 0);
        source.transform.parent = CacheTransform;
        
    }

    public override void Fire()
    {
        CacheTransform.position += new Vector3(0f, 0.3f, 0f);
        intitalPosition = CacheTransform.position.x;
        velocity = Vector3.zero;
        StartCoroutine(DistanceTest());
        SetBoomerangState(stateOne);
        StartCoroutine(CreateShadow());
    }

    void Update()
    {
        CacheTransform.eulerAngles += EulerAngles;
        if (state == 3)
        {
            // On the return leg, within 8 units right of the caster, y speed rises by 0.3 each
            // frame, and within 2 units by a further 0.5, lifting the boomerang up and away.
            if (CacheTransform.position.x < conjure.position.x + 8f)
            {
                velocity = CacheRigidbody.velocity;
                velocity.y += 0.3f;
                CacheRigidbody.velocity = velocity;
                if (CacheTransform.position.x < conjure.position.x + 2f)
                {
                    velocity.y += 0.5f;
                    CacheRigidbody.velocity = velocity;
                }
                if (CacheTransform.position.y > 20f)
                {
                    Destroy(CacheGameObject);
                }
            }
        }
    }

    

#endregion


    #region Coroutine

    IEnumerator CreateShadow()
    {
        while (true)
        {
            // Position and rotation are captured before the 0.042 second wait, so each spawned
            // shadow sits where the boomerang was one step earlier.
            CreateShadowPos = CacheTransform.position;
            ShadowEulerAngles = CacheTransform.eulerAngles;
            yield return new WaitForSeconds(0.042f);
            Shadow = MonoSingleton<AssembleModel>.Instance.Spawner("ShurikenShadow", CreateShadowPos, Quaternion.identity, string.Empty, "prefabs");
            Shadow.eulerAngles = ShadowEulerAngles;
        }
    }

    IEnumerator DistanceTest()
    {
        // Polled every 0.04 seconds; with start x 1 and distance 6 the turn begins once x reaches
        // 7.
        while (CacheTransform.position.x < intitalPosition + distance)
        {
            yield return new WaitForSeconds(0.04f);
        }
        SetBoomerangState(stateTwo);
        StopCoroutine("DistanceTest");
    }

    private void SetBoomerangState(int newState)
    {
        // Setting the current state again does nothing, so a state's velocity change is not
        // applied twice.
        if (state == newState)
        {
            return;
        }
        state = newState;
        switch (newState)
        {
            case 1:
                velocity.x = 12;
                CacheRigidbody.velocity = velocity;
                break;

            case 2:
                StartCoroutine(SpeedChange());
                break;
            case 3:
                velocity.x = -12;
                CacheRigidbody.velocity = velocity;
                break;
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("character"))
        {
            if (conjure != null && collision.transform != conjure)
            {
                collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical, conjure, SkillName.Shuriken, 0, 0);
            }
        }
    }

    #endregion

    #region Coroutine
    /// <summary>
    /// Slows from +12 by 0.6 every 0.02 seconds, so reversing to -12 takes about 40 steps, roughly
    /// 0.8 seconds, after which state 3 fixes x speed at -12.
    /// </summary>
    IEnumerator SpeedChange()
    {
        while (velocity.x > -12)
        {
            velocity.x -= 0.6f;
            CacheRigidbody.velocity = velocity;
            yield return new WaitForSeconds(0.02f);
        }
        SetBoomerangState(stateThree);
    }
    #endregion
}
