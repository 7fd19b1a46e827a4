/*
 * Controls a mount that fires shells. Initial, raised by MountTools.MountStart, hooks the
 * character's events, widens its CharacterController, shifts the rider 0.8 back on x and starts
 * Chronography. ReleaseAttack, raised by MountTools.MountAttack, starts the Attack coroutine. Each
 * ride and each attack is a StartAccelerate/EndAccelerate pair, and isAccerateFinish and
 * isAttackAccerateFinish mark which pairs are complete. OnFinish ends any boost still running,
 * unhooks the events, restores the controller and parks the mount at x = -20.
 */
using UnityEngine;
using System.Collections;

public class TankCrol : MountBaseBehavior {
	private GameObject sheel;
	GameObject source = null;
	/// <summary>
	/// Given to each spawned TankShell as its PurView.
	/// </summary>
	private float purview = 2;

	#region 战斗基础
	void Start () {
		mountDuration = 6.5f;
		mountAttack = 2;
		mountAcceleratTime = 3;
		mountAddVelocity = 3f;
		conjure = transform.parent;
		// The shell prefab is loaded once here, and Attack instantiates it for each shot.
		sheel = Resources.Load ("Prefab/TankSheel") as GameObject;
	}
	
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
		// Here the first Shelling skill attribute is the number of shells per attack, parsed as a
		// float.
		mountAttack =  float.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Shelling].skilldata[mountTools.skillLevel].skillAttribute[0]);
		mountAddVelocity = mountData.maxVelocity;	//移动加速度
		
		// 初始化坐骑
		transform.parent = conjure;
		character.characterController.radius = 0.43f;
		character.characterController.height = 3.34f;
		character.characterController.center = new Vector3(-0.18f , 1.00f , 0);
		transform.localPosition = new Vector3(-2.342467f , 3.236813f , 0f);
		conjure.position += new Vector3(-0.8f,0,0);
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
		
		mountScriptLWF.saddlePosition = transform.FindChild("TankAnimatedSprite").FindChild("SaddlePosition");
		transform.parent = null;
		transform.position = new Vector3(-20 , 0 , 0);
		mountScriptLWF.lwfSprite.Stop();
	}
	
	protected override void ReleaseAttack() {
		Debug.Log ("ReleaseAttack");
		
		if(openEnable) {
			character.StartAccelerate(mountAddVelocity);
			isAttackAccerateFinish = false;
			StartCoroutine("Attack");
		}
	}
	#endregion

	#region 协程
	/// <summary>
	/// The 0.3 s start delay is subtracted from the last wait, so SetNormalFromMount still comes
	/// mountDuration after Initial. With the Start defaults: 0.3 + 3 + (6.5 - 3 - 0.3) = 6.5 s.
	/// </summary>
	IEnumerator Chronography() {
		yield return new WaitForSeconds(0.3f);
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Tank"],transform.position,1,true);
		source.transform.parent = transform;
		character.StartAccelerate (mountAddVelocity);
		yield return new WaitForSeconds (mountAcceleratTime);
		character.EndAccelerate (mountAddVelocity);
		isAccerateFinish = true;
		yield return new WaitForSeconds (mountDuration - mountAcceleratTime-0.3f);
		Destroy (source);
		character.SetNormalFromMount ();
	}
	
	/// <summary>
	/// Each shot takes 1 s: attack animation, 0.1 s, a shell spawned 1.69 units ahead, then 0.9 s.
	/// A count of 3 fires at 0.1, 1.1 and 2.1 s and ends the boost at 3 s. A fractional count such
	/// as 2.5 also gives 3 shells, and 0 or less gives none.
	/// </summary>
	IEnumerator Attack() {
		float attackNumber = mountAttack;
		while(attackNumber > 0) {
			mountScriptLWF.PlayAttackOnce();
			yield return new WaitForSeconds(0.1f);
			attackNumber--;
			Vector3 v = transform.position;
			GameObject o = Instantiate(sheel , new Vector3(v.x+1.69f,v.y-0.02637f,-1.1f), Quaternion.identity) as GameObject;
			o.GetComponent<TankShell>().PurView = purview;
			o.GetComponent<TankShell>().Conjure = conjure;
			SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["TankBullet"],transform.position);
			yield return new WaitForSeconds(0.9f);
		}
		
		character.EndAccelerate (mountAddVelocity);
		isAttackAccerateFinish = true;
	}
	#endregion
}
