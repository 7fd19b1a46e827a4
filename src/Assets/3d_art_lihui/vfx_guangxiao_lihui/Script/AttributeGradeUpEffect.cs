/*
 * Plays a particle effect from a fixed local start, then moves it linearly along local x by a
 * percentage of a full length and destroys it afterward.
 */
using UnityEngine;
using System.Collections;

public class AttributeGradeUpEffect : MonoBehaviour {
	ParticleSystem particle;
	public Vector3 localPos = new Vector3(0.505f, 0, -0.05f);
	public float totalLenth = 0.86f;
	public float totalTime = 0.5f;

	void Awake()
	{
		particle = GetComponent<ParticleSystem>();
	}

	public void SetEffect(float perscent)
	{
		transform.localPosition = localPos;
		particle.Play();
		// These fields change in place, so a second call starts further along; with defaults, 50
		// moves x by 0.43 over 0.25 seconds.
		localPos.x += totalLenth * perscent / 100;
		totalTime *= perscent / 100;
		Hashtable ht = new Hashtable();
		ht.Add("easeType", iTween.EaseType.linear);
		ht.Add("time", totalTime);
		ht.Add("position", localPos);
		ht.Add("islocal", true);
		ht.Add("oncomplete", "DestroySelf");
		ht.Add("oncompletetarget", gameObject);
		iTween.MoveTo(gameObject, ht);
	}

	void DestroySelf()
	{
		Destroy(gameObject, 0.5f);
	}
}
