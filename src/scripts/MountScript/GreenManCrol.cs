/*
 * Runs a mount that the character rides and that hits everything near it when attacking.
 * MountBaseBehavior subscribes Initial and ReleaseAttack to the MountTools events. Initial then
 * hooks the character's jump, run, fall, mount-death and check events, enlarges its
 * CharacterController and starts the Chronography timer. Each speed boost is a
 * StartAccelerate/EndAccelerate pair with the same mountAddVelocity, and isAccerateFinish and
 * isAttackAccerateFinish record whether each boost has already been ended. OnFinish stops the
 * coroutines, ends any leftover boost, unhooks the events, restores the controller and parks the
 * mount unparented at x = -20.
 */
using UnityEngine;
using System.Collections;

public class GreenManCrol : MountBaseBehavior {
	public ParticleSystem boom = null;

	#region 战斗基础
	void Start () {
		conjure = transform.parent;

		mountDuration = 6f;
		mountAcceleratTime = 4f;
		mountAddVelocity = 2.5f;

		mountAttackDistance = 5f;

	}

	/// <summary>
	/// While isjump is set, the first frame whose y is lower than the previous frame's calls
	/// FallDown, which clears isjump, so this fires once per jump. Tick rate 0.02 is used while
	/// either boost is running and 0.03 otherwise.
	/// </summary>
	void Update () {
		if(openEnable) {
			Vector3 currentPosition = transform.position;
			// 非加速状态下
			if(isjump && currentPosition.y < lastFramePosition.y) {
				FallDown();
			}
			if(!isAccerateFinish || !isAttackAccerateFinish) {
				mountScriptLWF.lwfSprite.SetTickRate(0.02f);
			} else {
				mountScriptLWF.lwfSprite.SetTickRate(0.03f);
			}
			lastFramePosition = currentPosition;
		}
	}
	#endregion

	#region 坐骑基础
	protected override void OnDeal() {
		base.OnDeal ();
	}

