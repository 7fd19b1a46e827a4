/*
 * Plays a two-phase rebirth effect and then removes it. First a circle, a light and sideways
 * particles show for RebornTime minus 0.2 s. Then, detached from its parent, two more circles and
 * upward particles appear and fade out over 0.5 s before the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Reborn : MonoBehaviour {
	public tk2dSprite Circle_1;
	public tk2dSprite Circle_2;
	public tk2dSprite Circle_3;
	public tk2dSprite Light;
	public float RebornTime;
	public ParticleSystem RebornParticle;
	
	void OnEnable () {
		Circle_1.renderer.enabled = true;
		Light.renderer.enabled = true;
		RebornParticle.Play();
		RebornParticle.gameObject.transform.localPosition = new Vector3(-0.3f,0,-0.1f);
		RebornParticle.gameObject.transform.eulerAngles = new Vector3(0,-90,0);
		StartCoroutine(BeReborn());
	}
	
	void Start () {
	}
	
	IEnumerator BeReborn(){
		// The 0.2 s pause comes out of RebornTime, so phase two begins RebornTime seconds after
		// the object is enabled.
		yield return new WaitForSeconds(RebornTime - 0.2f);
		RebornParticle.Stop();
		Circle_1.renderer.enabled = false;
		Light.renderer.enabled = false;
		
		yield return new WaitForSeconds(0.2f);
		// Unparenting keeps the effect at its current world position, so it no longer follows
		// whatever carried it.
		transform.parent = null;
		Circle_2.renderer.enabled = true;
		Circle_3.renderer.enabled = true;
		Light.renderer.enabled = true;
		RebornParticle.gameObject.transform.localPosition = new Vector3(0,0.5f,-0.1f);
		RebornParticle.gameObject.transform.eulerAngles = new Vector3(-90,0,0);
		RebornParticle.Play();
		yield return new WaitForSeconds(0.5f);
		RebornParticle.Stop();
		float time = 0.5f;
		float beginTime = Time.time;
		// Each fade keeps the sprite's RGB and drives alpha from 1 to 0, whatever alpha the sprite
		// had before.
		Color startColor1 = new Color(Circle_2.color.r,Circle_2.color.g,Circle_2.color.b,1);
		Color lastColor1 = new Color(Circle_2.color.r,Circle_2.color.g,Circle_2.color.b,0);
		
		Color startColor2 = new Color(Circle_3.color.r,Circle_3.color.g,Circle_3.color.b,1);
		Color lastColor2 = new Color(Circle_3.color.r,Circle_3.color.g,Circle_3.color.b,0);
		
		Color startColor3 = new Color(Light.color.r,Light.color.g,Light.color.b,1);
		Color lastColor3 = new Color(Light.color.r,Light.color.g,Light.color.b,0);
		
		float yTime = Time.time - beginTime;
        while (yTime <= time) {
            yield return 1;
            yTime = Time.time - beginTime;
            // smoothval is elapsed time over 0.5 s, and the loop runs while elapsed is at most
            // 0.5. The last frame can go slightly past 1, where Color.Lerp clamps to fully
            // transparent.
            float smoothval = yTime / time;
            Circle_2.color = Color.Lerp(startColor1, lastColor1, smoothval);
			Circle_3.color = Color.Lerp(startColor2, lastColor2, smoothval);
			Light.color = Color.Lerp(startColor3, lastColor3, smoothval);
        }
		
		yield return new WaitForSeconds(0.3f);
		Destroy(gameObject);
	}
}
