/*
 * Drives a spinning projectile that flies right from a raised start point, slows to a stop and
 * comes back left, killing any other character it touches. Start reads the flight distance for the
 * caster's skill level, sets state one (x velocity +12) and starts two coroutines. DistanceTest
 * polls every 0.04 s until that distance is covered. Then SpeedChange lowers the speed by 0.6
 * every 0.02 s until it reaches -12 and switches to state three. In state three, Update lifts the
 * projectile as it nears the caster and destroys it above y = 20, while CreateShadow spawns a
 * pooled shadow copy about 24 times a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BoomerangFe : SkillManager
{
	//定义飞镖状态
	private const int stateOne = 1;
	private const int stateTwo = 2;
	private const int stateThree = 3;
	private int state;
	/// <summary>
	/// This is added to the Euler angles once per frame, so the spin rate follows the frame rate:
	/// at 60 fps it turns -432 degrees per second.
	/// </summary>
	private Vector3 EulerAngles = new Vector3 (0, 0, -7.2f);

	//飞行速度
	private float speed; 
	//初始位置
	private float intitalPosition; 
	//阴影
	ShurikenShadow boomerangShadow;
	//创建阴影的位置
	Vector3 CreateShadowPos;
	//创建出来的阴影的position
	Transform Shadow;
	//创建阴影的EulerAngles
	Vector3 ShadowEulerAngles;

	float distance;
	int level;
	GameObject source;

	private void Awake()
	{
	}

	IEnumerator CreateShadow()
	{
		while (true) 
		{
			CreateShadowPos = transform.position;
			ShadowEulerAngles = transform.eulerAngles;
			// Position and rotation are captured before the wait, so each shadow appears where the
			// projectile was 1/24 s earlier, trailing behind it.
			yield return new WaitForSeconds (1f / 24);
			Shadow = MonoSingleton<AssembleModel>.Instance.Spawner ("BoomerangFeShadow", CreateShadowPos, Quaternion.identity, string.Empty, "prefabs");
			Shadow.eulerAngles = ShadowEulerAngles;
		}
	}

	void Start()
	{
		source = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance ().audioClip ["Boomerang"], transform.position, 1, true);
		source.transform.parent = transform;

		transform.position += new Vector3 (0, 0.3f, 0);
		//初始位置
		intitalPosition = transform.position.x;

		level = conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels [3];
		conjure.gameObject.GetComponent<Character> ().AnimOfReleseSkill (SkillName.Boomerang);

		distance = float.Parse (Singleton<LoadingResources>.Instance.skillData [SkillName.BoomerangFe].skilldata [level-1].skillAttribute[0]);

		SetBoomerangState (stateOne);
		StartCoroutine ("DistanceTest"); 
		StartCoroutine (CreateShadow ());
	} 

	private void Update()
	{
		//控制旋转
		transform.eulerAngles += EulerAngles;
		if(state==stateThree)
		{
			if(transform.position.x<conjure.position.x+8)
			{
				rigidbody.velocity += new Vector3(0f,0.3f,0);
				if(transform.position.x<conjure.position.x+2)
				{
					rigidbody.velocity += new Vector3(0,0.5f,0);
				}

				if(transform.position.y>20)
				{
					Destroy(gameObject);
				}
			}
		}
	}
	//检测距离
	IEnumerator DistanceTest()
	{
		if(transform.position.x>= intitalPosition+ distance )
		{
			SetBoomerangState(stateTwo);
			StopCoroutine("DistanceTest");
		}
		else
		{
			yield return new WaitForSeconds(0.04f);
			StartCoroutine("DistanceTest");
		}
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
			speed = 12f;
			rigidbody.velocity = new Vector3(speed, 0f,0f);
			break;
		case stateTwo:
			StartCoroutine("SpeedChange");
			break;
		case stateThree:
			speed = -12f;
			rigidbody.velocity = new Vector3(speed, 0f,0f);
			break;
		}
	}

	void OnDestroy()
	{
		Destroy (source);
		StopAllCoroutines ();
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.CompareTag ("character")) 
		{
			if(conjure != null && collision.transform != conjure)
			{
				collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical,conjure,SkillName.Boomerang,0,0);
			}
		}
	}
	//速度变化
	IEnumerator SpeedChange()
	{
		// Speed starts at 12 and drops 0.6 per step, so roughly 40 restarts of this coroutine
		// bring it to -12 and hand over to state three.
		if(speed<=-12f)
		{
			SetBoomerangState(stateThree);
			StopCoroutine("SpeedChange");
		}
		else
		{
			speed -= 0.6f;
			//改变维戴你速度
			rigidbody.velocity = new Vector3(speed, 0f , 0f);
			//等待一定的时间,再执行下一次的速度改变
			yield return new WaitForSeconds(0.02f);
			StartCoroutine("SpeedChange");
		}
	}
}
