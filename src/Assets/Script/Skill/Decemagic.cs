/*
 * Turns a pooled projectile into a ground hazard. Init reads its speed-reduction string (attribute
 * 1) and lifetime (attribute 2) and puts it on layer 12. On hitting earth it copies the ground's
 * rotation, shows a still sprite, and 0.2 s later stops, becomes a trigger and moves to layer 14.
 * DestoryTime, started by Fire, plays the animation and at the end of the lifetime restores
 * physics once, guarded by isRetry, and despawns it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Decemagic : SkillManager 
{
	//技能持续时间
	float skillTime;
	public string subSpeed;
	bool isRetry;

	public override void Init(Transform owner, Transform target, List<string> skillParam , string extraParam)
	{
		base.Init (owner, target, skillParam , extraParam);
		
		if (skillParam.Count > 0) 
		{
			subSpeed = skillParam [1];
			skillTime = float.Parse (skillParam [2]);
		}

		isRetry = false;
		CacheGameObject.layer = 12;
	}

	public override void Fire ()
	{
		base.Fire ();
		StartCoroutine ("DestoryTime");
	}

	public bool Check(Transform value)
	{
		if(value==conjure)
		{
			return false;
		}
		return true;
	}

	private void Update()
	{
		if (CacheTransform.position.y < -100)
		{
			Destroy (CacheGameObject);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag ("earth")) 
		{
			CacheTransform.eulerAngles = collision.transform.eulerAngles;
			//将图片改静止图片
			Cachetk2dSprite.SetSprite ("xiaoyin_huan0012"); 
			//落到地面后,状态改变
			StartCoroutine ("WaitEnterEarth");
		}
	}
	
	IEnumerator WaitEnterEarth()
	{
		yield return new WaitForSeconds (0.2f);
        CacheRigidbody.velocity = Vector3.zero;
        CacheRigidbody.angularVelocity = Vector3.zero;
        CacheRigidbody.useGravity = false;
        CacheCollider.isTrigger = true;
        CacheGameObject.layer = 14;
	}

	IEnumerator DestoryTime()
	{
		yield return new WaitForSeconds (0.2f);
		Cachetk2dSpriteAnimator.Play ();
		// The two waits add up to skillTime in all.
		yield return new WaitForSeconds(skillTime - 0.2f);

		if (!isRetry) 
		{
			isRetry = true;
            CacheRigidbody.useGravity = true;
            CacheCollider.isTrigger = false;
			CacheGameObject.layer = 12;
			Cachetk2dSprite.SetSprite("xiaoyin_huan0015"); 
			MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform,"prefabs");
		}
	}
}
