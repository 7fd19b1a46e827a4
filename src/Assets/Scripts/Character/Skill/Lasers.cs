/*
 * A held launcher on the caster that fires a burst of "Bubble" projectiles and then removes
 * itself. Start reads the shot count and a duration from the skill table using skillLevels[0]. It
 * plays the opening clip, switches to the loop clip after 0.5 s and starts DartsMuch. Each shot
 * spawns a bubble just right of the caster, hands it the caster and the duration in attribute_1,
 * plays a sound and bobs the launcher up 0.2 and back. Finishing normally calls Over, which also
 * restores the caster's normal state; the caster's DestoryEvent cuts the burst short instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//能量飞镖
public class Lasers : SkillManager
{
	bool isover = false;
	bool isAnim;
	Character character;
	CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;
	Vector3 LocalPosition = new Vector3(2.5f,-0.76f,0.081f);
	GameObject target;
	float number;
	float time;
	int level;
	tk2dSpriteAnimator anim;
	public ParticleSystem effect;

	void OnEnable () 
	{

	}

	void Start ()
	{
		transform.parent = conjure;
		level = conjure.GetComponent<CharacterAttribute>().skillLevels[0];
		anim = GetComponent<tk2dSpriteAnimator>();
		// The row is level - 1, so skill level 1 reads row 0; entry 0 is the shot count and entry
		// 1 the time given to each bubble.
		List<string> temp = Singleton<LoadingResources>.Instance.skillData[SkillName.Bubble].skilldata[level-1].skillAttribute;
		number = float.Parse(temp[0]);
		time = float.Parse(temp[1]);
		
		character = conjure.GetComponent<Character>();
		anim.Play("juanzhou1");
		characterSpriteAnimationHelperLWF = conjure.GetComponent<CharacterSpriteAnimationHelperLWF>();
		isover = false;
		isAnim = false;
		StartCoroutine("DartsMuch",(int)number);

		Invoke("Play",0.5f);
		character.DestoryEvent += DestroyEvent;

		// The launcher is placed relative to the held-item point reported by the caster's
		// animation helper.
		transform.localPosition = characterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!isover)
		{
		}
	}

	void Play()
	{
		anim.Play("juanzhou2");
	}

	void Over()
	{
		isover = true;
		anim.Play("juanzhou3");
		character.SetNormalState();
		Destroy(gameObject,0.5f);
	}

	void DestroyEvent()
	{
		isover = true;
		StopCoroutine("DartsMuch");
		anim.Play("juanzhou3");
		Destroy(gameObject,0.5f);
	}

	void OnDestroy()
	{
		// This removes the handler added in Start, so the caster's event keeps no reference to a
		// destroyed launcher.
		character.DestoryEvent -= DestroyEvent;
	}

	/// <summary>
	/// Each shot takes 0.3 + 0.1 + 0.6 = 1 s, so 3 shots take 3 s, followed by a 1 s pause before
	/// Over.
	/// </summary>
	IEnumerator DartsMuch(int num)
	{
		while (num > 0) 
		{
			yield return new WaitForSeconds(0.3f);
			character.AnimOfReleseSkill(SkillName.Mine);
			iTween.MoveAdd(gameObject,iTween.Hash("y",0.2f,"time",0.1f,"easetype",iTween.EaseType.linear));
			Transform skill = AssembleModel.Instance.Spawner("Bubble",conjure.position + new Vector3(0.1f,0,0), Quaternion.identity,string.Empty, "prefabs");
			SkillManager SM = skill.GetComponent<SkillManager>();
			SM.conjure = conjure;
			
			SM.attribute_1 = time;
			SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance ().audioClip ["SlowGun"], transform.position);
			num--;
			yield return new WaitForSeconds(0.1f);
			iTween.MoveAdd(gameObject,iTween.Hash("y",-0.2f,"time",0.2f,"easetype",iTween.EaseType.linear));
			yield return new WaitForSeconds(0.6f);
		}
		
		yield return new WaitForSeconds(1);
		Over();
		
		StopCoroutine("DartsMuch");
	}
}
