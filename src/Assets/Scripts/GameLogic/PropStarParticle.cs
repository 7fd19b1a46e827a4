/*
 * Pooled star effect: on every enable it replays its particles and resets SourceEnable, then
 * returns itself to the "prefabs" pool one second later.
 */
using UnityEngine;
using System.Collections;

public class PropStarParticle : MonoBehaviour {
	private bool sourceEnable = true;

	void Awake () {
		
	}
	
	void OnEnable() {
		particleSystem.Play();
		StartCoroutine("DestroySelf");
		SourceEnable = true;
	}

	public bool SourceEnable {
		get {
			return sourceEnable;
		}
		set {
			sourceEnable = value;
		}
	}

	IEnumerator DestroySelf(){
		yield return new WaitForSeconds(1);
		particleSystem.Stop();
		MonoSingleton<AssembleModel>.Instance.Despawn(transform,"prefabs");
	}
}
