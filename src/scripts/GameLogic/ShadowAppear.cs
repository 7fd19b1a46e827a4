/*
 * Pooled afterimage: on every enable it resets to white at 30% alpha, fades to transparent over
 * 0.15 s, and then despawns itself to the "prefabs" pool.
 */
using UnityEngine;
using System.Collections;

public class ShurikenShadow : MonoBehaviour {
	private tk2dSprite Shadow;
	private Color InitColor;
	 /// <summary>
	 /// The sprite is cached once so that OnEnable, which runs again each time the pool reuses the
	 /// object, can reset its colour.
	 /// </summary>
	 void Awake () {
		InitColor = new Color(1,1,1,0.3f);
		Shadow = GetComponent<tk2dSprite>();
	}
	
	void OnEnable () {
		Shadow.color = InitColor;
		StartCoroutine(Hide());
	}
	
	IEnumerator Hide(){
		float time = 0.15f;
		float beginTime = Time.time;
		Color startColor0 = new Color(1f,1f,1f,Shadow.color.a);
		Color lastColor0 = new Color(1f,1f,1f,0);
		float yTime = Time.time - beginTime;
        while (yTime <= time) {
            yield return 1;
            yTime = Time.time - beginTime;
            float smoothval = yTime / time;
            Shadow.color = Color.Lerp(startColor0, lastColor0, smoothval);
        }
		MonoSingleton<AssembleModel>.Instance.Despawn(transform,"prefabs");
	}
}
