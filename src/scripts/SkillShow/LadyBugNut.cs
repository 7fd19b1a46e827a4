/*
 * Drops a nut that falls with a random 0, 90 or -90 degree roll, capped at 20 units per second
 * downward. When it hits earth it sticks there: it moves to layer 14, swaps its child collider for
 * its own, and stops dead with gravity off.
 */
using UnityEngine;

public class LadyBugNut : MonoBehaviour {
	private float time = 2;
	
	public float GetTime {
		get{ return time; }
		set{ time = value; }
	}
		
	void Start () {
		TomatoTools tomatoTools = new TomatoTools();
		// Any result outside 1 to 3 leaves the spawned rotation unchanged.
		switch(tomatoTools.GetIntRandom(1, 4)) {
		case 1 : transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			break;
		case 2 : transform.eulerAngles = new Vector3(0.0f, 0.0f, 90);
			break;
		case 3 : transform.eulerAngles = new Vector3(0.0f, 0.0f, -90);
			break;
		}
		// Keeps the child collider upright whatever roll the nut got.
		transform.FindChild ("Collider").eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
		
		gameObject.layer = 11;
		rigidbody.velocity = new Vector3(0, -5, 0);
	}

	void Update () {
		if (rigidbody.velocity.y <= -20) {
			rigidbody.velocity = new Vector3(0, -20, 0);
		}
	}
	
	private void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.CompareTag("earth")) {
			gameObject.layer = 14;
			collider.enabled = true;
			transform.FindChild("Collider").gameObject.SetActive(false);
			// Parenting to the ground makes the nut move with whatever it landed on.
			transform.parent = collision.transform;
			rigidbody.velocity = Vector3.zero;
			rigidbody.useGravity = false;
		}
	}
}
