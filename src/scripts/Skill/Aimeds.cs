/*
 * Launches a column of Aimed crosshairs for the Bamboo skill, with their count read from the skill
 * data for the caster's level in slot 5.
 */
using UnityEngine;
using System.Collections;
//发射周期瞄准准星
public class Aimeds : SkillManager 
{
	GameObject aimed;
	int level;
	public int number = 8;
	float distance = 100;

	void Start ()
	{
		level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[5];
		// Levels index from 1: level 1 reads entry 0.
		number = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Bamboo].skilldata[level - 1].skillAttribute[0]);
		for (int i = 0; i < number; i++)
		{
			StartCoroutine("Initial", i);
		}
	}

	IEnumerator Initial(int i)
	{
		// Crosshair i appears at 0.3 × (i + 1) s and 2.5 - 0.8i above the caster: i = 0 at 0.3 s
		// and +2.5, i = 3 at 1.2 s and +0.1.
		yield return new WaitForSeconds(0.3f * (i + 1));
		Transform aim = MonoSingleton<AssembleModel>.Instance.Spawner("Aimed",
		                                              new Vector3(800, conjure.position.y + (2.5f - 0.8f * i), -1.2f),
		                                              Quaternion.identity, string.Empty, "prefabs"); 
		SkillManager SM = aim.GetComponent<SkillManager>();
		SM.conjure = conjure;
		SM.attribute_1 = distance;
		SM.attribute_2 = i;
		SM.attribute_3 = number;
		yield return new WaitForSeconds(2);
		Destroy(gameObject);
	}

	void Update () 
	{
	}
}
