/*
 * A straight dart fired right at 15 units per second without gravity. It goes back to the pool
 * when it hits ground or a character. OnEnable seeds state 3 so that SetDartState(STATE_1) is not
 * skipped. State 1 launches the dart and schedules state 2 after 0.3 s, which does nothing.
 * Hitting a character other than the caster deals Electric damage of attribute_1, reports a
 * non-kill event and moves to state 3, which zeroes velocity and despawns.
 */
using UnityEngine;
using System.Collections;
//激光探针
public class Laser : SkillManager
{
	#region 飞镖状态变量备份
	const int STATE_1 = 1;
	const int STATE_2 = 2;
	const int STATE_3 = 3;

	int state;
	#endregion

	// Use this for initialization
	void OnEnable ()
	{
		state = STATE_3;
		gameObject.collider.enabled = true;
		
		//飞镖状态控制机
		SetDartState(STATE_1);
	}
	
	void Start ()
	{
	}

	void Update ()
	{

	}

	void Over()
	{
		gameObject.collider.enabled = false;
		transform.eulerAngles = new Vector3(0,180,60);
		SetDartState(STATE_3);
	}

	IEnumerator StateChange()
	{
		yield return new WaitForSeconds(0.3f);
		SetDartState(STATE_2);
	}
		
	#region Dart状态机处理
	void STATEONE()
	{
		rigidbody.velocity = new Vector3(15, 0, 0);
		rigidbody.useGravity = false;
		StartCoroutine("StateChange");
	}
	void STATETWO()
	{		

	}
	void STATETHREE()
	{
		// This cancels the pending 0.3 s change to state 2 when the dart ends before it fires.
		StopCoroutine("StateChange");
		rigidbody.useGravity = false;

		gameObject.collider.enabled = false;
		rigidbody.velocity = Vector3.zero;
		AssembleModel.Instance.Despawn(transform,"prefabs");
	}
	void SetDartState(int newState)
	{
		if (state == newState)
		{
			return;
		}

		state = newState;

		switch(newState)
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

	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.CompareTag("earth"))
		{
			// Before ending, the dart is aligned to the ground's z angle.
			transform.eulerAngles = new Vector3(0,0,0 + collider.transform.eulerAngles.z);
			gameObject.collider.enabled = false;
			SetDartState(STATE_3);
		}
		else if (collider.gameObject.CompareTag("character") && collider.transform != conjure && conjure != null && collider.gameObject.GetComponent<Character>().GetIsNormalNoProtected())//是角色打伤角色
		{
			collider.gameObject.GetComponent<Character>().Heart_NetWorkDone(HeartStyle.Electric,attribute_1,0,0,0);
			CharacterAttributeOfMainPlayer.instance.TriggerNonKillEvent(conjure,collider.transform);
			Over();
		}
	}
}
