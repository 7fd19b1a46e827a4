/*
 * Drops a chain of Bomb mines, one per second, and each drop triggers the caster's cast animation.
 * The count is roleLevel / 10 + 1, so level 9 gives 1 and level 25 gives 3. It destroys itself
 * after the last drop or when the caster fires DestoryEvent.
 */
using UnityEngine;
using System.Collections;

public class Bombs : SkillManager 
{
	GameObject target;
	int numbers;
	int level;

	void OnEnable()
	{
	}

	void Start () 
	{
		
		level = conjure.GetComponent<CharacterAttribute>().roleLevel;
		conjure.GetComponent<Character>().DestoryEvent += this.DestroyEvent;
		numbers = (int)(level / 10f) + 1;
		StartCoroutine("MineMuch",numbers);
	}

	void Update () 
	{
	}

	void DestroyEvent()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		if (conjure != null)
		{
			conjure.GetComponent<Character>().DestoryEvent -= this.DestroyEvent;
		}
	}

	IEnumerator MineMuch(int value)
	{
		Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("Bomb", conjure.position + new Vector3(-0.2f,-0.1f,0.1f),
		                          Quaternion.identity, string.Empty, "prefabs");
		
		conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Mine);
		skill.GetComponent<SkillManager>().conjure = conjure;
		// Each call spawns one mine and restarts itself with one fewer until none remain.
		value -- ;
		yield return new WaitForSeconds(1f);
		if (value > 0)
		{
			StartCoroutine("MineMuch", value);
		}
		else
		{
			DestroyEvent();
			StopCoroutine("MineMuch");
		}
	}
}
