/*
 * Plays the attached sprite animation, then after the given number of seconds returns this object
 * to the "prefabs" pool.
 */
using UnityEngine;
using System.Collections;

public class Leafeffect : MonoBehaviour {

	public tk2dSpriteAnimator anim;

    public void Play(float time) 
	{
		StartCoroutine (PlayAnim (time));
	}

	IEnumerator PlayAnim(float time) 
	{
		anim.Play();
		yield return new WaitForSeconds (time);
        MonoSingleton<AssembleModel>.Instance.Despawn(this.transform, "prefabs");
	}
}
