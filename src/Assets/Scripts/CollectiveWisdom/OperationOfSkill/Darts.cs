/*
 * Fires a burst of projectiles from the caster, one per second, and picks the prefab from this
 * object's clone name: darts, bricks, or ball for any other name. Each spawned projectile is
 * parented to the caster so its own Start can read the caster. The launcher destroys itself when
 * the count runs out or when the caster raises DestoryEvent.
 */
using UnityEngine;
using System.Collections;

public class Darts : MonoBehaviour {

	GameObject target;
	Transform conjure;
	int times;
	void OnEnable()
	{
        
	}

  void Start () {
		conjure = transform.parent;
		transform.parent = null;
				
		if(transform.name == "Darts(Clone)")
		{
			target = Resources.Load("SkillLittle/Dart") as GameObject;
		} 
		else if (transform.name == "Bricks(Clone)") {
						target = Resources.Load("SkillLittle/Brick") as GameObject;
				}
			  else {
						target = Resources.Load("SkillLittle/Ball") as GameObject;
				}
        
        StartCoroutine("DartsMuch", times);
		
		conjure.GetComponent<Character>().DestoryEvent += DestroyEvent;
	}
	void Update () {
		
	}

	void DestroyEvent(){

		Destroy(gameObject);
	}
	
	void OnDisable()
	{
		conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
	}

	IEnumerator DartsMuch (int num)
	{
		
		if (num > 0)
		{
			GameObject skill = Instantiate(target,conjure.position,Quaternion.identity) as GameObject;
			conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill (SkillName.Dart);
			skill.transform.parent = conjure;
			num--;
			yield return new WaitForSeconds(1);
			StartCoroutine("DartsMuch", num);
		}
		else{
			Destroy(gameObject);
			StopCoroutine("DartsMuch");
		}
	}

}
