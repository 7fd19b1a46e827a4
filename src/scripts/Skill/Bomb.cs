/*
 * Land mine. It falls with its speed capped at 8 units per second, and on touching ground tagged
 * earth it stops, sticks to that ground, enables its child Collider, switches layer from 12 to 14
 * and arms. An armed mine kills any character other than its caster and passes its id from the
 * skillLibrary registry. CauseDamage explodes and despawns it, and a mine that falls below y -50
 * is despawned instead.
 */
using UnityEngine;
using System.Collections;

public class Bomb : SkillManager 
{
	bool isBoomEnable;
	Vector3 Velocity = new Vector3(0, -8f, 0);
	bool isRetry;
	int OnlyID;

	void OnEnable()
	{
		isRetry = false;
		isBoomEnable = false;
		gameObject.layer = 12;
		rigidbody.useGravity = true;
		collider.enabled = true;
		rigidbody.velocity = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		transform.FindChild("Collider").gameObject.SetActive(false);

		// The id is the registry size plus one: with 3 entries the mine gets 4.
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add(OnlyID, gameObject);
	}

	void Start () 
	{
	}

	void Update () 
	{
		// Once the mine falls faster than 8, gravity is turned off and the speed is held at 8.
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
			SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["LandMineDrop"],transform.position,1f,false).transform.parent = transform;
		}
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.CompareTag("character"))
		{
			if (conjure != collision.transform)
			{
				if (isBoomEnable)
				{
					// With no caster, only a character whose characterID is 1 is killed.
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
	}

	public override void CauseDamage ()
	{
		transform.FindChild("Collider").gameObject.SetActive(false);
		SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_1"],transform.position,1f,false);
		Instantiate(Resources.Load("Effect/Mine_Explode") as GameObject, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
		MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
	}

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

	/// <summary>
	/// True only for an armed mine and a transform other than its caster; Check is false only for
	/// the caster.
	/// </summary>
	public bool Over(Transform value)
	{
		if (isBoomEnable && (value != conjure))
		{
			return true;
		}
		return false;
	}
	
	IEnumerator DestoryTime()
	{
		yield return new WaitForSeconds(1f);
		if (!isRetry)
		{
			isRetry = true;
			MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
		}
	}
}
