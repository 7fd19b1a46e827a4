/*
 * Spawns a series of Doublegear skill objects at the caster, one per second, then removes itself.
 * Start reads the level from skill slot 1, loads that level's parameters and starts SpawnSkill.
 * Each spawn plays the caster's release animation and passes the same parameter list to the
 * spawned object through Init before Fire. Subscribing to the caster's DestoryEvent means the
 * caster's destruction destroys this object and stops the remaining spawns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Doublegears : SkillManager {

    private int level;
    private int skillCount;

    private void Start()
    {
        level = conjure.transform.GetComponent<CharacterAttribute>().skillLevels[1];
        // Levels are 1-based, so a level of 0 would index before the start of skilldata.
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Doublegear].skilldata[level - 1].skillAttribute;
        skillCount = int.Parse(skillParam[2]);
        StartCoroutine(SpawnSkill(skillCount));
        conjure.GetComponent<Character>().DestoryEvent += DestroyEvent;
    }

    private void  DestroyEvent()
    {
        Destroy(CacheGameObject);
    }

    void OnDisable()
    {
        if (conjure != null)
        {
            conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
        }

    }

    IEnumerator SpawnSkill(int count)
    {
        while (count > 0)
        {
            Transform skill = AssembleModel.Instance.Spawner("Doublegear", conjure.position, Quaternion.identity);
            conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Doublegear);
            SkillManager SM = skill.GetComponent<SkillManager>();
            SM.Init(conjure, null, skillParam);
            SM.Fire();
            count--;
            // Example: with skillParam[2] = 3, spawns happen at 0, 1 and 2 seconds, and the
            // creator destroys itself at 3 seconds.
            yield return new WaitForSeconds(1f);
        }
        DestroyEvent();
    }
}
