using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Mine : SkillManager
{

    #region Variable
    private tk2dSpriteAnimator anim;
    private bool isBoomEnable;
    private Vector3 Velocity = new Vector3(0f, -8f, 0f);
    private bool isRetry;
    private int OnlyID; 
    #endregion

    #region MonoBehaviour

    void Awake()
    {
        anim = GetComponent<tk2dSpriteAnimator>();
    }
    void OnEnable()
    {
        isRetry = false;
        isBoomEnable = false;
        gameObject.layer = 12;
        rigidbody.useGravity = true;
        collider.enabled = true;
        rigidbody.velocity = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        anim.Play("Mine");
        transform.FindChild("Collider").gameObject.SetActive(false);

#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
        OnlyID = CharacterMessage.intance.skillLibrary.Count+1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, this.gameObject);
#endif


    }

    #endregion

    #region Method
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (rigidbody.velocity.y < -8f)
        {
            rigidbody.useGravity = false;
            rigidbody.velocity = Velocity;
        }
        if (transform.position.y < -50f && !isRetry)
        {
            isRetry = true;
            MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("earth"))
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.useGravity = false;
            collider.enabled = false;
            transform.FindChild("Collider").gameObject.SetActive(true);
            transform.eulerAngles = collision.transform.eulerAngles;
            transform.parent = collision.transform;
            isBoomEnable = true;
            gameObject.layer = 14;

           GameObject sound = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["LandMineDrop"], transform.position, 1f, false, 0);
           sound.transform.parent = transform;
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("character"))
        {
            if (collision.transform != conjure && isBoomEnable)
            {
                if (conjure == null)
                {
                    if (collision.GetComponent<CharacterAttribute>().characterID == 1)
                    {
                        collision.GetComponent<Character>().DeathEvent(DeathStyle.Mine, conjure, SkillName.Mine, 0f, OnlyID);
                    }
                }
                else
                {
                    collision.GetComponent<Character>().DeathEvent(DeathStyle.Mine, conjure, SkillName.Mine, 0f, OnlyID);
                }
            }
        }
    }

#endregion

    #region Interface

    public override void CauseDamage()
    {
        transform.FindChild("Collider").gameObject.SetActive(false);
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_1"], transform.position, 1f, false, 0);
        GameObject BoomeExplode = Instantiate(Resources.Load("Effect/Mine_Explode") as GameObject, transform.position + new Vector3(0f, 0f, -0.5f), Quaternion.identity) as GameObject;
        MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
    }
    
    #endregion

    #region Method

    public bool Check(Transform value) 
    {
        if (value == conjure)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    
    #endregion

    #region Corountine 

    IEnumerator DestoryTime()
    {

        yield return new WaitForSeconds(1f);
        if (!isRetry)
        {
            isRetry = true;
            MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
        }
    }

    #endregion

    #region Property

    public bool Over(Transform value)
    {
        if (isBoomEnable && value != conjure)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion
}
