/*
 * Spawns Electrode mines from the caster one per second, then destroys itself. The count comes
 * from skillParam[0] at the level read from skill slot 1. Each mine gets the same parameter list
 * through Init, so it reads its lifetime from skillParam[1]. Destroying this object on the
 * caster's DestoryEvent stops the remaining spawns.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 召唤物控制技能 
/// </summary>
public class Electrodes : SkillManager{

    int level;
    GameObject target;//发射物
    int skillCount;//技能释放数量
    float skillTime;
    void Start()
    {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[1];//获取对应的等级
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Electrode].skilldata[level - 1].skillAttribute;//获取等级对应的特效参数
        skillCount = int.Parse(skillParam[0]);
        skillTime = float.Parse(skillParam[1]);
        StartCoroutine("SpawnSkill", skillCount);
        if (conjure != null)
        {
            CacheCharacter.DestoryEvent += DestroyEvent;
        }
    }


    private void DestroyEvent()
    {
        Destroy(CacheGameObject);
    }
    void OnDestroy()
    {
        if (conjure != null)
        {
            CacheCharacter.DestoryEvent -= DestroyEvent;
        }

    }
    IEnumerator SpawnSkill(int value)
    {
        while (value > 0)
        {
            // Example: with a count of 2, mines appear at 0 and 1 seconds and the creator is gone
            // at 2.
            Transform skill = AssembleModel.Instance.Spawner("Electrode", conjure.position + new Vector3(-0.2f, -0.1f, 0.1f), Quaternion.identity);
            CacheCharacter.AnimOfReleseSkill(SkillName.Electrode);
            SkillManager SM = skill.GetComponent<SkillManager>();
            SM.Init(conjure, null, skillParam);
            SM.Fire();
            value--;
            yield return new WaitForSeconds(1f);
        }
        DestroyEvent();
    }
}
