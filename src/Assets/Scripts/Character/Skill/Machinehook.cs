/*
 * A chain hook attached to the caster that extends to a maximum length and then retracts.
 * WaitProduce runs once per frame and adds variable to length. Update copies length into the tiled
 * chain's width and slides the whole object along local x. When length passes hookLength, GoBack
 * flips and enlarges the step and turns off the hook collider. Once length drops to 10 or below,
 * the object is destroyed. MachinehookCollider on the Hook child can call GoBack early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//机械钩
public class Machinehook : SkillManager
{
	tk2dTiledSprite tiledChain;

	Transform chain;

	float length;
	float pos;
	Transform hook;
	int level;

	GameObject sphere;

	float hookLength;
	float variable = 30f;

	List<GameObject> spheres = new List<GameObject>();
	Vector2 hookLen = new Vector2(0, 40);
	Vector3 hookLPos = new Vector3(0,-0.5f,0.1f);
	void Start ()
	{
		CacheTransform.parent = conjure;
		CacheTransform.localPosition = new Vector3(-16,-0.5f,0.1f);
		chain = CacheTransform.FindChild("Chain");

		hook = chain.FindChild("Hook");
		
		tiledChain = chain.FindChild("TiledChain").GetComponent<tk2dTiledSprite>();

		hook.GetComponent<MachinehookCollider>().conjure = conjure;
		hook.GetComponent<MachinehookCollider>().hook = this;

		level = conjure.GetComponent<CharacterAttribute>().skillLevels[3];
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Machinehook].skilldata[level - 1].skillAttribute;
		// Example: a table value of 4 gives 200 length units, reached in 7 steps of 30.
		hookLength = float.Parse(skillParam[0]) * 50;
		Debug.Log("Machinehook len : " + hookLength);

		pos = 0.1f;
		StartCoroutine("WaitProduce");

		CacheCharacter.AnimOfReleseSkill(SkillName.Machinehook);
	}

	void Update ()
	{
		hookLen.x = length;
		tiledChain.dimensions = hookLen;

		// pos is 1% of length, so local x = 0.03 × length - 16; at length 200 that is -10.
		hookLPos.x =3 * pos - 16;
		CacheTransform.localPosition = hookLPos;

	}

	IEnumerator WaitProduce()
	{
		yield return 0;
		length += variable;
		pos = 0.01f * length;

		if(length > hookLength)
		{
		
			GoBack();
		}

		
		// length only grows until GoBack, so this test ends the loop only during retraction.
		if(length > 10)
		{
			StartCoroutine("WaitProduce");
		}
		else
		{
			Destroy(CacheGameObject);
		}
	}

	IEnumerator AddSphere()
	{
		yield return new WaitForSeconds(0.02f);
		GameObject s = Instantiate(sphere) as GameObject;
		s.transform.parent = transform;
		s.transform.localPosition = new Vector3(5,0.2f,-0.15f);
		spheres.Add(s);
	}

	public void GoBack()
	{
		hook.gameObject.collider.enabled = false;
		// The step is negated and then enlarged: with hookLength 200 it becomes -30 - 10 = -40 per
		// frame.
		variable *= -1;
		variable -= hookLength/20f;

		for(int i = 0;i < spheres.Count;i++)
		{
			spheres[i].transform.parent = null;
		}
	}
}
