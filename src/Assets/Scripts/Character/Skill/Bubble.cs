/*
 * A projectile that slides right, registers itself in a shared skill registry on each enable, and
 * reports a hit on the first eligible character it touches. OnTriggerEnter only sends that hit
 * through Heart_NetWorkDone. The attach step runs when CauseDamage is called with the target,
 * after which the bubble sticks to the character for attribute_1 seconds. Every path ends in
 * OnFinish and WaitDisapper, which spawn smoke, move the object aside and return it to the
 * "prefabs" pool one second later.
 */
using UnityEngine;
using System.Collections;
//泡泡
public class Bubble : SkillManager
{
	Animation anim;
	bool isAction;
	Character character = null;
	bool istrigger;
	Transform target;

	int OnlyID;
	void Awake()
	{
		anim = GetComponent<Animation>();
	}
	
	void OnEnable()
	{
		isAction = true;
		istrigger = false;
		collider.enabled = true;
		anim.Play();

		// The ID is the registry size plus one, so the first bubble added to an empty skillLibrary
		// gets 1; the same ID is sent with the hit report.
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add(OnlyID,gameObject);
	}

	void Start ()
	{

	}


	void Update ()
	{
		if (isAction)
		{
			transform.Translate(Vector3.right*12*Time.deltaTime);
		}

		// Past x = 600 the bubble goes back to the pool even if it never hit anything.
		if (transform.position.x > 600f && gameObject.activeSelf)
		{
			AssembleModel.Instance.Despawn(transform,"prefabs");
		}
	}

	void OnTriggerEnter(Collider collision)
	{
		// istrigger allows one hit report per enable; the caster and characters whose
		// GetIsNormalNoProtected is false are skipped.
		if (collision.gameObject.CompareTag("character") && collision.transform != conjure && collision.gameObject.GetComponent<Character>().GetIsNormalNoProtected() && !istrigger)//是角色打伤角色
		{
			istrigger = true;
			target = collision.transform;
			collision.GetComponent<Character>().Heart_NetWorkDone(HeartStyle.Bubble,attribute_1,0,OnlyID,target.GetComponent<CharacterAttribute>().dbid);		
			
		}

		
		if (collision.gameObject.CompareTag("earth"))
		{
			OnFinish();
		}
	}

	public void CauseDamage(Transform value)
	{
		// Stopping first means a second CauseDamage call restarts the attach timer instead of
		// running two.
		StopCoroutine("WaitFinjsh");

		if (value != null)
		{
			target = value;
		}

		anim.Stop();
		transform.parent = target;
		transform.localScale = new Vector3(3.5f,3.5f,1);
		transform.localPosition = new Vector3(-0.23f,1.08f,0);

		StartCoroutine("WaitFinjsh");
	}

	IEnumerator WaitFinjsh()
	{
		isAction = false;


		yield return 0;
		if (target != null)
		{
			character = target.GetComponent<Character>();
			// If the character raises DestoryEvent, the bubble finishes early; OnDisable removes
			// this handler.
			character.DestoryEvent += OnFinish;
		}


		collider.enabled = false;
		yield return new WaitForSeconds(attribute_1);
		OnFinish();
	}

	void OnFinish()
	{

		isAction = false;
		Instantiate(ResourceLoading.GetInstance().specialEffects["BubbleSmoke"],transform.position,Quaternion.identity);
		// The bubble is parked at (-20,0,0) while the smoke plays out the one-second wait before
		// despawn.
		transform.position = new Vector3(-20,0,0);
		StartCoroutine("WaitDisapper");
	}

	IEnumerator WaitDisapper()
	{
		yield return new WaitForSeconds(1f);

		AssembleModel.Instance.Despawn(transform,"prefabs");
	}

	void OnDisable()
	{
		if (character != null)
		{
			character.DestoryEvent -= OnFinish;
		}
	}
}
