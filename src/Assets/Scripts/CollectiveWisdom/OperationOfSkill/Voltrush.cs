/*
 * Gives the caster a timed speed buff. Start attaches this object and its sound behind the caster,
 * reads the speed and duration for the caster's level, adds the ADDSPEED buff and schedules Over
 * after that duration. DestroyEvent, reached through Over or the caster's DestoryEvent, stops the
 * effect, lets the object fall under gravity and destroys it and its sound.
 */
using UnityEngine;

public class Voltrush : SkillManager
{
    

	int level;

    GameObject source;

	float buffTime;

    string addSpeed;
    public ParticleSystem effect;
    void Start()
    {

        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["SpeedBoost"], transform.position);
        source.transform.parent = CacheTransform;
        CacheTransform.parent = conjure;
        // Local offset from the caster, so the effect sits behind and above the character.
        transform.localPosition = new Vector3(-2.5f, 1, -0.1f);
		level = conjure.GetComponent<CharacterAttribute>().skillLevels[(int)SkillName.Voltrush];

		// Attribute 0 is the speed string passed to the buff, and attribute 3 is the duration in
		// seconds.
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Voltrush].skilldata[level-1].skillAttribute;
        addSpeed = skillParam[0];
        buffTime = float.Parse(skillParam[3]);

        CacheCharacter.AnimOfReleseSkill(SkillName.Voltrush);

        CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.ADDSPEED, buffTime, addSpeed , null, null);
        effect.Play();
        Invoke("Over",buffTime);
        CacheCharacter.DestoryEvent += DestroyEvent;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "character")
        {
            if (conjure != null && collider.transform != conjure)
            {   
            }
        }
    }

	void Over()
	{
        DestroyEvent();
	}


    void DestroyEvent()
    {
        CacheCollider.enabled = false;
        CacheRigidbody.useGravity = true;
        CacheTransform.parent = null;
        CancelInvoke("DestroyEvent");
        effect.Stop();
        Destroy(source);
        Destroy(CacheGameObject);
    }

    void OnDestroy()
    {
        // Unsubscribes so the caster's event no longer points at a destroyed skill.
        CacheCharacter.DestoryEvent -= DestroyEvent;
    }
}
