/*
 * Launches a timed volley of shuriken projectiles from the caster. Start reads the caster's skill
 * level and takes the shot count from that level's parameters. A coroutine then spawns one
 * projectile per second and finally destroys this controller. The controller is also destroyed
 * early if the caster's destroy event fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shurikens : SkillManager
{
    int level;
    int skillCount;
    void Start()
    {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[(int)SkillIndex.Shuriken];
        // Skill levels are 1-based, so level 1 maps to skilldata[0]; a level of 0 would index -1
        // and throw.
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Shuriken].skilldata[level - 1].skillAttribute;

        skillCount = int.Parse(skillParam[0]);

        StartCoroutine(SpawnSkill(skillCount));

        if (conjure != null)
        {
            // Subscribed only when a caster exists; OnDisable removes the handler so a destroyed
            // controller is not called back.
            CacheCharacter.DestoryEvent += DestroyEvent;
        }
    }
    void DestroyEvent()
    {
        Destroy(CacheGameObject);
    }

    void OnDisable()
    {
        if (conjure != null)
        {
            CacheCharacter.DestoryEvent -= DestroyEvent;
        }
    }

    IEnumerator SpawnSkill(int count)
    {
        while (count > 0)
        {
            Transform skill = AssembleModel.Instance.Spawner("Shuriken", conjure.position, Quaternion.identity);
            CacheCharacter.AnimOfReleseSkill(SkillName.Shuriken);
            SkillManager SM = skill.GetComponent<SkillManager>();
            // Each projectile receives the caster and this level's parameter list, with no target.
            SM.Init(conjure, null, skillParam);
            SM.Fire();

            count--;
            yield return new WaitForSeconds(1);
        }
        DestroyEvent();
    }
}
