/*
 * Drops a number of Fist traps from the caster one per second, then destroys itself. The count
 * comes from the first EarthTrap attribute at the level in skill slot 2. The caster's DestoryEvent
 * destroys this object earlier and stops the remaining drops.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 管理召唤物的消耗
/// </summary>
public class Traps : SkillManager {

    private GameObject target;//发射物
    private int numbers;//技能生成的数量
    private int level;//技能的等级
    private Transform skill;//召唤物展示
    void OnEnable()
    {
      
    }
    void Start()
    {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[2];
        numbers = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.EarthTrap].skilldata[level - 1].skillAttribute[0]);
        StartCoroutine("TrapsMuch", numbers);
        conjure.GetComponent<Character>().DestoryEvent += DestroyEvent;
    }

    void Update()
    {
    }

    private void DestroyEvent()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (conjure != null)
        {
            conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
        }

    }

    IEnumerator TrapsMuch(int value)
    {
        while (value > 0)
        {
            // Spawned traps get no Init or Fire call; they only receive conjure, which is set
            // after spawning. The z position is fixed at -1.1 instead of following the caster.
            skill = AssembleModel.Instance.Spawner("Fist", new Vector3(conjure.position.x  - 0.2f, conjure.position.y - 0.1f, -1.1f), Quaternion.identity);
            conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Mine);
            skill.GetComponent<SkillManager>().conjure = conjure;
            value--;
            yield return new WaitForSeconds(1f);
        }
        DestroyEvent();
    }
}
