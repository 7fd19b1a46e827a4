/*
 * Controls a mount that drops nuts. Initial, raised by MountTools.MountStart through
 * MountBaseBehavior, hooks the character's events, resizes its CharacterController, shifts the
 * rider 0.6 back on x and starts Chronography. ReleaseAttack starts the Attack coroutine. Ride and
 * attack boosts are StartAccelerate/EndAccelerate pairs tracked by isAccerateFinish and
 * isAttackAccerateFinish. OnFinish uses those flags to end whichever boost is still running, then
 * unhooks the events, restores the controller and parks the mount at x = -20.
 */
using UnityEngine;
using System.Collections;

public class LadyBugCrol : MountBaseBehavior {
	private GameObject nut;
	GameObject source = null;
	/// <summary>
	/// Given to each dropped LadyBugNut through GetTime.
	/// </summary>
	private float time = 2;

	#region 战斗基础
	void Start () {
		conjure = transform.parent;

		nut = Resources.Load ("Prefab/LadyBugNut") as GameObject;

		mountDuration = 6f;
		mountAttack = 5;
		mountAcceleratTime = 3;
		mountAddVelocity = 3f;
	}

	/// <summary>
	/// The falling check only clears isjump here, because this mount's FallDown plays no animation.
	/// Tick rate is 0.03 during either boost and 0.04 otherwise.
	/// </summary>
	void Update () {
		if(openEnable) {
			Vector3 currentPosition = transform.position;
			// 非加速状态下
			if(isjump && currentPosition.y < lastFramePosition.y) {
				FallDown();
			}
			if(!isAccerateFinish || !isAttackAccerateFinish) {
				mountScriptLWF.lwfSprite.SetTickRate(0.03f);
			} else {
				mountScriptLWF.lwfSprite.SetTickRate(0.04f);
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
		// The first ENail skill attribute at the mount's skill level is the number of nuts per
		// attack.
		mountAttack = float.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.ENail].skilldata[mountTools.skillLevel].skillAttribute[0]);
		mountAddVelocity = mountData.maxVelocity;	//移动加速度
		
		// 初始化坐骑
		transform.parent = conjure;
		character.characterController.radius = 0.36f;
		character.characterController.height = 3.34f;
		character.characterController.center = new Vector3(0.24f , 0.71f , 0);
		

		transform.localPosition = new Vector3(-1.878773f , 3.350371f , 0f);
		conjure.position += new Vector3(-0.6f,0,0);
		mountScriptLWF.saddlePosition = transform.parent.FindChild("People");

		StartCoroutine("Chronography");
	}
	
	protected override void Jump() {
		mountScriptLWF.PlayCrestJump ();
		isjump = true;
	}
	
	protected override void Run() {
		mountScriptLWF.PlayEndJump ();
		isjump = false;
	}
	
	protected override void FallDown() {
		isjump = false;
	}

	protected override void CheckState() {
		character.SetNormalFromMount();
	}
	
	protected override void OnFinish() {
		StopCoroutine("Chronography");
		StopCoroutine("Attack");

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
		
		mountScriptLWF.saddlePosition = transform.FindChild("LadyBugAnimatedSprite").FindChild("SaddlePosition");
		transform.parent = null;
		transform.position = new Vector3(-20 , 0 , 0);
		mountScriptLWF.lwfSprite.Stop();
	}

	protected override void ReleaseAttack() {
		Debug.Log ("ReleaseAttack");

		// The flag is cleared before the coroutine starts, so an OnFinish during the attack still
		// ends this boost.
		if(openEnable) {
			isAttackAccerateFinish = false;
			character.StartAccelerate(mountAddVelocity);
			mountScriptLWF.PlayAttackOnce ();
			StartCoroutine("Attack");
		}
	}
	#endregion

	#region 协程
	/// <summary>
	/// There is no start delay: the looping sound and boost begin at once, and the boost ends after
	/// mountAcceleratTime. The sound is removed and the rider restored after mountDuration in
	/// total, e.g. 3 + (6 - 3) = 6 s with the Start defaults.
	/// </summary>
	IEnumerator Chronography() {
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["LadyBug"],transform.position,1,true);
		source.transform.parent = transform;
		character.StartAccelerate (mountAddVelocity);
		yield return new WaitForSeconds (mountAcceleratTime);
		character.EndAccelerate (mountAddVelocity);
		isAccerateFinish = true;
		yield return new WaitForSeconds (mountDuration - mountAcceleratTime);
		Destroy (source);
		character.SetNormalFromMount ();
	}
	
	/// <summary>
	/// After 0.8 s, drops one nut every 0.2 s just below the mount. With 5 nuts, they drop at 0.8,
	/// 1.0, 1.2, 1.4 and 1.6 s and the boost ends at 1.8 s. A fractional count rounds up, since the
	/// loop runs while the count is above zero.
	/// </summary>
	IEnumerator Attack() {
		yield return new WaitForSeconds (0.8f);

		float attackNumber = mountAttack;
		while(attackNumber > 0) {
			attackNumber--;
			Vector3 v = transform.position;
			GameObject o = Instantiate(nut , new Vector3(v.x-0.17f,v.y-0.7252f,-1.15f), Quaternion.identity) as GameObject;
			o.GetComponent<LadyBugNut>().GetTime = time;
			yield return new WaitForSeconds(0.2f);
		}
		
		character.EndAccelerate (mountAddVelocity);
		isAttackAccerateFinish = true;
	}
	#endregion
}
