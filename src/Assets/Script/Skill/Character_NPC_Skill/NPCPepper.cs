/*
 * Puts a fire aura on an NPC: it speeds the caster up and kills other characters entering its
 * trigger. Speed and duration both come from role level; at level 30, each is 2.5 + 0.033 × 30 =
 * 3.49. When the timer ends, Over removes the acceleration and calls DestroyEvent, which the
 * caster's DestoryEvent also calls directly.
 */
using UnityEngine;
using System.Collections;

public class NPCPepper : SkillManager
{
	
	ParticleSystem ps;
	float ExistTime;
	public float AccelerarateSpeed;
	Character character;
	int level;

	private GameObject source;
	void Start ()
	{
		ps = GetComponent<ParticleSystem> ();
		//设置技能的父级物体
		transform.parent = conjure;

		level = conjure.GetComponent<CharacterAttribute> ().roleLevel;
		AccelerarateSpeed = 2.5f + 0.033f * level;
		ExistTime = 2.5f + 0.033f * level;

		character = conjure.GetComponent<Character> ();
		character.AnimOfReleseSkill (SkillName.Electric);
		character.StartAccelerate (AccelerarateSpeed);
		character.DestoryEvent += DestroyEvent;
		StartCoroutine ("SkillTime");

		ps.Play ();

		source = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance ().audioClip ["Pepper"], transform.position, 0.6f, true);
		source.transform.parent = transform;
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == "character")
		{
			if(conjure != null && collider.transform != conjure)
			{
				collider.GetComponent<Character>().DeathEvent(DeathStyle.Fire,conjure,SkillName.GloveRice,0,0);
			}
		}
	}
	
	private void Over()
	{
		character.EndAccelerate (AccelerarateSpeed);
		DestroyEvent();
	}

	void DestroyEvent()
	{
		//障碍物失去碰撞器
		collider.enabled = false;
		// With gravity on and the parent cleared below, the aura falls away from the caster during
		// the 1 s before it is destroyed.
		rigidbody.useGravity = true;
		//将自己的父级物体设为空
		transform.parent = null;

		Destroy (source);
		//停止发射粒子
		ps.Stop ();
		Destroy (gameObject , 1f);
	}

	void OnDestroy()
	{
		character.DestoryEvent -= DestroyEvent;
	}

	IEnumerator SkillTime()
	{
		yield return new WaitForSeconds (ExistTime);
		Over ();
	}
}
