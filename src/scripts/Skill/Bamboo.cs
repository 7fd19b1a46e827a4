/*
 * Blade that moves left in camera space at 20 units per second and kills any character other than
 * its caster on contact. While it is within attribute_1 of its start it fades in by 0.02 alpha per
 * frame, enabling its collider at step 25. Past that distance it fades out, disabling the collider
 * at 25 and despawning at 0.
 */
using UnityEngine;

public class Bamboo : SkillManager 
{
	tk2dSprite panP06Blade;
	Vector3 InitialPosition;
	int count;

	void Awake()
	{
		panP06Blade = GetComponent<tk2dSprite>();
	}

	void OnEnable()
	{
		transform.parent = Camera.main.transform;
		transform.eulerAngles = new Vector3(0, 0, 0);
		panP06Blade.color = new Color(1, 1, 1, 0);
		InitialPosition = transform.position;
		count = 0;
		collider.enabled = false;
	}

	void Start () 
	{
		SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Bamboo"],transform.position,1f,false);
	}

	void Update () 
	{
		transform.Translate(Vector3.left * 20 * Time.deltaTime);
		// With attribute_1 = 100, the switch to fading out comes after 100 / 20 = 5 s.
		if (transform.position.x > InitialPosition.x - attribute_1)
		{
			if (panP06Blade.color.a < 1f)
			{
				count ++ ;
				panP06Blade.color += new Color(0, 0, 0, 0.02f);
				if (count == 25)
				{
					collider.enabled = true;
				}
			}
		}
		if (transform.position.x < InitialPosition.x - attribute_1)
		{
			if (panP06Blade.color.a > 0f)
			{
				count -- ;
				panP06Blade.color -= new Color(0, 0, 0, 0.02f);
				if (count == 25f)
				{
					collider.enabled = false;
				}
				if (count == 0)
				{
					MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
				}
			}
		}
	}
	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.CompareTag("character"))
		{
			if (conjure != null && collision.transform != conjure)
			{
				collision.GetComponent<Character>().DeathEvent(DeathStyle.Through, conjure, SkillName.Bamboo, 0f, 0);
			}
		}
	}
}
