/*
 * Boots attached to the caster that speed it up for a duration read from the table at
 * skillLevels[1]. Start begins acceleration and the blow particles at once. TurnOn waits 0.3 s and
 * fades the sprite in, then Play starts the trail, the blow fade-out and the SkillTime timer.
 * Either SkillTime or the caster's DestoryEvent ends the effect. Both paths end acceleration,
 * restore normal state, detach the boots and start Over, which destroys the object three seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//疾速靴
public class Jindowin : SkillManager
{
	public ParticleSystem BlowParticle;
	public ParticleSystem Tuoweiarticle;
	public ParticleSystem disAppear;
	float times;
	float speed;
	Character character;
	bool isover;
	tk2dSprite sprite;
	CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;
	Vector3 LocalPosition = new Vector3(-1.57f,-0.6f,-0.1f);
	int level;
	GameObject source;
	void Start()
	{
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["SpeedBoost"],transform.position);
		source.transform.parent = transform;
		transform.parent = conjure;
		character = conjure.GetComponent<Character>();
		characterSpriteAnimationHelperLWF = conjure.GetComponent<CharacterSpriteAnimationHelperLWF>();
		sprite = GetComponent<tk2dSprite>();

		level = conjure.GetComponent<CharacterAttribute>().skillLevels[1];
		List<string> temp = Singleton<LoadingResources>.Instance.skillData[SkillName.Jindowin].skilldata[level - 1].skillAttribute;
		transform.localPosition = characterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
		speed = float.Parse(temp[0]);
		times = float.Parse(temp[1]);

		// isover stays true until TurnOn runs, so Update does not follow the held-item point
		// during the first 0.3 s.
		isover = true;
		character.StartAccelerate(speed);
		BlowParticle.Play();
		character.DestoryEvent += DestoryEvent;
		StartCoroutine("TurnOn");
	}

	IEnumerator TurnOn()
	{
		yield return new WaitForSeconds(0.3f);
		isover = false;
		character.AnimOfReleseSkill(SkillName.Skate);
		// Alpha rises 0.1 every 0.02 s, so from 0 it takes about ten steps, roughly 0.2 s; the
		// color is then forced to opaque white.
		while (sprite.color.a < 1)
		{
			sprite.color += new Color(0,0,0,0.1f);
			yield return new WaitForSeconds(0.02f);
		}
		BlowParticle.transform.position += new Vector3(-0.6f,-0.1f,0);
		for(int i = 0;i < BlowParticle.transform.childCount;i++)
		{
			BlowParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startLifetime = 0.4f;
		}
		sprite.color = new Color(1,1,1,1);

		Play();
	}

	void Play()
	{
		Tuoweiarticle.Play();
		StartCoroutine("TailDeal");
		StartCoroutine("SkillTime");
	}
	
	void Update () 
	{
		if (!isover)
		{
			transform.localPosition = characterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
		}
	}

	void DestoryEvent()
	{
		if (BlowParticle != null)
		{
			BlowParticle.Stop();
		}
		Tuoweiarticle.Stop();
		StopCoroutine("TurnOn");
		StopCoroutine("SkillTime");
		rigidbody.useGravity = true;
		character.EndAccelerate(speed);
		character.SetNormalState();
		transform.parent = null;
		// isover is false only between TurnOn and Over, so the vanish effect neither plays before
		// the boots appear nor plays a second time after SkillTime.
		if (!isover)
		{
			sprite.color = new Color(0,0,0,0);
			disAppear.Play();
		}
		StartCoroutine("Over");
	}

	void OnDestroy()
	{
		character.DestoryEvent -= DestoryEvent;
	}

	IEnumerator Over()
	{
		isover = true;
		yield return new WaitForSeconds(3);
		BlowParticle.Stop();
	
		Destroy(gameObject);
	}

	IEnumerator TailDeal()
	{
		yield return new WaitForSeconds(0.3f);
		// Child 1's alpha is the exit test; every child loses 0.02 alpha per frame, so starting
		// from 1 this takes about 50 frames.
		while(BlowParticle.transform.GetChild(1).GetComponent<ParticleSystem>().startColor.a > 0)
		{
			for(int i = 0;i < BlowParticle.transform.childCount;i++)
			{
				BlowParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startColor += new Color(0,0,0,- 0.02f);
			}
			yield return 0;

		}
		BlowParticle.Stop();
	}

	IEnumerator SkillTime()
	{
		yield return new WaitForSeconds(times);
		character.SetNormalState();
		character.EndAccelerate(speed);
		rigidbody.useGravity = true;
		Tuoweiarticle.Stop();
		transform.parent = null;
		sprite.color = new Color(0,0,0,0);
		disAppear.Play();
		StartCoroutine("Over");
	}
}
