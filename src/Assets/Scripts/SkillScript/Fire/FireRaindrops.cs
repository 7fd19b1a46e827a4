/*
 * A fire drop that falls diagonally while spinning, kills any character other than its caster on
 * contact and destroys itself after five seconds.
 */
using UnityEngine;
using System.Collections;
//火雨：斜向落下的火滴
public class FireRaindrops : MonoBehaviour
{
	private float downSpeed;
	private Transform conjure;
	private Vector3 EulerAngles = new Vector3 (0, 0, 2.0f);

	void Start () {
		// Integer Random.Range excludes the max, so the speed is 5 or 6; the 0.6/0.8 split keeps
		// the velocity magnitude equal to that speed.
		downSpeed = Random.Range (5, 7);
		rigidbody.velocity = new Vector3 (0.6f * downSpeed, -0.8f * downSpeed, 0);
		StartCoroutine ("DelayTime");
	}

	void Update () {
		transform.eulerAngles -= EulerAngles;
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.CompareTag ("character") && collision.transform != conjure)
		{
			collision.gameObject.GetComponent<Character> ().DeathEvent (DeathStyle.Fire, conjure, SkillName.FireRain, 0.0f, 0);
		}
	}

	public void SetConjure(Transform value)
	{
		conjure = value;
	}

	//5秒后销毁
	IEnumerator DelayTime()
	{
		yield return new WaitForSeconds (5.0f);
		Destroy (gameObject);
	}
}
