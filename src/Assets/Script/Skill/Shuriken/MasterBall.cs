using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
public class MasterBall : SkillManager
{

    #region Variable

    private const int STATE_1 = 1;
    private const int STATE_2 = 2;
    private const int STATE_3 = 3;
    private GameObject sound;
    private int state;
    private bool isRetry;
    private int countTurn;
    private int OnlyID;
    private float skillDistance;
    private float skillTime;
    private float mXVelocity;
    private Vector3 EulerAngles = new Vector3(0f, 0f, 30f);

    #endregion

    #region MonoBehaviour

    #endregion

    #region Method
    public override void Init(Transform owner, Transform target, List<string> skillParam, string extraParam = null)
    {
        base.Init(owner, target, skillParam);
        countTurn = 0;

        if (skillParam.Count > 0)
        {
            skillDistance = float.Parse(skillParam[1]);
            skillTime = float.Parse(skillParam[2]);
            mXVelocity = 10 + (Mathf.Clamp01((skillDistance / 30)) * 3f);
        }

    }

    public override void Fire()
    {
        base.Fire();

        isRetry = false;

        if (countTurn > 0)
        {
            sound = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Brick"], CacheTransform.position, 1f, true, 0);
            sound.transform.parent = CacheTransform;
        }

        countTurn++;

        CacheCollider.enabled = true;
        state = 3;
        CacheGameObject.layer = 14;
        SetDartState(STATE_1);
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, CacheGameObject);
#endif



    }

    void Update()
    {
        if (state == STATE_1 || state == 2)
        {
            CacheTransform.eulerAngles += EulerAngles;
        }
    }

    private void Over()
    {
        SetDartState(STATE_3);
    }

    IEnumerator StateChange()
    {
        yield return new WaitForSeconds(0.35f);
        SetDartState(2);
    }

    private void STATEONE()
    {
        CacheRigidbody.velocity = new Vector3(mXVelocity, 1, 0f);
        CacheTransform.position += new Vector3(-0.2f, 0.5f, 0f);
        CacheRigidbody.useGravity = false;
        StartCoroutine("StateChange");
    }

    private void STATETWO()
    {
        CacheRigidbody.useGravity = true;
    }

    private void STATETHREE()
    {
        StopCoroutine("StateChange");
        CacheRigidbody.useGravity = false;
        CacheGameObject.layer = 11;
        CacheRigidbody.velocity = Vector3.zero;
        if (CacheGameObject.activeSelf)
        {
            StartCoroutine("Trembling");
        }
    }

    private void SetDartState(int newState)
    {
        if (state == newState)
        {
            return;
        }
        state = newState;
        switch (newState)
        {
            case STATE_1:
                STATEONE();
                break;
            case STATE_2:
                STATETWO();
                break;
            case STATE_3:
                STATETHREE();
                break;
        }
    }

    #endregion

    #region Unity
    void OnTriggerEnter(Collider collider)
    {

        if ((collider.gameObject.CompareTag("earth")) && !isRetry)
        {
            Destroy(sound);
            GameObject gamestar01 = Instantiate((GameObject)PrefabNeeds.prefab["WhiteStar"], this.transform.position, Quaternion.identity) as GameObject;
            StopCoroutine("StateChange");
            CacheRigidbody.useGravity = false;
            CacheCollider.enabled = false;
            CacheRigidbody.velocity = new Vector3(0f, 0f, 0f);
            isRetry = true;
            MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
        }

        if (collider.gameObject.CompareTag("character"))
        {
            if (conjure != null && collider.transform != conjure)
            {
                collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.CrashedBlood, conjure, SkillName.MasterBall, skillTime, OnlyID);
            }
        }
    }
    #endregion

    #region Interface
    public override void CauseDamage()
    {
        Destroy(sound);
        Over();
        CacheTransform.eulerAngles = Vector3.zero;
    }

    #endregion

    #region Corountine

    IEnumerator Trembling()
    {
        yield return new WaitForSeconds(0.3f);
        CacheGameObject.GetComponent<BoxCollider>().center += new Vector3(0, 0.68f, 0);
        iTween.ShakeRotation(CacheGameObject, iTween.Hash("z", 20f, "time", 1, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.3f);
        Instantiate(Resources.Load("Effect/WhiteStar") as GameObject, CacheTransform.position, Quaternion.identity);
        if (!isRetry)
        {
            isRetry = true;
            CacheGameObject.GetComponent<BoxCollider>().center -= new Vector3(0, 0.68f, 0);
            MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
        }
    }


    #endregion

}
