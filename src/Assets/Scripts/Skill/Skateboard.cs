/*
 * Attaches a skateboard to the caster that grants a speed buff, plus a shield buff when the level
 * data asks for one, for the skill duration. Start reads speed, duration and shield values from
 * the level's parameters, plays a sound parented to the board and registers for the caster's
 * destroy event. Update pins the board under the caster's held-item position until the skill ends.
 * It ends when SkillTime elapses or when DestoryEvent fires; both paths stop the particles, drop
 * the board with gravity and a 90-degree tilt, and destroy it after 3 s.
 */
using UnityEngine;
using System.Collections;

public class Skateboard : SkillManager
{
    public ParticleSystem trailParticle;
    public ParticleSystem shieldParticle;
    int level;

    /// <summary>
    /// Offset added to the held-item position so the board sits below the character.
    /// </summary>
    Vector3 LocalPosition = new Vector3(-0.52f, -1.03f, 0.1f);
    bool isOver;

    GameObject source;

    string addSpeed;
    float skillTime;
    string shieldNum;
    void Start()
    {
        // The sound object is parented to the board so it follows it.
        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["SpeedBoost"], transform.position);
        source.transform.parent = transform;

        CacheTransform.parent = conjure;

        level = conjure.GetComponent<CharacterAttribute>().skillLevels[(int)SkillIndex.Skateboard];
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Skateboard].skilldata[level - 1].skillAttribute;

        addSpeed = skillParam[0];
        skillTime = float.Parse(skillParam[1]);
        // Parameters are strings: index 0 is the speed bonus, 1 the duration in seconds, 2 the
        // shield amount; speed and shield go to the buff manager as text.
        shieldNum = skillParam[2];

        // A shield value of 0 means no shield buff and the shield particle stops at once;
        // non-numeric text throws here.
        if (int.Parse(shieldNum) == 0)
        {
            shieldParticle.Stop();
        }
        else
        {
            CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.SHIELD, skillTime, shieldNum, ShieldSubEvent);
        }
        CacheCharacter.AnimOfReleseSkill(SkillName.Skateboard);

        CacheCharacter.mBuffMgr.AddBuff(CacheCharacter, BuffID.ADDSPEED, skillTime, addSpeed);
        isOver = false;
        StartCoroutine(SkillTime());
        CacheCharacter.DestoryEvent += DestoryEvent;
    }
    void ShieldSubEvent()
    {
        if (shieldNum == null)
        {
            Util_zh.SetLocalZ(shieldParticle.transform, -15);
        }
    }
    void Update()
    {
        if (!isOver)
        {
            CacheTransform.localPosition = CacheCharacterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
        }
    }
    void StopParticle()
    {
        // The shield particle is stopped here only when a shield was granted; both particles are
        // moved to local z -15.
        if (int.Parse(shieldNum) > 0)
        {
            shieldParticle.Stop();
            Util_zh.SetLocalZ(shieldParticle.transform, -15);
        }
        trailParticle.Stop();
        Util_zh.SetLocalZ(trailParticle.transform, -15);
    }

    void DestoryEvent()
    {
        isOver = true;
        // Stopping coroutines keeps SkillTime from running its own teardown on a board that is
        // already ending.
        StopAllCoroutines();

        StopParticle();

        CacheRigidbody.useGravity = true;
        CacheTransform.parent = null;
        iTween.RotateAdd(CacheGameObject, iTween.Hash("z", 90, "time", 1));
        Destroy(CacheGameObject, 3);
    }
    void OnDestroy()
    {
        // Unsubscribes only while a caster is still set, matching the subscription made in Start.
        if (conjure != null)
        {
            CacheCharacter.DestoryEvent -= DestoryEvent;
        }
    }
    IEnumerator SkillTime()
    {
        yield return new WaitForSeconds(skillTime);
        StopParticle();

        // The timed end also returns the caster to its normal state, which the destroy-event path
        // does not do.
        CacheCharacter.SetNormalState();
        CacheRigidbody.useGravity = true;
        CacheTransform.parent = null;

        iTween.RotateAdd(CacheGameObject, iTween.Hash("z", 90, "time", 1));
        isOver = true;

        Destroy(CacheGameObject, 3);
    }
}
