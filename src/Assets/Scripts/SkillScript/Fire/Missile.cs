/*
 * A missile that climbs beside the caster for one second, then picks a target by its launch
 * number. If the target is within attribute_1 horizontally, it dives onto it; otherwise it
 * destroys itself. Collisions count only once tracking starts: characters other than the caster
 * are killed, and ground contact causes an explosion and area death before removal.
 */
using UnityEngine;
using System.Collections;
//派生：SkillManager
public class Missile : SkillManager
{

	private Transform target;
	private bool isTrack = false;

	void Start () {
		transform.parent = null;
		isTrack = false;
		// With z rotated 180, the local down used in Update points up in world space, so the
		// missile rises.
		transform.eulerAngles = new Vector3(0,0,180.0f);
		transform.localScale  = new Vector3 (0.2f, 0.2f, 1);
		StartCoroutine ("Wait");
		iTween.ScaleTo(gameObject, iTween.Hash("x" , 0.5f, "y",  0.5f,"time", 0.3f,"easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// 追踪状态下，速度为15，否则速度为8
	/// 追踪状态下 跟随目标
	/// 否则 跟飞机
	/// </summary>
	void Update () {
		if (isTrack)
		{
			transform.Translate (Vector3.down * 15 * Time.deltaTime);
			transform.position = new Vector3 (target.position.x, transform.position.y, transform.position.z);
		}
		else
		{
			transform.Translate (Vector3.down * 8  * Time.deltaTime);
			// Even launch numbers ride at caster x+0.1 and odd ones at x-0.3, which separates the
			// two sides.
			if (attribute_2 % 2 == 0)
			{
				transform.position = new Vector3 (conjure.position.x + 0.1f,transform.position.y,transform.position.z);
			} else if (attribute_2 % 2 != 0)
			{
				transform.position = new Vector3 (conjure.position.x - 0.3f,transform.position.y,transform.position.z);
			}
		}
	}
	/// <summary>
	/// 1秒钟后。如果目标在攻击范围内，则追踪，否则炸毁
	/// </summary>
	IEnumerator Wait()
	{
		yield return new WaitForSeconds (1.0f);
		// Rank follows the launch number: 1 and 3 take front targets 1 and 2, and 2 takes the
		// first target behind.
		if (attribute_2 % 2 == 0)
		{
			target = CharacterMessage.intance.GetBehindTarget(conjure ,((int)attribute_2 )/ 2);
		} else if (attribute_2 % 2 != 0) 
		{
			target = CharacterMessage.intance.GetFrontTarget (conjure,((int)attribute_2 +1) / 2);
		}
		if (target != null)
		{
			if (Mathf.Abs (transform.position.x - target.position.x) <= attribute_1)
			{
				transform.position = new Vector3 (target.position.x, transform.position.y, transform.position.z);
				// Zero rotation turns local down into world down for the dive.
				transform.eulerAngles = new Vector3 (0,0,0);
			} else {
				Destroy (gameObject);
			}
		} else {
			Destroy (gameObject);	
		}
		isTrack = true;
	}

	/// <summary>
	/// 两种碰撞检测
	/// 碰撞到角色 炸翻角色
	/// 碰撞到陆地 产生爆炸效果并销毁该对象
	/// </summary>
	void OnTriggerEnter(Collider collision)
	{
		if (collision.CompareTag ("character") && isTrack && collision.transform !=	conjure)
		{
			collision.GetComponent<Character> ().DeathEvent (DeathStyle.Fire,conjure,SkillName.TrackRain,0.0f, 0);
		}
		if (collision.CompareTag ("earth") && isTrack)
		{
			SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance().audioClip["Boom_3"],transform.position, 1, false, 0.0f);
			Instantiate (Resources.Load ("Effect/Missile_Exp_Ground") as GameObject, transform.position,Quaternion.identity);
			GameManager.intance.TriggerDeath (conjure ,transform.position,attribute_3,DeathStyle.Fire,SkillName.FirePower);
			Destroy (gameObject);
		}
	}
}
