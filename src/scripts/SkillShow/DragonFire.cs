/*
 * Plays a fire effect whose trigger collider and looping sound start 0.3 s after enable. Any
 * character the collider touches, other than Conjure, dies by fire. Update closes the collider and
 * stops the fire once the GetTime countdown reaches zero.
 */
using UnityEngine;

public class DragonFire : MonoBehaviour {
	public ParticleSystem fire;

	private float time = 0;
	private Transform conjure = null;
	GameObject source = null;

	//Param//
	public float GetTime { get { return time; } set { time = value; } }
	public Transform Conjure { get { return conjure; } set { conjure = value; } }

	private void OnEnable() {
		fire.Play ();
		Invoke ("OpenCollider", 0.3f);
	}

	void Start () {
	}

	private void OpenCollider() {
		source = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance ().audioClip ["DragonFire"], transform.position,1,true);
		source.transform.parent = transform;
		collider.enabled = true;
	}

	/// <summary>
	/// This check runs every frame. If GetTime has already run out when OpenCollider fires, the
	/// collider opened at 0.3 s is closed again on the next frame.
	/// </summary>
	void Update () {
		time -= Time.deltaTime;
		if(time <= 0) {
			collider.enabled = false;
			fire.Stop();
		}
	}

	public void OnEnd() {
		Destroy (source);
		fire.Stop ();
	}

	private void OnTriggerEnter(Collider collision) {
		Transform collisionTransform = collision.transform;
		if(collision.gameObject.CompareTag("character") && collisionTransform != conjure) {
			collision.GetComponent<Character>().DeathEvent(DeathStyle.Fire,conjure,SkillName.Mount);
		}
	}
}
