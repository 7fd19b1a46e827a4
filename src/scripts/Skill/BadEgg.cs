/*
 * Banana projectile fired in batches by BadEggs. It is launched with a force that grows with its
 * index, then spins and falls under extra downward force, and it lands stuck to ground tagged
 * earth with a flattened sprite. It may break on landing if the ground below is too far off.
 * HitCharacter instead attaches it to a character for attribute_2 seconds before despawning it,
 * and isRetry ensures that only one of these paths despawns it.
 */
using UnityEngine;
using System.Collections;

public class BadEgg : SkillManager 
{
	public tk2dSprite EggSprite;
	public GameObject EggTrigger;
	public ParticleSystem EggParticle;
	public GameObject Trail;
	public bool IsGround;
	public float DecelerateSpeed;
	public float DecelerateTime;
	/// <summary>
	/// Fall-speed cap: Update copies x into this and replaces the velocity with it once y drops
	/// below -5.
	/// </summary>
	Vector3 Velocity = new Vector3(0, -5, 0);
	Vector3 EulerAnglesOffset = new Vector3(0, 0, -20);
	Vector3 AddGravity = new Vector3(0f, -1.0f, 0);
	
	bool isRetry;
	Vector3 EggScale;

	void Awake()
	{
		EggSprite.transform.eulerAngles = new Vector3(0, 0, Random.Range(0,360));
		EggScale = EggSprite.scale;
	}

	void OnEnable()
	{
		IsGround = false;
		isRetry = false;
		rigidbody.velocity = Vector3.zero;
		collider.enabled = true;
		EggSprite.scale = EggScale;
		EggSprite.SetSprite("bannana");
		EggTrigger.SetActive(true);
		Trail.SetActive(true);
		gameObject.layer = 11;
		// Delayed so that attributes the spawner writes after Spawner returns are in place when
		// the launch reads them.
		Invoke("AddForceInitial", 0.02f);
	}

	void AddForceInitial()
	{
		DecelerateTime = attribute_2;
		DecelerateSpeed = attribute_3;
		// Index 0 gets (55, 15) and index 2 gets (65, 21), so each later egg in a batch flies
		// further.
		rigidbody.AddForce(new Vector3(55f + 5f * attribute_1, 15 + 3f * attribute_1, 0));
	}

	void Start () 
	{
	}

	void Update () 
	{
		if (rigidbody.velocity.y < -5f)
		{
			Velocity.x = rigidbody.velocity.x;
			rigidbody.velocity = Velocity;
		}
		// The spin and the extra downward push apply only until the egg lands or hits a character.
		if (!IsGround)
		{
			EggSprite.transform.eulerAngles += EulerAnglesOffset;
			rigidbody.AddForce(AddGravity);
		}
	}

	public void BreakEgg()
	{
		Instantiate(PrefabNeeds.prefab["WhiteStar"], transform.position, Quaternion.identity);
		if (!isRetry)
		{
			isRetry = true;
			MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
		}
	}

	public void HitCharacter(Transform CharacterTransform)
	{
		StartCoroutine(hitCharacter(CharacterTransform));
		
	}
	
	IEnumerator hitCharacter(Transform CharacterTransform)
	{
		IsGround = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		collider.enabled = false;
		EggTrigger.SetActive(false);
		Trail.SetActive(false);
		transform.parent = CharacterTransform;
		EggSprite.renderer.enabled = false;
		EggParticle.transform.eulerAngles = new Vector3(90, 0, 0);
		EggParticle.Play();
		transform.localPosition = Vector3.zero;
		// attribute_2 carries DecelerateTime: with 3, the particles run for 2.5 s and the egg
		// despawns 0.5 s later.
		yield return new WaitForSeconds(attribute_2 - 0.5f);
		EggParticle.Stop();
		yield return new WaitForSeconds(0.5f);
		if (!isRetry)
		{
			isRetry = true;
			collider.enabled = true;
			EggSprite.renderer.enabled = true;
			EggParticle.transform.eulerAngles = Vector3.zero;
			MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
		}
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

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "earth")
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			collider.enabled = false;
			IsGround = true;
			
			Ray ray=new Ray(transform.position, Vector3.down);
			RaycastHit hit;
			// The ground rays consider only layer 9.
			LayerMask lm = 1 << 9;
			if (Physics.Raycast (ray, out hit, 5f, lm))
			{
				// Breaks when the first layer-9 hit within 5 units below is not earth or is more
				// than 0.2 away; with no hit at all it stays intact.
				if(hit.collider.tag!="earth" || (hit.collider.tag == "earth" && hit.distance > 0.2f))
				{
					BreakEgg();
				}
			}
			
			Vector3 center = new Vector3(0.3f, 0, 0);
			Ray ray_tight =  new Ray(transform.position - center, Vector3.down);
			Ray ray_right =  new Ray(transform.position + center, Vector3.down);
			RaycastHit hit_tight, hit_right;
			float distance = 0f;
			Vector3 vec = Vector3.zero;
			if (Physics.Raycast (ray_tight,out hit_tight, 5f, lm) && hit_tight.collider.tag == "earth")
			{
				if (Physics.Raycast(ray_right,out hit_right, 5f, lm) && hit_right.collider.tag == "earth")
				{
					distance = hit_tight.distance - hit_right.distance;
					if (distance > -0.3f && distance < 0.3f)
					{
						vec.z = 70f * distance;
						transform.eulerAngles = vec;
					}
				}
			}


			EggSprite.transform.localEulerAngles = Vector3.zero;
			// Takes the rotation of the ground object and becomes its child, so it moves with that
			// ground.
			transform.eulerAngles = collision.transform.eulerAngles;
			EggSprite.scale = new Vector3(0.9f, 0.9f, 1);
			EggSprite.SetSprite("bannana2");
			transform.parent = collision.transform;
		}
	}
}
