/*
 * Spawner that, on Start, looks up the caster's MasterBall level in skillLevels[0], reads count,
 * distance and time from that level's data, and launches that many pooled MasterBall projectiles
 * one second apart before destroying itself. Each projectile receives the caster and the same
 * parameter list through Init and is then fired. If the caster raises its destroy event first,
 * this object is destroyed and the spawning stops with it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MasterBalls : SkillManager 
{

    #region Variable

    private int level;
    private GameObject target;
    private int skillCount;
    private float skillDistance;
    private float skillTime;

    #endregion

    #region MonoBehaviour
    // Use this for initialization
    void Start () {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[0];
        // level is 1-based, so level 1 reads skilldata[0].
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.MasterBall].skilldata[level - 1].skillAttribute;
        skillCount = int.Parse(skillParam[0]);
        skillDistance = float.Parse(skillParam[1]);
        skillTime = float.Parse(skillParam[2]);
        StartCoroutine(SpawnSkill(skillCount));
        CacheCharacter.DestoryEvent += DestroyEvent;
    }
    #endregion

    #region Method

    private void DestroyEvent()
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

#endregion

    #region Corountine

    IEnumerator SpawnSkill(int num)
    {
        while (num > 0)
        {
            Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("MasterBall", conjure.position, Quaternion.identity, string.Empty, "prefabs");
            CacheCharacter.AnimOfReleseSkill(SkillName.MasterBall);
            SkillManager SM = skill.GetComponent<SkillManager>();
            SM.Init(conjure, null, skillParam);
            SM.Fire();
            num--;
            yield return new WaitForSeconds(1f);
        }
        DestroyEvent();
        
    }

    #endregion


}
