/*
 * Attaches an animated glove to the caster for a level-based time, speeds the caster up and knocks
 * away other characters it touches. Start reads the speed and duration, starts SkillTime and
 * subscribes to the caster's destroy event. Update keeps the glove at the caster's held-item point
 * until an end path sets isover. Over ends the skill normally and restores the caster;
 * DestroyEvent ends it early without that restore. Both remove the acceleration with the speed
 * given to StartAccelerate and destroy the glove one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 拳击技能，
/// </summary>
public class BoxingGlove : SkillManager
{
    private BGELWFScript anim;
    private CharacterAttribute characterAttribute;
    private Character character;
    private LWFPlayerAnimatedSprite lwfSprite;
    private CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;
    //移速
    private float speed;
    //技能持续时间
    private float times;
    //技能结束标识
    private bool isover;
    //技能等级
    private int level;
    //拳击初始方位
    private Vector3 LocalPosition = new Vector3(-0.42f, -0.77f, 0f);
    void Start()
    {
        transform.parent = conjure;
        anim = this.GetComponent<BGELWFScript>();
        characterAttribute = conjure.GetComponent<CharacterAttribute>();
        character = conjure.GetComponent<Character>();
        lwfSprite = this.GetComponent<LWFPlayerAnimatedSprite>();
        characterSpriteAnimationHelperLWF = conjure.GetComponent<CharacterSpriteAnimationHelperLWF>();
        // The level is 1-based; attribute 0 is the speed bonus and attribute 1 the duration in
        // seconds.
        level = characterAttribute.skillLevels[3];
        List<string> param = Singleton<LoadingResources>.Instance.skillData[SkillName.GloveRice].skilldata[level - 1].skillAttribute;  //获取技能当前等级的属性列表
        speed = float.Parse(param[0]);
        times = float.Parse(param[1]);
        character.AnimOfReleseSkill(SkillName.Glove);
        character.StartAccelerate(speed);
        isover = false;
        StartCoroutine("SkillTime");
        transform.localScale = new Vector3(0.032f, 0.032f, 0.0001f);  //初始大小
        anim.PlayCurrentAnimation();  //播放动画
        Invoke("SetScale", 0.02f);
        character.DestoryEvent += DestroyEvent;
    }
    void Update()
    {
        if (!isover)
        {
            lwfSprite.SetTickRate(0.017f);
            transform.localPosition = characterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
        }
    }
    //设置位置
    void SetScale()
    {
        transform.localPosition = new Vector3(-1.119949f, 0.233622f, 0.081f);
    }
    //碰撞检测
    void OnTriggerEnter(Collider collider)
    {
        //碰触到角色，启用死亡方式，反击回去
        if (collider.gameObject.tag == "character" && conjure != null && collider.transform != conjure)
        {
            // This local shadows the field, so the hit target receives the death event, not the
            // caster.
            Character character = collider.gameObject.GetComponent<Character>();
            if (character != null)
            {
                character.DeathEvent(DeathStyle.Blowfly, conjure, SkillName.Glove, 0f, 0);
                // The animation component is fetched again if it is missing; if it is still
                // missing, the hit only logs.
                if (anim == null)
                {
                    anim = this.GetComponent<BGELWFScript>();
                    MyDebug.Log("BoxingGlove::OnTriggerEnter anim is null1 i get it.");
                }
                if (anim != null)
                {
                    anim.PlayAttackAnimation();
                }
                else
                {
                    MyDebug.Log("BoxingGlove::OnTriggerEnter anim is null2");
                }
            }
        }
    }
    void Over()
    {
        isover = true;
        anim.PlayCurrentAnimation();
        anim.PlayDestroyAnimation();
        collider.enabled = false;
        transform.parent = null;
        character.SetNormalState();
        character.EndAccelerate(speed);
        StartCoroutine("OverGameobj");
    }
    //强制结束技能，重置技能状态
    void DestroyEvent()
    {
        isover = true;
        collider.enabled = false;
        // Stopping SkillTime keeps Over from running later on a glove that is already ending.
        StopCoroutine("SkillTime");
        anim.PlayDestroyAnimation();
        transform.parent = null;
        character.EndAccelerate(speed);
        StartCoroutine("OverGameobj");
    }
    void OnDestroy()
    {
        character.DestoryEvent -= DestroyEvent;
    }
    //技能持续时间
    IEnumerator SkillTime()
    {
        yield return new WaitForSeconds(times);
        Over();
    }
    //结束技能
    IEnumerator OverGameobj()
    {
        yield return new WaitForSeconds(1.0f);
        Destroy(gameObject);
    }
}
