/*
 * Runs a one-use mount that starts in its own Start, taking its parent as the rider. Start hooks
 * the character's events, enlarges its CharacterController and starts Chronography. Chronography
 * drives the whole ride: it launches WaitAttack for the attack phase, ends the speed boost and
 * finally calls OnFinish. OnFinish unhooks the events, restores the controller's radius and height
 * and destroys the mount, and OnDisable restores the controller's center. Unlike the other mounts
 * it uses neither MountBaseBehavior nor MountTools.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class OstrichCrol : MonoBehaviour {

	private Character character;

	public MountScriptLWF mountScriptLWF;

	private bool isjump;
	private bool isAccerateFinish;
	private Vector3 lastFramePosition;
	
	private float mountDuration = 7;	//持续时间
	private float mountAttack = 2;		//攻击时间
	private float mountAcceleratTime = 4;//加速时间
	
	private float mountAddVelocity = 2.5f;	//移动加速度
	public int mountLevel = 1;		// 坐骑等级
	
	private Transform conjure;
	public GameObject attack;

	#region 战斗基础
	void Start () {
		conjure = transform.parent;				// 召唤者坐骑
		character = conjure.GetComponent<Character>();	//获得角色脚本
		mountScriptLWF = GetComponentInChildren<MountScriptLWF> ();	//初始化动画脚本
		
		character.JumpEvent += new Character.DeathAfter (Jump);				// 角色跳跃
		character.RunEvent += new Character.DeathAfter (Run);				// 角色落地
		character.FallDownEvent += new Character.DeathAfter (FallDown);		// 角色二次跳
		character.MountDeath += new Character.DeathAfter (OnFinish);		// 结束
		character.MountCheck += new Character.DeathAfter (CheckState);		// 结束事件
		
		isjump = false;
		isAccerateFinish = false;
		
		lastFramePosition = transform.position;

		// 值设置 ==== 角色碰撞体大小
		character.characterController.radius = 0.28f;
		character.characterController.height = 4f;
		character.characterController.center = new Vector3(-0.18f, 1.27f, 0);
		// 初始化坐骑
		transform.localPosition = new Vector3(-2.514336f, 3.179237f, 0.1f );
		mountScriptLWF.saddlePosition = transform.parent.FindChild("People");
		StartCoroutine("Chronography");					//定时
	}
	
	/// <summary>
	/// After Jump, the first frame in which the mount moves down switches to the double-jump
	/// animation, once per jump.
	/// </summary>
	void Update () {
		Vector3 currentPosition = transform.position;

		// 非加速状态下
		if(isjump && currentPosition.y < lastFramePosition.y) {
			FallDown();
		}

		mountScriptLWF.lwfSprite.SetTickRate(character.animPlaySpeed);

		mountScriptLWF.lwfSprite.SetTickRate(0.045f);
		//重新计算
		lastFramePosition = currentPosition;
	}
	#endregion

	#region 坐骑基础
	private void Attack() {
	}
	
	private void Jump() {
		mountScriptLWF.PlayStartJump ();
		isjump = true;
	}
	
	private void Run() {
		mountScriptLWF.PlayEndJump ();
		isjump = false;
	}
	
	private void FallDown() {
		mountScriptLWF.PlayStartDoubleJump ();
		isjump = false;
	}

	/// <summary>
	/// Ends the ride immediately, then returns the character to normal form.
	/// </summary>
	private void CheckState() {
		OnFinish ();

		character.SetNormalFromMount();
	}
	
	/// <summary>
	/// isAccerateFinish still false means Chronography has not reached its EndAccelerate, so that
	/// call is made here.
	/// </summary>
	private void OnFinish() {
		StopCoroutine("Chronography");
		StopCoroutine("WaitAttack");

		if(!isAccerateFinish) {
			character.EndAccelerate(mountAddVelocity);
		}
		
		character.JumpEvent -= new Character.DeathAfter (Jump);
		character.RunEvent -= new Character.DeathAfter (Run);
		character.FallDownEvent -= new Character.DeathAfter (FallDown);
		character.MountDeath -= new Character.DeathAfter (OnFinish);
		character.MountCheck -= new Character.DeathAfter (CheckState);
		
		// 恢复人物碰撞体
		character.characterController.radius = 0.28f;
		character.characterController.height = 2.91f;
		
		Destroy (gameObject);
	}

	void OnDisable() {
		character.characterController.center = new Vector3(-0.18f, 0.59f, 0);
	}
	#endregion

	#region 协程
	/// <summary>
	/// With the defaults, the run animation starts at 0 and the attack and boost begin at 0.1 s.
	/// The 4 - 0.1 = 3.9 s wait ends the boost at 4 s at 0.8 opacity, and 7 - 4 = 3 s later the
	/// ride ends at 7 s.
	/// </summary>
	IEnumerator Chronography() {
		// 坐骑动画
		mountScriptLWF.PlayRun ();
		// 运行0.1秒  播放开启攻击状态的计时
		yield return new WaitForSeconds (0.1f);
		StartCoroutine ("WaitAttack");			// 一定时间内的攻击变色

		yield return new WaitForSeconds (mountAcceleratTime-0.1f);		//第一阶段加速运行时间 

		mountScriptLWF.SetOpacity (0.8f);
		
		character.EndAccelerate(mountAddVelocity);

		isAccerateFinish = true;
		
		yield return new WaitForSeconds (mountDuration-mountAcceleratTime);		//持续运行时间   
		// 恢复人类
		character.SetNormalFromMount();
		OnFinish ();
	}
	
	/// <summary>
	/// Shows the attack object for mountAttack seconds (2 by default), hands its Dino component the
	/// rider, then hides it and returns to the run animation. The boost started here is ended by
	/// Chronography, not by this coroutine.
	/// </summary>
	IEnumerator WaitAttack() {
		attack.SetActive(true);
		attack.GetComponent<Dino>().conjure = conjure;

		//开启技能时间
		//攻击显示图层
		//攻击显示图层碰撞体动画
		character.StartAccelerate(mountAddVelocity);
		mountScriptLWF.PlayAttack ();
		yield return new WaitForSeconds(mountAttack);
		attack.SetActive(false);
		mountScriptLWF.StopAttack ();
		mountScriptLWF.PlayRun ();
	}
	#endregion
}
