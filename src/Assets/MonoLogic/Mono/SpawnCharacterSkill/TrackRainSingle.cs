/*
 * A projectile that flies along its local x axis at 15 units per second, optionally drifting down,
 * and kills other characters it touches with the Fire death style.
 */
using UnityEngine;
/// <summary>
/// 单个特殊技能的脚本
/// </summary>
public class Bullet : SkillManager{
    
    //子弹初始位置
    private Vector3 initPos;

    void Start()
    {
        initPos = transform.position;
        transform.parent = null;
    }

    void Update()
    {
        Vector3 var = transform.position - initPos;
        // attribute_1 is the range. With 30, a straight shot is destroyed after 2 seconds. With
        // attribute_2 = 1 the speed is about 15.03, so it is destroyed slightly sooner.
        if (Mathf.Sqrt(var.x * var.x + var.y * var.y + var.z * var.z) >= attribute_1)
        {
            Destroy(gameObject);
        }
        if (attribute_2 == 1)
        {
            transform.Translate(new Vector3(15f, -1f, 0) * Time.deltaTime);
        }
        else
        {
            transform.Translate(new Vector3(15f, 0, 0) * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("character") && conjure != collision.transform)
        {
            collision.GetComponent<Character>().DeathEvent(DeathStyle.Fire, conjure, SkillName.TrackRain);
        }
    }
    //脱离初始化
    public void Divorce()
    {
        transform.parent = null;
    }

    //攻击方法由动画帧触发
    public override void CauseDamage()
    {
        Destroy(gameObject);
    }
}
