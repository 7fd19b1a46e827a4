/*
 * A falling fire drop spawned by TrackRain. It plays its animation, falls at 9 units per second
 * and triggers a fire death on any character except its caster. It explodes on ground, and any
 * drop below y -30 is removed.
 */
using UnityEngine;
using System.Collections;

public class TrackRaindrops : SkillManager {

	float downSpeed;

    tk2dSpriteAnimator anim;
	
    Vector3 EulerAngles = new Vector3(0, 0, 2.0f);

	void Start () {

        anim = GetComponent<tk2dSpriteAnimator>();
        anim.Play("TrackRainDrops");
        downSpeed = 9;
        rigidbody.velocity = new Vector3(0, -downSpeed, 0);
	}
	
	void Update () {

		if(transform.position.y < -30)
		{
			Destroy(gameObject);
		}
	}
 
	
	void OnTriggerEnter(Collider collision){

        if (collision.gameObject.CompareTag("character"))
        {
			// A drop with no caster set hurts nobody.
			if(conjure!= null && collision.transform != conjure)
			{
				collision.GetComponent<Character>().DeathEvent(DeathStyle.Fire, conjure, SkillName.TrackRain, 0, 0);
			}
		}
       
		if (collision.gameObject.CompareTag("earth"))
        {
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom"], transform.position).transform.parent = this.transform;
			// The explosion effect is a separate object, so it outlives the drop destroyed on the
			// next line.
			Instantiate(Resources.Load("Effect/Missile_Explode") as GameObject,transform.position,Quaternion.identity);
			Destroy(gameObject);
		}


	}

	IEnumerator DelayTime (){
		yield return new WaitForSeconds(0.7f);
		Destroy(gameObject);
	}


	
}
