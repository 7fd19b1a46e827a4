/*
 * Spawns a series of wool projectiles from the caster. The count, tie time and slow amount come
 * from the caster's level for NPCs, or from the skill table for players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wools : SkillManager
{
	GameObject wool;
	int times;
	public float DecelerateTime;
	public float DecelerateSpeed;
	int level;

	void Start()
	{
		if(conjure.gameObject.GetComponent<CharacterAttribute>().roleID==BaseCharacterID.NPC){
			wool=Resources.Load("Prefab/NPCWool") as GameObject;
			level=conjure.gameObject.GetComponent<CharacterAttribute>().roleLevel;
			// An NPC at level 25 gives 3 wools, 1.5 + 25 * 0.05 = 2.75 s of tie time, and speed
			// 0.2.
			times=(int)(level/10)+1;
			DecelerateTime=1.5f+level*0.05f;
			DecelerateSpeed=0.2f;
		}else{ 
			wool=PrefabNeeds.prefab["Wool"];
			level=conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[4];
			// The row is the Wool skill level minus one. Entry 0 is the count, entry 1 the speed,
			// and entry 2 the time.
			List<string> table = Singleton<LoadingResources>.Instance.skillData [SkillName.Wool].skilldata [level - 1].skillAttribute;
			times=int.Parse(table[0]);
			DecelerateTime=float.Parse(table[2]);
			DecelerateSpeed=float.Parse(table[1]);
		}
		// Destroying this spawner when the caster goes stops any remaining spawns, because its
		// coroutines end with it.
		conjure.GetComponent<Character>().DestoryEvent +=DestroyEvent;
		conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Wool);
		StartCoroutine("WoolMuch",times);
	}
	void Update()
	{
		
	}
	void DestroyEvent()
	{
		Destroy(this.gameObject);
	}
	void OnDestroy()
	{
		conjure.GetComponent<Character>().DestoryEvent -=DestroyEvent;
	}
	/// <summary>
	/// Spawns one wool, then restarts itself every 0.3 s until num reaches zero. A count of 0 or
	/// less still spawns one wool.
	/// </summary>
	IEnumerator WoolMuch(int num)
	{
		GameObject skill=Instantiate(wool,conjure.position+new Vector3(-0.2f,0.2f,0.1f),Quaternion.identity) as GameObject;
		SkillManager SM=skill.GetComponent<SkillManager>();
		SM.conjure=conjure;
		SM.attribute_1=DecelerateTime;
		SM.attribute_2=DecelerateSpeed;
		num--;
		if(num>0){
			yield return new WaitForSeconds(0.3f);
			StartCoroutine("WoolMuch",num);
		}else{
			StopCoroutine("WoolMuch");
			Destroy(this.gameObject);
		}
	}
}
