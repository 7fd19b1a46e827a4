/*
 * Spawner that reads the caster's Messfiled level from skillLevels[1], takes the count from entry
 * 0 of that level's data, and releases that many Messfiled projectiles one second apart at a small
 * offset from the caster, then destroys itself. If the caster raises its destroy event earlier,
 * this object is destroyed and no further projectiles spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Messfileds : SkillManager 
{
    private int level;
    private int skillCount;
	// Use this for initialization
	void Start () 
    {
		level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[1];
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Messfiled].skilldata[level - 1].skillAttribute;
        skillCount = int.Parse(skillParam[0]);
        StartCoroutine(SpawnMessfiled(skillCount));
        if (conjure != null)
        {
            CacheCharacter.DestoryEvent += DestroyEvent;
        }
	}

    #region Method
    private void DestroyEvent()
    {
        Destroy(CacheGameObject);
    }
    /// <summary>
    /// Unsubscribing here keeps the caster's event from holding a handler for a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (conjure != null)
        {
            CacheCharacter.DestoryEvent -= DestroyEvent;
        }
    }
#endregion
    #region Corountine

    IEnumerator SpawnMessfiled(int value)
    {
        while (value>0)
        {
            Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("Messfiled", conjure.position + new Vector3(-0.2f, 0.5f, 0.1f), Quaternion.identity, string.Empty, "prefabs");
            CacheCharacter.AnimOfReleseSkill(SkillName.Messfiled);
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
