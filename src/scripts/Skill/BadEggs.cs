/*
 * Fires the BadEggs skill. It plays a sound, reads the count, DecelerateSpeed and DecelerateTime
 * for the caster's level from skill slot 0, and plays the caster's cast animation. It then spawns
 * that many BadEgg objects at once at the same point, and destroys itself after two seconds or
 * when the caster fires DestoryEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class BadEggs : SkillManager 
{
	int level;
	GameObject badEgg;
	int Number;
	float DecelerateTime;
	float DecelerateSpeed;

	void Start () 
	{
		SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Banana"],transform.position,1f,false);
		// Paired with the removal in OnDestroy, so a destroyed caster takes this launcher with it.
		conjure.GetComponent<Character>().DestoryEvent += this.DestroyEvent;
		level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[0];
		List<string> skillAttribute = Singleton<LoadingResources>.Instance.skillData[SkillName.BadEggs].skilldata[level - 1].skillAttribute;
		Number = int.Parse(skillAttribute[0]);
		DecelerateTime = float.Parse(skillAttribute[2]);
		DecelerateSpeed = float.Parse(skillAttribute[1]);
		conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.BadEggs);
		BadEggsMuch(Number);
	}

	void DestroyEvent()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		conjure.GetComponent<Character>().DestoryEvent -= this.DestroyEvent;
	}

	void BadEggsMuch(int num)
	{
		Transform obj = null;
		for (int i = 0; i < num; i ++ )
		{
			obj = MonoSingleton<AssembleModel>.Instance.Spawner("BadEgg",
			                                     		conjure.position + new Vector3(0.2f, 0.8f, 0.1f),
			                                     		Quaternion.identity, string.Empty, "prefabs");
			SkillManager SM = obj.GetComponent<SkillManager>();
			SM.conjure = conjure;
			// The index drives each egg's launch force; attribute_2 and attribute_3 carry the time
			// and the speed.
			SM.attribute_1 = i;
			SM.attribute_2 = DecelerateTime;
			SM.attribute_3 = DecelerateSpeed;
		}
		Invoke("OnFinish", 2f);
	}

	void OnFinish() 
	{
		Destroy(gameObject);
	}
}
