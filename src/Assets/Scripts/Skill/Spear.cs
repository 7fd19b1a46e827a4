/*
 * Runs a thrown spear through three states: launch (fast, gravity off), fall (gravity on after
 * 0.35 s) and stuck (stopped, shaking, then removed). SetDartState acts only when the state
 * changes and calls the matching setup method, while Update points the spear along its velocity in
 * flight. Hitting earth spawns a WhiteStar from the PrefabNeeds cache and destroys the spear,
 * which needs PrefabNeeds.LoadingSkill to have run or the lookup throws. Hitting another character
 * calls its DeathEvent with the caster. Each spear registers itself in
 * CharacterMessage.skillLibrary under a numeric id.
 */
using UnityEngine;
using System.Collections;

public class Spear : SkillManager
{
    GameObject sound;

    const int STATE_1 = 1;
    const int STATE_2 = 2;
    const int STATE_3 = 3;

    private int state;
    bool isRetry;

    int countTurn;

    int OnlyID;

    Vector3 EulerAngles = new Vector3(0, 0, 30);
    void Awake()
    {
        countTurn = 0;
    }
    void Start()
    {
        isRetry = false;
        countTurn += 1;
        gameObject.collider.enabled = true;

        // state starts at STATE_3 so the following SetDartState(STATE_1) counts as a change and
        // runs the launch setup.
        state = STATE_3;
        gameObject.layer = 14;

        SetDartState(STATE_1);
        conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Dart);
        // The id is the library's count plus one, so 4 entries give id 5; Add throws if that key
        // is already present.
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, gameObject);
    }

    void Update()
    {
        if (state == STATE_1 || state == STATE_2)
        {
            // The angle is the arctangent of vy/vx, so velocity (15, 2) gives about 7.6 degrees.
            transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan(rigidbody.velocity.y / rigidbody.velocity.x) * Mathf.Rad2Deg);
        }
    }
    void Over()
    {
        SetDartState(STATE_3);
    }

    IEnumerator StateChange()
    {
        yield return new WaitForSeconds(0.35f);
        SetDartState(STATE_2);
    }

    void STATEONE()
    {
        // Launch goes 15 right and 2 up with gravity off, starting 0.2 left and 0.5 up of the
        // spawn point, for 0.35 s before gravity turns on.
        rigidbody.velocity = new Vector3(15, 2, 0);
        transform.position += new Vector3(-0.2f, 0.5f, 0);
        rigidbody.useGravity = false;
        StartCoroutine("StateChange");
    }

    void STATETWO()
    {
        rigidbody.useGravity = true;
    }
    void STATETHREE()
    {
        // Cancels a pending switch to STATE_2 so the stuck spear does not start falling.
        StopCoroutine("StateChange");

        rigidbody.useGravity = false;

        gameObject.layer = 11;
        rigidbody.velocity = new Vector3(0f, 0f, 0f);
        // StartCoroutine cannot run on an inactive object, hence the check.
        if (gameObject.activeSelf)
        {
            StartCoroutine("Trembling");
        }
    }

    void SetDartState(int newState)
    {
        if (state == newState) return;
        state = newState;
        switch (newState)
        {
            case STATE_1: STATEONE(); break;
            case STATE_2: STATETWO(); break;
            case STATE_3: STATETHREE(); break;
        }

    }

    void OnTriggerEnter(Collider collider)
    {
        // isRetry guards against removing the spear twice, here and in Trembling.
        if (collider.gameObject.CompareTag("earth") && !isRetry)
        {
            Destroy(sound);
            GameObject prefab = PrefabNeeds.prefab["WhiteStar"];
            Instantiate(prefab, transform.position, Quaternion.identity);
            StopCoroutine("StateChange");
            rigidbody.useGravity = false;
            gameObject.collider.enabled = false;
            rigidbody.velocity = new Vector3(0, 0, 0);
            isRetry = true;
            Destroy(gameObject);
        }
        if (collider.gameObject.CompareTag("character")
            && conjure != null && collider.transform != conjure)
        {
            collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Physical, conjure, SkillName.Ball, 0, OnlyID);
        }
    }

    public override void CauseDamage()
    {

    }

    IEnumerator Trembling()
    {
        yield return new WaitForSeconds(0.5f);
        // The collider center is raised by 0.68 while the spear shakes and lowered again before
        // destruction.
        gameObject.GetComponent<BoxCollider>().center += new Vector3(0, 0.68f, 0);
        iTween.ShakeRotation(gameObject, iTween.Hash("z", 20f, "time", 1, "easetype", iTween.EaseType.linear));
        // attribute_1 is the total stuck time in seconds, 0.5 s of which have already passed.
        yield return new WaitForSeconds(attribute_1 - 0.5f);
        Instantiate(Resources.Load("Effect/WhiteStar") as GameObject, transform.position, Quaternion.identity);
        if (!isRetry)
        {
            isRetry = true;
            gameObject.GetComponent<BoxCollider>().center -= new Vector3(0, 0.68f, 0);
            Destroy(gameObject);
        }
    }



}
