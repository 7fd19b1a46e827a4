/*
 * Drives a thrown, spinning projectile through three states: a flat launch, a falling arc that
 * starts 0.3 seconds later, and a stopped landed state. Start takes the parent transform as the
 * caster and detaches, and every state change goes through SetDartState, which runs the matching
 * enter method only on a real change. Hitting ground or any character other than the caster ends
 * the flight. If DeathEvent accepts a character hit, the sprite also changes and the object is
 * removed two seconds later.
 */
using UnityEngine;
using System.Collections;

public class Dart : MonoBehaviour {

    const int STATE_1 = 1;	
    const int STATE_2 = 2;	
    const int STATE_3 = 3;

	/// <summary>
	/// Starts at 0, so the first SetDartState(STATE_1) call is not skipped by the same-state check.
	/// </summary>
	private int state;
	public Transform conjure;
	private tk2dSprite axe;
	private Vector3 EulerAngles = new Vector3(0,0,20.0f);

	void Start () {
		// The launcher parents this object to the caster before Start runs; the parent is read
		// here and then dropped so the projectile moves in world space.
		conjure = transform.parent;
		transform.parent = null;
		axe = GetComponent<tk2dSprite>();
		
		SetDartState(STATE_1);
	}
	
	void Update () {
		// Spins 20 degrees on z each frame while in flight; the landed state keeps the rotation it
		// was given.
		if (state == STATE_1 || state == STATE_2)
        {
            transform.eulerAngles += EulerAngles;
        }

	}
	
	void Over ()
	{
		axe.SetSprite("斧头落地");
		
		Destroy(gameObject.rigidbody);
		
        transform.eulerAngles = new Vector3(0, 180, 60);
		
        SetDartState(STATE_3);
	}	

	IEnumerator StateChange ()
	{
		yield return new WaitForSeconds(0.3f);
        SetDartState(STATE_2);
	}


    void STATEONE()
    {
        rigidbody.velocity = new Vector3(12, 1.5f, 0);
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
        // 状态 2 还没执行完就 被销毁 结束协程
        StopCoroutine("StateChange");

        rigidbody.useGravity = false;
        gameObject.collider.enabled = false;

        rigidbody.velocity = new Vector3(0, 0, 0);
    }
    void SetDartState(int newState)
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
            default:
                break;
        }
    }

	void OnTriggerEnter(Collider collider)
	{
		
		if (collider.gameObject.CompareTag("earth"))
		{
            // Matches the landed projectile to the ground's z tilt.
            transform.eulerAngles = new Vector3(0, 0, 0 + collider.transform.eulerAngles.z);
			// Destroy takes effect at the end of the frame, so STATETHREE can still use the
			// rigidbody right after.
			Destroy(gameObject.rigidbody);
			SetDartState(STATE_3);
		}
		if (collider.gameObject.CompareTag("character"))
		{
			if (collider.transform != conjure)
			{
				if (collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Hit, conjure, SkillName.Dart, transform))
				{
					Over();
					StartCoroutine("ExitDestroy");
				}
			}
		}
	}
	
	IEnumerator ExitDestroy ()
	{
		yield return new WaitForSeconds(2);
		Destroy(gameObject);
	}
}
