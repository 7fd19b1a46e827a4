/*
 * A falling dropping spawned by CaterpillarCrol. It falls at a capped speed. When it hits an
 * object tagged earth it stops, takes the ground's rotation, switches to the landed sprite, plays
 * smoke and turns on its ShitCollider child. check reports whether a transform is anyone other
 * than the rider who dropped it.
 */
using UnityEngine;

public class CaterpillarShit : MonoBehaviour
{

	private GameObject shit;
	private tk2dSprite shitSprite;
	public ParticleSystem somke;
	private float speed;
	private Transform conjure;

	void Start ()
	{
		shit = transform.FindChild ("ShitCollider").gameObject;
		shitSprite = GetComponent<tk2dSprite> ();
		// The hit collider stays off until the drop lands.
		shit.SetActive (false);
		rigidbody.velocity = new Vector3 (0, -3, 0);
	}
	
	void Update ()
	{
		//force gravity
		if (rigidbody.velocity.y <= -10) {
			rigidbody.velocity = new Vector3 (0, -10, 0);

		} 
	}

	public float GetSpeed {
		get { return speed;}
		set {speed = value;}
	}

	public Transform Conjure {
		get {
			return conjure;
		}
		set {
			conjure = value;
		}
	}

	void OnCollisionEnter (Collision collision)
	{

		if (collision.gameObject.CompareTag ("earth")) {
			// Takes the ground's rotation so the landed sprite follows slopes.
			transform.eulerAngles = collision.transform.eulerAngles;
			collider.enabled = false;
			rigidbody.velocity = Vector3.zero;

			// With its own collider off, velocity zeroed and gravity off, the landed drop stays
			// where it hit.
			rigidbody.useGravity = false;

			shitSprite.SetSprite ("shit");
			somke.Play ();
			shit.SetActive (true);
		}
			
	}

	public bool check (Transform t)
	{
		// Returns false only for the rider stored in Conjure, and true for anyone else.
		if (t == Conjure)
			return false;
		else
			return true;
	}
}
