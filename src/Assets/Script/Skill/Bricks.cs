/*
 * Throws a series of Brick projectiles one second apart from the caster's position, with the count
 * read from the skill table at the caster's first skill level. Each brick gets the caster as its
 * conjure. DartsMuch counts down by restarting itself and destroys this spawner at zero; the
 * caster's DestoryEvent destroys it early.
 */
using UnityEngine;
using System.Collections;

public class Bricks: SkillManager 
{
	GameObject target;
	int times;
	int level;
	private void OnEnable()
	{
	}
	
	void Start()
	{
		level = conjure.gameObject.GetComponent<CharacterAttribute> ().skillLevels [0];
		times = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Brick].skilldata [level-1].skillAttribute [0]);
		StartCoroutine ("DartsMuch" , times);
		conjure.GetComponent<Character> ().DestoryEvent += DestroyEvent;
	}
	
	private void Update()
	{
	}

	void DestroyEvent()
	{
		Destroy (gameObject);
	}

	void OnDisable()
	{
		if(gameObject.activeSelf)
			conjure.GetComponent<Character> ().DestoryEvent -= DestroyEvent;
	}

	IEnumerator DartsMuch(int num)
	{
		if(num>0)
		{
			Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner ("Brick", conjure.position, Quaternion.identity, string.Empty, "prefabs");
			conjure.gameObject.GetComponent<Character> ().AnimOfReleseSkill (SkillName.Dart);
			skill.GetComponent<SkillManager> ().conjure = conjure;
			num -= 1;
			yield return new WaitForSeconds (1f);
			StartCoroutine ("DartsMuch", num);
		}
		else
		{
			Destroy(gameObject);
			StopCoroutine ("DartsMuch");
		}
	}
}
