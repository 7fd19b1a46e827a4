/*
 * Spawner that reads skillLevels[1] and the Electrode skill data for that level, then drops
 * ballCount pooled Mine objects one second apart just below the caster before destroying itself.
 * The caster's destroy event ends it early, which also stops further drops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Mines : SkillManager 
{
    #region Variable

    private int level;
    private GameObject target;
    private int ballCount;
    private float skilledTime;

    #endregion

    #region MonoBehaviour
    // Use this for initialization
    void Start () {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[1];
        // Entry 0 is the mine count; entry 1 is stored in skilledTime, while each mine receives
        // the whole list through Init.
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Electrode].skilldata[level - 1].skillAttribute;
        ballCount = int.Parse(skillParam[0]);
        skilledTime = float.Parse(skillParam[1]);
        // Started by name so the count is passed as the coroutine's argument.
        StartCoroutine("MineMuch", ballCount);
        conjure.GetComponent<Character>().DestoryEvent += DestroyEvent;
    }
    #endregion

    #region Method

    private void DestroyEvent()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
    }

    #endregion

    #region Corountine

    IEnumerator MineMuch(int value) 
    {
        while (value > 0)
        {
            Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("Mine", conjure.position + new Vector3(-0.2f, -0.1f, 0.1f), Quaternion.identity, string.Empty, "prefabs");
            conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Mine);
            SkillManager SM = skill.GetComponent<SkillManager>();
            SM.Init(conjure, null, skillParam);
            SM.Fire();
            value--;
            yield return new WaitForSeconds(1f);
        }
        DestroyEvent();

    }

    #endregion
}
