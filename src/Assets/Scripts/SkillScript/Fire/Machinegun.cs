/*
 * Holds a gatling gun at the caster's hand and fires a level-based number of pooled bullets one
 * second apart. It then drops the gun with gravity and destroys it. Update tracks the hand until
 * one of the two end paths sets isover. The level's whole attribute list is passed to each bullet,
 * which reads its range from that list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 加特林技能
/// </summary>
public class Machinegun : SkillManager
{
    //枪口特效
    public ParticleSystem effect;
    private GameObject target;
    //使用结束标记
    private bool isover;
    private int level;
    private float skillCount;
    //枪在角色操作下的初始位置
    private Vector3 LocalPosition = new Vector3(1f, -0.76f, 0.081f);
    private void Start()
    {
        level = conjure.GetComponent<CharacterAttribute>().skillLevels[2];  //获取当前技能等级
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Machinegun].skilldata[level - 1].skillAttribute; //获取对应等级技能属性
        skillCount = float.Parse(skillParam[0]);   //发射数量
        CacheTransform.parent = conjure;   //设置加特林执行者为父物体，
        isover = false;
        CacheCharacter.DestoryEvent += DestroyEvent;  //注册移除该对象事件
        CacheCharacter.AnimOfReleseSkill(SkillName.BrutaImpact);
        StartCoroutine("OpenFire");  
    }
    void Update()
    {
        if (!isover)
        {
            CacheTransform.localPosition = CacheCharacterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition; //获取人物当前手持物品方位
        }
    }
    // 技能结束
    void Over()
    {
        // Normal end: restores the caster's state, then the gun tips over and falls for a second
        // before OverGameobj removes it.
        isover = true;
        CacheTransform.parent = null;
        iTween.RotateAdd(CacheGameObject, iTween.Hash("z", -90, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        CacheRigidbody.useGravity = true;
        CacheCharacter.SetNormalState();
        StartCoroutine("OverGameobj");
    }
    //技能卡住，强制结束技能
    void DestroyEvent()
    {
        // Forced end: stops the firing and the effect and destroys after one second, but does not
        // call SetNormalState.
        isover = true;
        CacheTransform.parent = null;
        StopCoroutine("OpenFire");
        effect.Stop();
        iTween.RotateAdd(CacheGameObject, iTween.Hash("z", -90, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        CacheRigidbody.useGravity = true;
        Destroy(CacheGameObject, 1);
    }
    void OnDestroy()
    {
        CacheCharacter.DestoryEvent -= DestroyEvent;
    }
    //进行射击运作
    IEnumerator OpenFire()
    {
        yield return new WaitForSeconds(0.2f);
        effect.Play();
        yield return new WaitForSeconds(1.15f);
        // The first shot comes 1.35 s after start. A count of 3 fires at 1.35, 2.35 and 3.35 s and
        // calls Over at 4.35 s.
        while (skillCount > 0)
        {
            skillCount--;
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Firelock"], CacheTransform.position, 1, false, 0.0f);
            Transform bullet = MonoSingleton<AssembleModel>.Instance.Spawner("MachinegunBullet", CacheTransform.position + new Vector3(0.8f, 0, 0), Quaternion.identity, string.Empty, "prefabs");
            SkillManager SM = bullet.GetComponent<SkillManager>();
            // Init runs before Fire so the bullet has its range before it records its start x.
            SM.Init(conjure, null, skillParam, null);
            SM.Fire();
            yield return new WaitForSeconds(1f);
        }
        Over();
    }
    IEnumerator SkillTime()
    {
        yield return new WaitForSeconds(0.5f);
    }
    //技能结束，禁用对象
    IEnumerator OverGameobj()
    {
        yield return new WaitForSeconds(1f);
        Destroy(CacheGameObject);
    }
}
