/*
 * Holds a saw in the caster's hand for a duration from the skill table, killing other characters
 * that enter its trigger while a speed buff of the same length runs. Update pins the saw to the
 * held-item position plus a fixed offset until it is ended. A start sound plays once, and
 * AudioPlay then adds a looping idle sound after the start clip's length. The timer ends the saw
 * through Over, which also returns the caster to its normal state, and the caster's DestoryEvent
 * ends it through DestroyEvent, which stops the timer. Either way the saw drops under gravity with
 * a 90-degree twist and is destroyed after 1 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Chainsaw : SkillManager
{
	bool isover;
	Vector3 LocalPosition;
	//音效组件的物体
	GameObject source;
	AudioClip clip;
	string addSpeed;
	float skillTime;
	int level;
	
	void Start()
	{
		clip = ResourceLoading.GetInstance().audioClip["BrutalImpactOn"];
		source = SoundManager.intance.Play3DAudioClip (clip, CacheTransform.position, 1, false);
		source.transform.parent = CacheTransform;

		//锯子的父级物体设为角色
		CacheTransform.parent = conjure;

		level = conjure.GetComponent<CharacterAttribute> ().skillLevels [3];
		skillParam = Singleton<LoadingResources>.Instance.skillData [SkillName.Chainsaw].skilldata [level-1].skillAttribute;
		addSpeed = skillParam [0];
		skillTime = float.Parse (skillParam [1]);
		LocalPosition = new Vector3 (1.05f, -0.58f, 0.081f);
		//设置动画播放层
		CacheCharacter.AnimOfReleseSkill(SkillName.Chainsaw);
		CacheCharacter.mBuffMgr.AddBuff (CacheCharacter, BuffID.ADDSPEED, skillTime, addSpeed, null, null);

		isover = false;
		StartCoroutine ("SkillTime");
		StartCoroutine ("AudioPlay" , clip.length);
		CacheCharacter.DestoryEvent += DestroyEvent;
	}
	
	void Update()
	{
		//跟随角色骨骼
		if(!isover)
		{
			// The offset (1.05, -0.58, 0.081) is added in the caster's local space, which works
			// because Start parented the saw to the caster; once isover is set, the saw is left
			// free to fall.
			CacheTransform.localPosition = CacheCharacterSpriteAnimationHelperLWF.GetHeldItemLocalPosition () + LocalPosition;
		}
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.CompareTag("character"))
		{
			if(conjure != null && collider.transform != conjure)
			{
				collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical,conjure,SkillName.Chainsaw,0,0);
			}
		}
	}

	IEnumerator AudioPlay(float time)
	{
		yield return new WaitForSeconds (time);
		source = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance ().audioClip ["BrutalImpactIdle"], CacheTransform.position, 1, true);
		source.transform.parent = CacheTransform;

	}
	
	private void Over()
	{
		isover = true;
		//关闭对于敌人的碰撞触发器
		CacheCollider.enabled = false;
		//开启重力
		CacheRigidbody.useGravity = true;
		//将自己的父级物体设为空值,以免影响到角色
		CacheTransform.parent = null;
		//将自己掉落
		iTween.RotateAdd(CacheGameObject, iTween.Hash("z", -90, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        CacheCharacter.SetNormalState();
        //过一段时间,销毁自己
        Destroy(CacheGameObject , 1);
	}
	
	void DestroyEvent()
	{
		isover = true;
		//关闭对于敌人的碰撞触发器
		CacheCollider.enabled = false;
		//开启重力
		CacheRigidbody.useGravity = true;
		//将自己的父级物体设为空值,以免影响到角色
		CacheTransform.parent = null;
        //关闭计时器
        StopCoroutine("SkillTime");
		//将自己掉落
		iTween.RotateAdd(CacheGameObject, iTween.Hash("z", -90, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		//过一段时间,销毁自己
		Destroy(CacheGameObject , 1);
	}
	
	void OnDestroy()
	{
		if (CacheCharacter != null) 
		{
			CacheCharacter.DestoryEvent -= DestroyEvent;
		}
	}

	IEnumerator SkillTime()
	{
		yield return new WaitForSeconds (skillTime);
		Over ();
	}
}
