/*
 * Fires a burst of Decemagic projectiles, 0.15 s apart, from just in front of the caster. The
 * count is attribute 0 of the caster's second-level table row, and the whole row goes to each
 * projectile's Init. With a count of 4, the last projectile leaves after about 0.45 s and the
 * spawner destroys itself 0.15 s later. The caster's DestoryEvent ends it sooner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Decemagics : SkillManager 
{
	int level;
	int skillCount;

	void Start()
	{
		level = conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels [1];
		skillParam = Singleton<LoadingResources>.Instance.skillData [SkillName.Decemagic].skilldata [level-1].skillAttribute;
		
		skillCount = int.Parse (skillParam [0]);
		CacheCharacter.DestoryEvent += DestroyEvent;
		CacheCharacter.AnimOfReleseSkill (SkillName.Decemagic);
		StartCoroutine (SpawnDecemagic (skillCount));
	}

	void OnDestroy()
	{
		conjure.GetComponent<Character> ().DestoryEvent -= DestroyEvent;
	}

	void DestroyEvent()
	{
		Destroy (CacheGameObject);
	}

	IEnumerator SpawnDecemagic(int num)
	{
		while (num>0)
		{
			Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner ("Decemagic", conjure.position + new Vector3 (0.3f, 0.1f, 0), Quaternion.identity, string.Empty, "prefabs");
			SkillManager SM = skill.GetComponent<SkillManager> ();
			SM.Init (conjure, null, skillParam , null);
			SM.Fire ();
			num -= 1;
			yield return new WaitForSeconds(0.15f);
		}
		DestroyEvent();
	}
}
