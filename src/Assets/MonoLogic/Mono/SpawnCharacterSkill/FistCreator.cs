/*
 * A trap that drops from the caster, embeds in the first earth object it hits and knocks back
 * other characters entering it. OnEnable resets the collider, layer and flags and registers the
 * trap in CharacterMessage.intance.skillLibrary. Landing widens the box and parents it to the
 * ground, and one frame later the trap becomes a static trigger. CauseDamage, called from an
 * animation frame, raises the fist child, and WaitFist later lowers it again through Update.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 单个特殊技能的脚本
/// </summary>
public class Fist : SkillManager {

    private GameObject fist;
    private tk2dSprite sprite;
    private bool isEarthDown;//下降
    private bool isEarthUp;//上升
    private int count;//计时器
    private Vector3 pos;//本地坐标
    private int OnlyID;//技能的唯一标识
    private BoxCollider box;
    void Awake()
    {
        fist = transform.FindChild("fist").gameObject;
        sprite = GetComponent<tk2dSprite>();
        box = GetComponent<BoxCollider>();
    }
    void OnEnable()
    {
        box.size = new Vector3(0.1f, 0.59f, 1f);
        gameObject.layer = 11;
        collider.enabled = true;
        rigidbody.useGravity = true;
        collider.isTrigger = false;
        isEarthDown = false;
        isEarthUp = false;
        count = 0;
        // The id is the library's count plus one, taken again on every enable.
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, gameObject);
    }

    void Update()
    {
        if (isEarthDown)
        {
            // Moves down 0.165 per frame for 7 frames, about 1.155 in all, then snaps back to the
            // saved pos. The rise below moves 0.23 for 5 frames, about 1.15.
            fist.transform.localPosition = new Vector3(pos.x , fist.transform.localPosition.y - 0.165f, -0.1f);
            count++;
            if (count >= 7)
            {
                isEarthDown = false;
                count = 0;
                fist.transform.localPosition = pos;
            }
        }
        if (isEarthUp)
        {
            fist.transform.localPosition = new Vector3(pos.x , fist.transform.localPosition.y + 0.23f, -0.1f);
            count++;
            if (count >= 5)
            {
                isEarthUp = false;
                count = 0;
            }
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("character") && collision.transform !=conjure) {
            if (collision.GetComponent<Character>().GetIsNormalNoProtected() )
            {
                collision.GetComponent<Character>().DeathEvent(DeathStyle.LaunchBack, conjure, SkillName.Null, 1.5f, OnlyID);
            }
        }
    }
    //释放方法（由角色动画条帧获取）
    public override void CauseDamage()
    {
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Fist"], transform.position);
        sprite.SetSprite("_0001_组-264-拷贝");
        isEarthUp = true;
        collider.enabled = false;
        rigidbody.useGravity = false;
        StartCoroutine("WaitFist");
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "earth")
        {
            box.size = new Vector3(0.74f, 0.59f, 1f);
            transform.parent = collision.transform;
            // Saved here so the fist can return to its resting local position after being raised.
            pos = fist.transform.localPosition;             
            StartCoroutine("WaitOneFrame");
        }
    }

    IEnumerator WaitFist()
    {
        Instantiate(ResourceLoading.GetInstance().specialEffects["HitLight"] , transform.position + new Vector3(0f , 1.3f , -2f) ,Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        // The fist stays raised about 2.1 seconds before lowering. 0.2 seconds later the trap
        // sprite returns and its collider is enabled again.
        yield return new WaitForSeconds(2f);
        isEarthDown = true;
        yield return new WaitForSeconds(0.2f);
        sprite.SetSprite("_0003_惊奇陷阱");
        collider.enabled = true;
        StopAllCoroutines();
    }

    IEnumerator WaitOneFrame()
    {
        // Yields one frame, then stops every coroutine on this object, including any started by
        // CauseDamage.
        yield return 1;
        StopAllCoroutines();
        rigidbody.velocity = Vector3.zero;
        rigidbody.useGravity = false;
        collider.isTrigger = true;
        gameObject.layer = 14;
    }
}