	protected override void Initial() {
		openEnable = true;
		
		character = conjure.GetComponent<Character>();
		
		// 播放坐骑动画(展示)
		mountScriptLWF.lwfSprite.Play();
		// 设置不透明度 (展示)
		mountScriptLWF.SetOpacity(1f);

		// 角色行为绑定事件
		character.JumpEvent += new Character.DeathAfter (Jump);
		character.RunEvent += new Character.DeathAfter (Run);
		character.FallDownEvent += new Character.DeathAfter (FallDown);
		character.MountDeath += new Character.DeathAfter (OnFinish);
		character.MountCheck += new Character.DeathAfter (CheckState);
		
		mountData = mountTools.mountData;
		
		isAccerateFinish = false;
		isAttackAccerateFinish = true;
		mountDuration = mountData.lastTime;		//持续时间
		mountAcceleratTime = mountData.accelerateTime;	//加速时间
		// The attack radius is the first attribute of the Fracture skill entry at the mount's
		// skill level. float.Parse throws if that text is not a number.
		mountAttackDistance = float.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Fracture].skilldata[mountTools.skillLevel].skillAttribute[0]);
		mountAddVelocity = mountData.maxVelocity;	//移动加速度
		
		// 初始化坐骑
		transform.parent = conjure;
		transform.localPosition = new Vector3(-2.439059f , 2.963309f , -0.1f);
		mountScriptLWF.saddlePosition = transform.parent.FindChild("People");
		// 值设置 ==== 角色碰撞体大小
		character.characterController.center = new Vector3(-0.23f , 1.17f , 0f);
		character.characterController.radius = 0.28f;
		character.characterController.height = 4f;
		
		// Started only after mountDuration and mountAcceleratTime have been read from mountData,
		// because the coroutine uses them in its waits.
		StartCoroutine("Chronography");

		SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["GreenManRoar"],transform.position).transform.parent = transform;
	}
	
	protected override void Jump() {
		mountScriptLWF.PlayStartJump ();
		isjump = true;
	}
	
	protected override void Run() {
		mountScriptLWF.PlayEndJump ();
		isjump = false;
	}
	
	protected override void FallDown() {
		mountScriptLWF.PlayStartDoubleJump ();
		isjump = false;
	}

	protected override void CheckState() {
		character.SetNormalFromMount();
	}
	
	/// <summary>
	/// A boost flag that is still false means its StartAccelerate has no matching EndAccelerate
	/// yet, so the boost is ended here. Removing handlers with new delegate instances works because
	/// C# delegates compare equal by target and method.
	/// </summary>
	protected override void OnFinish() {
		StopCoroutine("Chronography");
		StopCoroutine("WaitAttack");

		if(!isAccerateFinish) {
			character.EndAccelerate(mountAddVelocity);
		}
		if(!isAttackAccerateFinish) {
			character.EndAccelerate(mountAddVelocity);
		}
		
		character.JumpEvent -= new Character.DeathAfter (Jump);
		character.RunEvent -= new Character.DeathAfter (Run);
		character.FallDownEvent -= new Character.DeathAfter (FallDown);
		character.MountDeath -= new Character.DeathAfter (OnFinish);
		character.MountCheck -= new Character.DeathAfter (CheckState);
		
		character.characterController.radius = 0.28f;
		character.characterController.height = 2.91f;
		character.characterController.center = new Vector3(-0.18f , 0.59f , 0);
		
		openEnable = false;
		
		mountScriptLWF.saddlePosition = transform.FindChild("BulkAnimatedSprite").FindChild("SaddlePosition");
		transform.parent = null;
		transform.position = new Vector3(-20f, 0, 0);
		mountScriptLWF.lwfSprite.Stop();
	}

	/// <summary>
	/// Does nothing before Initial or after OnFinish, since openEnable is false then. The flag is
	/// cleared before WaitAttack starts, so an OnFinish during the attack still ends this boost.
	/// </summary>
	protected override void ReleaseAttack() {
		Debug.Log ("ReleaseAttack");
		if(openEnable) {
			isAttackAccerateFinish = false;
			character.StartAccelerate(mountAddVelocity);
			StartCoroutine("WaitAttack");
		}
	}

	protected void Attack() {
		mountScriptLWF.PlayAttackOnce ();//攻击状态的动画
	}
	#endregion

	#region 协同
	/// <summary>
	/// With mountAcceleratTime 4 and mountDuration 6, the boost lasts 4 s and the mount stays 6 - 4
	/// = 2 s more before SetNormalFromMount.
	/// </summary>
	IEnumerator Chronography() {
		character.StartAccelerate (mountAddVelocity);
		yield return new WaitForSeconds (mountAcceleratTime);
		isAccerateFinish = true;
		character.EndAccelerate (mountAddVelocity);
		yield return new WaitForSeconds (mountDuration - mountAcceleratTime);
		character.SetNormalFromMount ();
	}

	/// <summary>
	/// The hit lands 0.1 s after the attack animation starts. The camera shakes only if the mount
	/// is within 10 units of it on x, and TriggerDeath is called at the rider's position with
	/// mountAttackDistance. The attack boost is ended and its flag set last.
	/// </summary>
	IEnumerator WaitAttack() {
		mountScriptLWF.PlayAttackOnce ();
		character.Heart ();

		yield return new WaitForSeconds (0.1f);
		if (transform.position.x - Camera.main.transform.position.x > -10 && 
		    transform.position.x - Camera.main.transform.position.x < 10) {
			Camera.main.GetComponent<CameraMove_zh>().ShakeCamera(0.2f, 0.005f);
		}

		boom.Play ();

		SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["GreenManAttack"],transform.position).transform.parent = transform;

		GameManager.intance.TriggerDeath (transform.parent, conjure.position, mountAttackDistance, DeathStyle.Quake,SkillName.Mount);
		
		character.RetrunHeart ();
		//恢复正常
		character.EndAccelerate (mountAddVelocity);
		isAttackAccerateFinish = true;
	}


	#endregion
}
