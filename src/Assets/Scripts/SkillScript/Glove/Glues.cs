/*
 * Fires a level-based number of glue drops from just above and behind the caster, 0.1 s apart,
 * then destroys itself. GlueMuch restarts itself with one fewer drop each time. The caster's
 * destroy event ends the volley early by destroying this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 胶水技能主脚本
/// </summary>
public class Glues : SkillManager
{
    //胶水预制
    private GameObject glue;
    //每次发射数量
    private int times;
    //发射速度
    private float speed;
    private int level;
    //初始
    private float positionX;

    void Start()
    {
        conjure.GetComponent<Character>().DestoryEvent += DestroyEvent;   //注册移除事件
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[2];   //获取技能当前等级
        List<string> param = Singleton<LoadingResources>.Instance.skillData[SkillName.Glue].skilldata[level - 1].skillAttribute;   //获取等级属性
        speed = float.Parse(param[1]);
        // Attribute 0 is the drop count and attribute 1 the slow value each drop carries; the
        // level is 1-based.
        times = int.Parse(param[0]);
        StartCoroutine("GlueMuch", times);
    }
    void Update()
    {

    }
    //移除事件
    private void DestroyEvent()
    {
        Destroy(gameObject);
    }
    void OnDestroy()
    {
        conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
    }
    /// <summary>
    /// 多重发射
    /// 每隔0.1秒发射一个胶水，直到数量用完
    /// </summary>
    IEnumerator GlueMuch(int num)
    {
        yield return new WaitForSeconds(0.1f);
        // Only the first call sees num equal to times, and it also fixes positionX as the starting
        // point.
        if (num == times)  //第一次发射
        {
            Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("Glue", new Vector3(conjure.position.x - 0.2f, conjure.position.y + 0.4f, -1.039f), Quaternion.identity, string.Empty, "prefabs");
            positionX = conjure.position.x - 0.2f;
            skill.GetComponent<SkillManager>().attribute_1 = speed;
            skill.GetComponent<SkillManager>().conjure = conjure;
        }
        else  //之后的发射
        {
            // positionX advances by 0.6 at most once per drop, and only while the caster is right
            // of it.
            if (conjure.position.x > positionX)
            {
                positionX += 0.6f;
            }
            Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("Glue", new Vector3(conjure.position.x - 0.2f, conjure.position.y + 0.4f, -1.039f), Quaternion.identity, string.Empty, "prefabs");
            SkillManager SM = skill.GetComponent<SkillManager>();
            SM.conjure = conjure;
            SM.attribute_1 = speed;
        }
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Glue"], transform.position, 1, false, 0.0f);
        num--;
        // With times 3, drops spawn about 0.1, 0.2 and 0.3 s after start, and the object is
        // destroyed after the third.
        if (num > 0)
        {
            StartCoroutine("GlueMuch", num);
        }
        else
        {
            StopCoroutine("GlueMuch");
            Destroy(gameObject);
        }
    }
}
