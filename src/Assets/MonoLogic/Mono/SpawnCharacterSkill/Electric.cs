/*
 * Gives the caster a timed speed boost with an attached field that shocks other characters it
 * touches. Start parents the object to the caster at a fixed offset and reads speed, lifetime and
 * shock time from the level data. It then starts the acceleration and schedules Over. Over ends
 * the boost with the same speed value before destroying the object, while the caster's
 * DestoryEvent destroys it without calling EndAccelerate.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 单个特殊技能的脚本
/// </summary>
public class Electric : SkillManager {

    private tk2dSprite sprite;
    private float ExistTime;//存在的时间

    public float AccelerarateSpeed;

    private Character character;//加速的角色
    public float ElectricShockTime = 2f;//电击时间
    private int level;
    private GameObject source;
    void Start()
    {
        // The sound is parented to this object so it moves with it, and DestroyEvent destroys
        // both.
        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["SpeedBoost"], transform.position);
        source.transform.parent = transform;
        transform.parent = conjure;
        transform.localPosition = new Vector3(-2.5f, 1f, -0.1f);
        level = conjure.GetComponent<CharacterAttribute>().skillLevels[4];
        List<string> skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Electric].skilldata[level - 1].skillAttribute;
        ExistTime = float.Parse(skillParam[1]);
        ElectricShockTime = float.Parse(skillParam[2]);
        AccelerarateSpeed = float.Parse(skillParam[0]);
        character = conjure.GetComponent<Character>();
        character.AnimOfReleseSkill(SkillName.Electric);
        character.StartAccelerate(AccelerarateSpeed);
        Invoke("Over" , ExistTime);
        character.DestoryEvent += DestroyEvent;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "character" && conjure != null && collider.transform != conjure )
        {
            Character beCollider = collider.gameObject.GetComponent<Character>();
            if (beCollider.GetIsNormalNoProtected())
            {
                // Only characters for which GetIsNormalNoProtected returns true are shocked, for
                // ElectricShockTime seconds.
                beCollider.Heart_NetWorkDone(HeartStyle.Electric, ElectricShockTime, 0, 0, 0);
            }
        }

    }

    void Over()
    {
        character.EndAccelerate(AccelerarateSpeed);
        DestroyEvent();
    }

    private void DestroyEvent()
    {
        collider.enabled = false;
        rigidbody.useGravity = true;
        transform.parent = null;
        CancelInvoke("DestroyEvent");
        Destroy(source);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        character.DestoryEvent -= DestroyEvent;
    }
}
