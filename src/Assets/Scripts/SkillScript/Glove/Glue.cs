/*
 * A single pooled glue drop that sticks where it lands on ground and is destroyed if it falls
 * below y -100. It stops all physics 0.2 s after landing and becomes a trigger on another layer.
 * Other code reads its slow value through GetSpeed and excludes the caster with Check.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 胶水技能发射出的单个胶水
/// </summary>
public class Glue : SkillManager
{
    private tk2dSprite sprite;
    void OnEnable()
    {
        sprite.SetSprite("胶水2");
        // The sprite and layer are reset on each enable, since the landing routine changes both.
        gameObject.layer = 12;
    }
    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
    }
    void Start()
    {
    }
    void Update()
    {
        //胶水掉出地图后消亡
        if (transform.position.y < -100)
        {
            Destroy(gameObject);
        }
    }
    //判断是否为施放者以外的角色
    public bool Check(Transform value)
    {
        if (value == conjure)
        {
            return false;
        }
        return true;
    }
    //胶水的减速是发生在角色附着上胶水的状态下
    public float GetSpeed
    {
        get
        {
            return attribute_1; //胶水对象的变量属性，非静态
        }
    }
    //落到陆地上后切换贴图，停止运动
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("earth"))
        {
            transform.eulerAngles = collision.transform.eulerAngles;
            sprite.SetSprite("胶水1");
            GetComponent<BoxCollider>().size = new Vector3(0.69f, 0.37f, 1);
            StartCoroutine("WaitEnterEarth");
            // Only a moving ground piece with that name and component becomes the parent, so the
            // glue rides along with it.
            if (collision.gameObject.name == "Ground_Fang" && collision.gameObject.GetComponent<MapCubeGroundMove>())
            {
                transform.SetParent(collision.transform);
            }
        }
    }
    IEnumerator WaitEnterEarth()
    {
        yield return new WaitForSeconds(0.2f);
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.useGravity = false;
        collider.isTrigger = true;
        gameObject.layer = 14;
    }
}
