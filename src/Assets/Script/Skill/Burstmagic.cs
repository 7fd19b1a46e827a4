/*
 * Attaches a burning aura to the caster for a time taken from the skill table. Start parents it to
 * the caster, adds a speed buff of the same length, plays the effect and a looping sound, and any
 * other character entering its trigger is killed. Both the SkillTime timer and the caster's
 * DestoryEvent end the aura through DestroyEvent, which disables the collider, stops the effect
 * and sound, and destroys the object after 0.3 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Burstmagic : SkillManager
{

	public ParticleSystem burstEffect;
	float skillTime;
	string addSpeed;
	int level;

	private GameObject source;
	void Start ()
	{
		//设置技能的父级物体
		CacheTransform.parent = conjure;
		//置空被技能抓取的局部坐标
		CacheTransform.position = conjure.position + new Vector3(0.0f, 0.0f, 0.0f);

		level = conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels [2];
		Debug.Log ("level : " + level);
		// Attribute 0 is the speed bonus, handed to the buff as a string, and attribute 1 is the
		// duration in seconds.
		skillParam = Singleton<LoadingResources>.Instance.skillData [SkillName.Burstmagic].skilldata [level-1].skillAttribute;
		addSpeed = skillParam [0];
		skillTime = float.Parse (skillParam [1]);

		CacheCharacter.AnimOfReleseSkill (SkillName.Burstmagic);
		CacheCharacter.mBuffMgr.AddBuff (CacheCharacter , BuffID.ADDSPEED , skillTime , addSpeed , null , null);
		CacheCharacter.DestoryEvent += DestroyEvent;
		StartCoroutine ("SkillTime");

		burstEffect.Play ();
		source = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance ().audioClip ["Pepper"], CacheTransform.position, 0.6f, true);
		source.transform.parent = CacheTransform;
	} 

	private void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == "character")
		{
			if(conjure != null && collider.transform != conjure)
			{
				collider.GetComponent<Character>().DeathEvent(DeathStyle.Fire,conjure,SkillName.Burstmagic,0,0);
			}
		}
	}
	private void Over()
	{
		DestroyEvent();
	}
	void DestroyEvent()
	{
		CacheCollider.enabled = false;
		CacheRigidbody.useGravity = true;
		Destroy (source);
		burstEffect.Stop ();
		Destroy (CacheGameObject ,0.3f);
	}

	void OnDestroy()
	{
		CacheCharacter.DestoryEvent -= DestroyEvent;
	}

	IEnumerator SkillTime()
	{
		yield return new WaitForSeconds (skillTime);
		Over ();
	}
}
