/*
 * A trigger hitbox for the dino attack: any character other than conjure that enters it gets a
 * fire death credited to conjure.
 */
using UnityEngine;

public class Dino : MonoBehaviour
{
	public Transform conjure;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnTriggerEnter (Collider collision)
	{	
		if (collision.gameObject.CompareTag ("character")&& collision.transform != conjure) {
			collision.GetComponent<Character> ().DeathEvent (DeathStyle.Fire, conjure, SkillName.Mount, 0f , 0);
		}
	}
}
