/*
 * Spinning boomerang. It flies right at 12 until it has gone 10 + roleLevel units, then slows and
 * reverses to -12. On the way back it climbs near the caster and destroys itself above y 20.
 * Throughout, it leaves shadow sprites, plays a looping sound parented to it, and kills any
 * character other than its caster.
 */
using UnityEngine;
using System.Collections;

public class Boomerang : SkillManager 
{
	int stateOne = 1;
	int stateTwo = 2;
	int stateThree = 3;
	int state;
	float speed;
	float intitalPosition;
	ShurikenShadow boomerangShadow;
	Vector3 EulerAngles = new Vector3(0, 0, 25f);
	Vector3 CreateShadowPos;
	Transform Shadow;
	Vector3 ShadowEulerAngles;
	float distance;
	int level;
	GameObject source;

	void Awake()
	{
	}

	IEnumerator CreateShadow()
	{
		while (true)
		{
			CreateShadowPos = transform.position;
			ShadowEulerAngles = transform.eulerAngles;
			// The position is captured before the wait, so each shadow appears where the boomerang
			// was 1/24 s earlier.
			yield return new WaitForSeconds(1f/24);
			Shadow = MonoSingleton<AssembleModel>.Instance.Spawner("BoomerangShadow", CreateShadowPos,
			                                   Quaternion.identity, string.Empty, "prefabs");
			Shadow.eulerAngles = ShadowEulerAngles;
		}
	}
	
	void Start () 
	{
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boomerang"],transform.position,1f,true);
		source.transform.parent = transform;
		transform.position += new Vector3(0, 0.3f, 0);
		intitalPosition = transform.position.x;
		level = conjure.GetComponent<CharacterAttribute>().roleLevel;
		distance = 10f + level;
		StartCoroutine(DistanceTest());
		SetBoomerangState(stateOne);
		StartCoroutine(CreateShadow());
	}

	void Update () 
	{
		// Turns 25 degrees per frame, so the spin rate follows the frame rate.
		transform.eulerAngles += EulerAngles;
		if (state == stateThree)
		{
			// Within 8 units of the caster it climbs by 0.3 per frame, and within 2 units by 0.8
			// per frame.
			if (transform.position.x < conjure.position.x + 8f)
			{
				rigidbody.velocity += new Vector3(0, 0.3f, 0);
				if (transform.position.x < conjure.position.x + 2f)
				{
					rigidbody.velocity += new Vector3(0, 0.5f, 0);
				}
				if (transform.position.y > 20f)
				{
					Destroy(gameObject);
				}
			}
		}
	}
	
	IEnumerator DistanceTest()
	{
		while (transform.position.x < intitalPosition + distance)
		{
			yield return new WaitForSeconds(0.04f);
		}
		SetBoomerangState(stateTwo);
		StopCoroutine("DistanceTest");
	}
	
	void SetBoomerangState(int newState)
	{
		// state starts at 0, so the first call from Start passes this guard.
		if (state == newState)
		{
			return;
		}
		state = newState;
		switch (newState)
		{
			case 1:
				speed = 12f;
				rigidbody.velocity = new Vector3(speed, 0, 0);
				break;
			case 2:
				StartCoroutine(SpeedChange());
				break;
			case 3:
				
				speed = -12f;
				rigidbody.velocity = new Vector3(speed, 0, 0);
				break;
		}
	}

	void OnDestroy()
	{
		// Ends the endless shadow loop.
		StopAllCoroutines();
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.CompareTag("character"))
		{
			if (conjure != null && collision.transform != conjure)
			{
				collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical, conjure, SkillName.Boomerang, 0, 0);
			}
		}
	}

	IEnumerator SpeedChange()
	{
		// Steps of 0.6 every 0.02 s take about 40 steps, roughly 0.8 s, to go from 12 to -12.
		while(speed > -12f)
		{
			speed -= 0.6f;
			rigidbody.velocity = new Vector3(speed, 0, 0);
			yield return new WaitForSeconds(0.02f);
		}
		SetBoomerangState(stateThree);
	}
}
