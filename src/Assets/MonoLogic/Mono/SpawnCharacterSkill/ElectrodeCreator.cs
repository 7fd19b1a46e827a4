/*
 * A pooled land mine. Each Fire resets its physics and flags, registers it under a new id in
 * CharacterMessage.intance.skillLibrary and starts the lifetime timer. It falls at a capped speed,
 * sticks to the first object tagged earth, arms itself and then rocks periodically. An armed mine
 * kills any other character entering its trigger. It returns to the pool on CauseDamage, when its
 * lifetime runs out, or after falling below y -50.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 单个特殊技能的脚本
/// </summary>
public class Electrode : SkillManager
{

    private Vector3 Velocity = new Vector3(0, -8, 0);
    private bool isBoomEnable;
    private float time = 2;
    private float count;
    private float high;

    private bool moveEnable;

    public GameObject child_Collider;

    private bool isRetry;

    private float skillTime;

    private int OnlyID;

    private Vector3 angelCache = Vector3.zero;

    public override void Init(Transform owner, Transform target,List<string> skillParam,string extraParam = null)
    {
        base.Init(owner, target, skillParam);
        // An empty list leaves skillTime unchanged, so the value from an earlier use of this
        // pooled object, or zero, is kept.
        if (skillParam.Count > 0)
        {
            skillTime = float.Parse(skillParam[1]);
        }
    }

    public override void Fire()
    {
        base.Fire();
        isRetry = false;
        moveEnable = false;
        isBoomEnable = false;
        CacheRigidbody.useGravity = true;
        CacheCollider.enabled = true;
        // Layer 12 while falling; landing switches it to layer 14.
        CacheGameObject.layer = 12;
        CacheRigidbody.velocity = Vector3.zero;
        CacheTransform.eulerAngles = Vector3.zero;
        child_Collider.SetActive(false);
        // The id is the library's current count plus one, so the first mine registered gets 1.
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, CacheGameObject);
        StartCoroutine("DestoryTime");
    }

    void Update()
    {
        // Caps the fall: once downward speed exceeds 8, gravity is turned off and velocity is held
        // at exactly 8 downward.
        if (CacheRigidbody.velocity.y < -8f)
        {
            CacheRigidbody.useGravity = false;
            CacheRigidbody.velocity = Velocity;
        }
        if (CacheTransform.position.y < -50f && !isRetry)
        {
            // isRetry makes sure only one of this check and DestoryTime despawns the mine.
            isRetry = true;
            AssembleModel.Instance.Despawn(CacheTransform);
        }
        if (moveEnable)
        {
            // Each frame adds high degrees (3 after WaitForJump) to the z rotation. Each time a
            // limit check passes, high flips sign and count rises. At 4, rocking stops and
            // WaitForJump starts the next round two seconds later.
            angelCache.z = high;
            CacheTransform.eulerAngles += angelCache;
            if (CacheTransform.eulerAngles.z > 30)
            {
                high = high * -1;
                count++;
            }
            if (CacheTransform.eulerAngles.z < -30)
            {
                high = high * -1;
                count++;
            }
            if (count == 4)
            {
                moveEnable = false;
                StartCoroutine("WaitForJump");
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("earth"))
        {
            CacheRigidbody.velocity = Vector3.zero;
            CacheRigidbody.useGravity = false;
            CacheCollider.enabled = false;
            child_Collider.SetActive(true);
            // Copies the ground's rotation and parents to it, so the mine moves with the surface
            // it landed on.
            CacheTransform.eulerAngles = collision.transform.eulerAngles;
            CacheTransform.parent = collision.transform;
            isBoomEnable = true;
            CacheGameObject.layer = 14;
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["LandMineDrop"], CacheTransform.position);
            StartCoroutine("WaitForJump");
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("character") && collision.transform != conjure && isBoomEnable)
        {
            collision.GetComponent<Character>().DeathEvent(DeathStyle.Mine, conjure, SkillName.Electrode, 0, OnlyID);
        }
    }
    
    //释放方法由角色动画条帧获取并执行
    public override void CauseDamage()
    {
        child_Collider.SetActive(false);
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_1"], CacheTransform.position);
        Instantiate(Resources.Load("Effect/Mine_Explode") as GameObject, CacheTransform.position + new Vector3(0 , 0 , -0.5f),Quaternion.identity);
        AssembleModel.Instance.Despawn(CacheTransform);
    }

    public bool Check(Transform value)
    {
        if (value == conjure)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only for an armed mine and a transform other than the caster, whereas Check excludes
    /// only the caster.
    /// </summary>
    public bool Over(Transform value)
    {
        if (isBoomEnable && value != conjure)
        {
            return true;
        }
        return false;
    }

    IEnumerator WaitForJump()
    {
        yield return new WaitForSeconds(time);
        count = 0;
        high = 3;
        moveEnable = true;
    }

    IEnumerator DestoryTime()
    {
        yield return new WaitForSeconds(skillTime);
        if (!isRetry)
        {
            isRetry = true;
            AssembleModel.Instance.Despawn(CacheTransform);
        }
    }
}
