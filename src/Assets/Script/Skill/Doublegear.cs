/*
 * Runs a boomerang-style projectile set up through Init and Fire instead of Start: Init reads the
 * outward and return distances and starts a looping sound, and Fire raises the projectile 0.3,
 * records its starting x and launches it. DistanceTest waits until it is frontDistance past the
 * start, then SpeedChange turns x velocity from +12 to -12, and state three brings it back. Once
 * behind the start, Update bends it upward, harder past backDistance, and destroys it above y =
 * 20. Meanwhile a shadow is spawned about every 0.042 s and touched characters are killed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Doublegear : SkillManager
{
	//定义飞镖状态
	private const int stateOne = 1;
	private const int stateTwo = 2;
	private const int stateThree = 3;
	private int state;
	private Vector3 EulerAngles = new Vector3 (0, 0, 25);

	//初始位置
	private float intitalPosition; 
	//阴影
	ShurikenShadow shurikenShadow;
	//创建阴影的位置
	Vector3 CreateShadowPos;
	//创建出来的阴影的position
	Transform Shadow;
	//创建阴影的EulerAngles
	Vector3 ShadowEulerAngles;

	float frontDistance;
	float backDistance;
	int level;
    GameObject source;
    /// <summary>
    /// Velocity is kept in a field so that SpeedChange and SetBoomerangState change only its x,
    /// while Update refreshes it from the rigidbody and changes only its y.
    /// </summary>
    Vector3 velocity;

    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam)
    {
        base.Init(owner, target, skillParam, extraParam);
        
        if (skillParam.Count > 0)
        {
            frontDistance = float.Parse(skillParam[0]);
            backDistance = float.Parse(skillParam[1]);
        }
        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boomerang"], CacheTransform.position, 1, true);
        source.transform.parent = CacheTransform;
    }

    public override void Fire()
    {
        base.Fire();
        CacheTransform.position += new Vector3(0, 0.3f, 0);
        //初始位置
        intitalPosition = CacheTransform.position.x;
        CacheCharacter.AnimOfReleseSkill(SkillName.Shuriken);
        velocity = Vector3.zero;
        // DistanceTest runs right here up to its first wait, which it reaches at once while
        // frontDistance is positive, because x still equals the start.
        StartCoroutine(DistanceTest());
        SetBoomerangState(stateOne);
        StartCoroutine(CreateShadow());
    }
    
	private void Update()
	{
		//控制旋转
        CacheTransform.eulerAngles += EulerAngles;
        if (state == stateThree)
        {
            if (CacheTransform.position.x <= intitalPosition)
            {
                velocity = CacheRigidbody.velocity;
                velocity.y += 0.3f;
                CacheRigidbody.velocity = velocity;
                // With start x = 0 and backDistance 3, y speed grows 0.3 per frame from x ≤ 0, and
                // 0.8 per frame in all once x is below -3.
                if (CacheTransform.position.x < intitalPosition - backDistance)
                {
                    velocity.y += 0.5f;
                    CacheRigidbody.velocity = velocity;
                }
                if (CacheTransform.position.y > 20)
                {
                    Destroy(CacheGameObject);
                }
            }
        }
	}

	IEnumerator CreateShadow()
	{
		while (true) 
		{
			CreateShadowPos = CacheTransform.position;
            ShadowEulerAngles = CacheTransform.eulerAngles;
            yield return new WaitForSeconds(0.042f);
			Shadow = MonoSingleton<AssembleModel>.Instance.Spawner ("DoublegearShadow", CreateShadowPos, Quaternion.identity, string.Empty, "prefabs");
			Shadow.eulerAngles = ShadowEulerAngles;
		}
	}

	//检测距离
	IEnumerator DistanceTest()
	{
		while(CacheTransform.position.x < intitalPosition+ frontDistance)
		{
			yield return new WaitForSeconds(0.04f);
		}
        SetBoomerangState(stateTwo);
        StopCoroutine("DistanceTest");
	}

	private void SetBoomerangState(int newState)
	{
		if(state==newState)
		{
			return;
		}
		//状态转换
		state  = newState;
		switch (newState)
		{
		case stateOne:
            velocity.x = 12f;
			CacheRigidbody.velocity = velocity;
			break;
		case stateTwo:
			StartCoroutine(SpeedChange());
			break;
		case stateThree:
            velocity.x = -12f;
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
		if (collision.gameObject.CompareTag ("character")) 
		{
			if(conjure != null && collision.transform != conjure)
			{
                collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical, conjure, SkillName.Doublegear, 0, 0);
			}
		}
	}
	//速度变化
	IEnumerator SpeedChange()
	{
        // From +12, x speed falls 0.6 per 0.02 s step, about 40 steps, before state three sets it
        // to exactly -12.
        while (velocity.x > -12f)
        {
            velocity.x -= 0.6f;
            //改变维戴你速度
            CacheRigidbody.velocity = velocity;
            //等待一定的时间,再执行下一次的速度改变
            yield return new WaitForSeconds(0.02f);
        }

        SetBoomerangState(stateThree);
	}
}
