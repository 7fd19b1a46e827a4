/*
 * Plays a sprite animation one frame after start, placed 100 units right at unit scale, then
 * slides it left six units per second and destroys the object once its frame number passes 43.
 */
using UnityEngine;
using System.Collections;

public class CarEffect : MonoBehaviour
{
	
	LWFPlayerAnimatedSprite carSkillEffect;
	bool isPlay;
	float speed=6f;
	void Awake ()
	{
		carSkillEffect= GetComponent<LWFPlayerAnimatedSprite> ();

	}
	
	void Start ()
	{
		StartCoroutine (PlayEffect());
	}
	
	IEnumerator PlayEffect ()
	{
		yield return 1;


		carSkillEffect.transform.localPosition = Vector3.right * 100f;
		carSkillEffect.transform.localScale = Vector3.one;
		
		carSkillEffect.Play ();
		isPlay = true;
	}
	
	void Update ()
	{
		if (isPlay) {
			carSkillEffect.transform.Translate (Vector3.left*speed * Time.deltaTime);
			if(carSkillEffect.frameNo>43){
				Destroy(this.gameObject);
			}

		}
	}
}
