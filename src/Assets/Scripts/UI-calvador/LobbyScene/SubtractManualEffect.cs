/*
 * Plays a one-shot effect. It starts at the Sprite child of UpBarManager's BuyManualBtn and, after
 * 0.1 s, tweens with iTween to LevelReadyManager's StartBtn over 0.8 s. It then fades and scales
 * to 5x over 0.4 s and destroys itself. Both singletons must exist when Start runs.
 */
using UnityEngine;
using System.Collections;

public class SubtractManualEffect : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Move();
	}

	void Move(){
		// Both endpoints are shifted by 0.03 along -z.
		transform.position = UpBarManager.instance.BuyManualBtn.transform.FindChild("Sprite").position + Vector3.back * 0.03f;
		Vector3 endPos = LevelReadyManager.instance.StartBtn.transform.position + Vector3.back * 0.03f;
		Hashtable hash = new Hashtable();
		hash.Add("easeType", iTween.EaseType.easeOutCirc);
		hash.Add("delay", .1f);
		hash.Add("time", 0.8f);
		hash.Add("position", endPos);
		hash.Add("oncomplete", "MoveComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(this.gameObject, hash);
	}

	void MoveComplete(){
		// The fade and the scale run together for 0.4 s; the scale tween's completion destroys the
		// object.
		Util_zh.AlphaTo(gameObject, 1, 0, 0.4f);
		Hashtable hash = new Hashtable();
		hash.Add("easeType", iTween.EaseType.easeInCirc);
		hash.Add("time", 0.4f);
		hash.Add("scale", Vector3.one * 5);
		hash.Add("oncomplete", "ScaleComplete");
		hash.Add("oncompletetarget", this.gameObject);
		iTween.ScaleTo(gameObject, hash);
	}

	void ScaleComplete(){
		Destroy(gameObject);
	}
}
