/*
 * Crosshair held near the right screen edge. Each time it is enabled it shows and animates its
 * sprite, and after one second it spawns a Bamboo 30 units to its right and turns transparent. The
 * Bamboo inherits this object's conjure and attribute_1, so the caster and the travel distance
 * pass through from whoever spawned the crosshair.
 */
using UnityEngine;
using System.Collections;

public class Aimed : SkillManager 
{
	private int STATE_1 = 1;
	private int STATE_2 = 2;
	private int STATE_3 = 3;
	private int STATE_4 = 4;
	tk2dSpriteAnimator anim;
	tk2dSprite sprite;
	GameObject bamboo;
	int STATE;
	int count;
	bool positiveRotationEnable;
	bool reverseRotationEnable;
	bool flashingEnable;
	Vector3 velocity;
	public float distance;
	
	int countTurn;

	void Awake()
	{
		anim = GetComponent<tk2dSpriteAnimator>();
		sprite = GetComponent<tk2dSprite>();
		countTurn = 0;
	}

	/// <summary>
	/// Awake zeroes countTurn, so the sound is skipped the first time the object is enabled and
	/// played on every later enable.
	/// </summary>
	void OnEnable()
	{
		//播放声音
		if(countTurn > 0)
		{
		 	SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Aimed"],transform.position,1f,false);
		}
		sprite.scale = new Vector3(1f, 1f, 1f);
		sprite.SetSprite("瞄准0001");
		anim.Play();
		sprite.color = new Color(1f, 1f, 1f, 1f);
		StartCoroutine("SetLine");
		countTurn ++ ;
		count = 0;
		// Set directly rather than through SetAimedState, so STATE differs from 1 and the call
		// below reaches EnterStateOne.
		STATE = STATE_4;
		positiveRotationEnable = false;
		reverseRotationEnable = false;
		SetAimedState(STATE_1);
	}

	void Start () 
	{
		transform.parent = Camera.main.transform;
	}
	
	IEnumerator SetLine()
	{
		// One second after enabling, enter state 3 to spawn the Bamboo, then hide the crosshair by
		// zeroing alpha.
		yield return new WaitForSeconds(1f);
		SetAimedState(STATE_3);
		sprite.color = new Color(1f, 1f, 1f, 0f);
	}

	IEnumerator SetColor(float time)
	{
		yield return new WaitForSeconds(0.05f);
		sprite.color = new Color(1f, 1f, 1f, 0f);
		yield return new WaitForSeconds(0.05f);
		sprite.color = new Color(1f, 1f, 1f, 1f);
		if (time > 0.1f)
		{
			time -= 0.02f;
		}
		StartCoroutine("SetColor", time);
	}

	void Update () 
	{
		// World x of the point at 90% of the screen width. Only x is replaced, so any x given at
		// spawn is overwritten every frame.
		Vector3 temp = new Vector3(9 * Camera.main.pixelWidth / 10, 0, 0);
		float pixelLength = Camera.main.ScreenToWorldPoint(temp).x;
		transform.position = new Vector3(pixelLength, transform.position.y, transform.position.z);
	}

	void SetAimedState(int newState)
	{
		if (STATE == newState)
		{
			return;
		}
		STATE = newState;
		switch (newState)
		{
			case 1:
				EnterStateOne();
				break;
			case 2:
				EnterStateeTwo();
				break;
			case 3:
				EnterStateThree();
				break;
			case 4:
				EnterStateFour();
				break;
		}
	}

	private void EnterStateOne()
	{
		positiveRotationEnable = true;
	}

	private void EnterStateeTwo()
	{
		positiveRotationEnable = false;
		reverseRotationEnable = true;
	}

	private void EnterStateThree()
	{
		reverseRotationEnable = false;
		flashingEnable = true;
		// Spawned at z -1.2, 30 units right of the crosshair; the Bamboo fades in and travels left
		// from there.
		Transform obj = MonoSingleton<AssembleModel>.Instance.Spawner("Bamboo", new Vector3(transform.position.x + 30, transform.position.y, -1.2f), Quaternion.identity, string.Empty, "prefabs");
		SkillManager _skill = obj.GetComponent<SkillManager>();
		_skill.conjure = conjure;
		_skill.attribute_1 = attribute_1;
	}

	private void EnterStateFour()
	{
		flashingEnable = false;
		MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
	}

	public Transform Conjure
	{
		get
		{
			return conjure;
		}
		set
		{
			conjure = value;
		}
	}
}
