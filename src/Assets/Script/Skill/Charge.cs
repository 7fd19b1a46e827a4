/*
 * Gives the player a speed boost parented behind the caster. It reads speed (attribute 0) and
 * duration (attribute 1) from the skill table at the caster's second skill level, and ends the
 * acceleration with the same speed value it started with. Afterwards Update fades the particles by
 * lowering start lifetime 0.01 per frame: a 0.5 s lifetime at 60 fps takes 50 frames, about 0.83
 * s, before the object is destroyed. The caster's DestoryEvent destroys it at once without the
 * fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Charge : SkillManager 
{
	public ParticleSystem particle;
	Character character ;
	bool IsRecycle;
	float times;
	float speed;
	int level;
	GameObject source;
	
	void Start()
	{
	
		source = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance().audioClip["SpeedBoost"], transform.position, 1, false);
		source.transform.parent = transform;

		transform.parent = conjure;
		particle.Play ();
		transform.localPosition = new Vector3 (-0.5f, 0.8612199f, 0.1f);
		character = conjure.GetComponent<Character> ();
		level = conjure.GetComponent<CharacterAttribute> ().skillLevels [1];

		List<string> strs = Singleton<LoadingResources>.Instance.skillData [SkillName.Charge].skilldata [level-1].skillAttribute;
		times = float.Parse(strs [1]);
		speed = float.Parse(strs [0]);
		character.StartAccelerate (speed);
		character.AnimOfReleseSkill (SkillName.Charge);
		StartCoroutine ("SkillTime");
		character.DestoryEvent += DestoryEvent;
	}
	
	void Update()
	{
		if (IsRecycle) 
		{
            if (particle.startLifetime > 0)
            {
                particle.startLifetime -= 0.01f;
            }
            else
            {
                particle.Stop();
                Destroy(gameObject);
            }
		}
	}
	
	void DestoryEvent()
	{
		IsRecycle = false;
		particle.Stop();
		Destroy(gameObject);
	}
	
	void OnDestroy()
	{
		character.DestoryEvent -= DestoryEvent;
	}
	
	IEnumerator SkillTime()
	{
		yield return new WaitForSeconds (times);
		character.EndAccelerate (speed);
		IsRecycle = true;
	}
}
