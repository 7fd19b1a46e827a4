/*
 * Drives one thrown wool projectile. It falls at a capped speed, sticks to any ground it hits, and
 * reports the first eligible opposing character that enters its trigger through Heart_NetWorkDone.
 * When CauseDamage is called with a target, it starts WaitTiedTime, which attaches the wool to the
 * target's body sprite and frees the target after DecelerateTime seconds. The character field
 * starts as the caster's and is replaced by the target's on a hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wool : SkillManager
{
	tk2dSprite sprite;
	public float DecelerateTime=2;
	public float DecelerateSpeed=1;
	Character character;
	Transform target;
	Vector3 Velocity=new Vector3(0,-8,0);
	bool isTrigger;
	int OnlyID;
	void Awake()
	{
	}
	void Start()
	{
		isTrigger = false;
		character = conjure.gameObject.GetComponent<Character>();
		sprite=GetComponent<tk2dSprite>();
		this.gameObject.layer = 12;
		// attribute_1 and attribute_2 are filled by the Wools spawner right after it instantiates
		// this object, before Start runs.
		DecelerateTime = attribute_1;
		DecelerateSpeed = attribute_2;
		// The ID is the registry count plus one. The wool registers itself under this ID, and the
		// same ID is passed with the hit report.
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add (OnlyID, this.gameObject);
	}
	void Update()
	{
		// Caps the fall: once the downward speed passes 8, gravity is turned off and the velocity
		// is fixed at (0,-8,0).
		if (this.rigidbody.velocity.y<-8) {
			this.rigidbody.useGravity=false;
			this.rigidbody.velocity=Velocity;
		}
	}
	IEnumerator WaitTiedTime()
	{
		CharacterAttributeOfMainPlayer.instance.TriggerNonKillEvent (conjure, target);
		character.HeartEvent += HeartEvent;
		// The total tie time is DecelerateTime: 0.2 s here plus the remainder below, so 2 s
		// becomes 0.2 + 1.8.
		yield return new WaitForSeconds(0.2f);
		this.transform.parent=target.FindChild("People").FindChild("BodyAnimatedLWFSprite");
		sprite.SetSprite("1_0001_图层-2");
		this.transform.eulerAngles=new Vector3(0,0,0);
		this.transform.localScale=new Vector3(140,140,1);
		this.transform.localPosition=new Vector3(78.6131f,-103.7822f,0);
		yield return new WaitForSeconds(DecelerateTime-0.2f);
		character.SetNormalFromTied();
		Destroy(this.gameObject);
	}
	void DeathEvent()
	{
		if (character != null)
		{	
			character.SetNormalFromTied();
			Destroy (this.gameObject);	
		}
	}
	/// <summary>
	/// A further hit on the tied character ends the tie early by destroying the wool and freeing
	/// the target.
	/// </summary>
	void HeartEvent()
	{
		if (character != null) 
		{
			Destroy (this.gameObject);
			character.SetNormalFromTied ();
		}
	}
	void OnDestroy()
	{
		if (character != null) 
		{
			// Removing a handler that was never added is a no-op, so this does nothing harmful
			// when no hit happened.
			character.HeartEvent -= HeartEvent;
		}
	}
	void OnCollisionEnter (Collision collision) 
	{
		if (collision.gameObject.tag == "earth") 
		{
			// Landing swaps the physical collider for the child trigger, stops all motion, and
			// parents the wool to the ground so it stays in place.
			this.collider.enabled=false;
			this.transform.FindChild("Collider").gameObject.SetActive(true);
			this.transform.eulerAngles=collision.transform.eulerAngles;
			this.rigidbody.velocity=Vector3.zero;
			this.transform.parent=collision.transform;
			this.gameObject.layer =14;
			this.rigidbody.angularVelocity=Vector3.zero;
			this.rigidbody.useGravity=false;
		}
	}
	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.CompareTag ("character") && collision.transform!=conjure) 
		{
			Character _character=collision.GetComponent<Character>();
			// isTrigger lets only the first eligible character count. Characters that are already
			// tied, or that fail GetIsNormalNoProtected, are ignored.
			if (_character.stateStyle != StateStyle.Tied && _character.GetIsNormalNoProtected() && !isTrigger) 
			{
				isTrigger = true;
				target = collision.transform;
				character = target.GetComponent<Character> ();
				Debug.Log("only ID :" + OnlyID);
				character.Heart_NetWorkDone(HeartStyle.Wool,DecelerateSpeed,0,OnlyID,target.GetComponent<CharacterAttribute>().dbid);
			}
		}
	}
	public void CauseDamage(Transform value)
	{
		Debug.Log ("value :" + value);
		// Both colliders are turned off even when value is null, so the wool can no longer be
		// triggered.
		this.transform.FindChild ("Collider").gameObject.SetActive (false);
		this.collider.enabled = false;
		if (value != null) 
		{
			
			target = value;
			character = target.GetComponent<Character> ();
			StartCoroutine ("WaitTiedTime");
		}
	}
}
