/*
 * Drives the alpaca mount while it carries a character. Initial hooks the character's jump, run,
 * fall, death and check events, reads timings from mount and skill data, enlarges the character
 * controller, parents the mount to the rider and starts Chronography. Chronography applies a speed
 * boost, fades the mount for the last second and returns the character to normal. ReleaseAttack
 * runs WaitAttack, which enables the attack volume with a second boost. OnFinish stops both
 * coroutines, undoes any boost still applied, unhooks the events, restores the controller and
 * moves the mount to (-20, 0, 0) with no parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlpacaCrol : MountBaseBehavior {

    //攻击碰撞
    public GameObject attack;

    GameObject source;

    /// <summary>
    /// conjure is the parent at Start, and Initial later uses it to find the rider's Character.
    /// </summary>
    void Start()
    {
        //获取坐骑载体
        conjure = transform.parent;
    }

    void Update()
    {
        if (openEnable)
        {
            // Holds this frame's position; a y lower than lastFramePosition while jumping marks
            // the start of the fall.
            Vector3 transform = this.transform.position;
            
            if (isjump && transform.y < lastFramePosition.y)
            {
                FallDown();
            }

            // Both flags are false after Initial, and isAttackAccerateFinish only turns true when
            // an attack ends, so the tick rate stays 0.02 until the first boost and the first
            // attack have both finished.
            if(isAccerateFinish == false || isAttackAccerateFinish == false)
            {
                mountScriptLWF.lwfSprite.SetTickRate(0.02f);
            }
            else
            {
                mountScriptLWF.lwfSprite.SetTickRate(0.03f);
            }

            lastFramePosition = transform;
        }      
    }

    protected override void OnDeal()
    {
        base.OnDeal();
    }

    protected override void Initial()
    {
		//权限打开
		openEnable = true;

        character = conjure.GetComponent<Character>();

        //播放原地
        mountScriptLWF.lwfSprite.Play();

        //人物行动挂钩
        character.JumpEvent += Jump;
        // Every handler added here is removed in OnFinish, so Initial and OnFinish must run in
        // pairs, or handlers would be added twice.
        character.RunEvent += Run;
        character.FallDownEvent += FallDown;
        character.MountDeath += OnFinish;
        character.MountCheck += CheckState;

        mountScriptLWF.SetOpacity(1);

        mountData = mountTools.mountData;

        //到时间加速状态
        isAccerateFinish = false;
        isAttackAccerateFinish = false;

        //坐骑持续时间
        mountDuration = mountData.lastTime;
        //坐骑加速时间
        mountAcceleratTime = this.mountData.accelerateTime;
        //坐骑攻击时间
        mountAttack = float.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Rocker].skilldata[mountTools.skillLevel].skillAttribute[0]);
        //坐骑加速值
        mountAddVelocity = mountData.maxVelocity;
        // 将坐骑骑乘在角色身上
        transform.parent = conjure;

        // The controller is enlarged to cover the mounted shape; OnFinish puts back radius 0.28,
        // height 2.91 and the smaller center.
        character.characterController.radius = 0.58f;
        character.characterController.height = 4.0f;
        character.characterController.center = new Vector3(-0.18f, 1.4f, 0.0f);

        //传送造型位置
        transform.localPosition = new Vector3(-2.20041f, 3.237147f, 0.09f);

        // Shifts the rider 0.6 units along -x once, when mounting.
        conjure.position += new Vector3(-0.6f, 0, 0);

        // While riding, the saddle position points at the rider's People child; OnFinish points it
        // back to the mount's own SaddlePosition.
        mountScriptLWF.saddlePosition = transform.parent.FindChild("People");

        // Started by name so that StopCoroutine("Chronography") in OnFinish can stop it.
        StartCoroutine("Chronography");
    }

    protected override void Jump()
    {
		// Jump, Run and FallDown are ignored during an attack so they don't replace the attack
		// animation.
		if(isAttack != true)
		{
			mountScriptLWF.PlayCrestJump();
			isjump = true;
		}
    }

    protected override void Run()
    {
		if(isAttack != true)
		{	
			mountScriptLWF.PlayEndJump();
        	isjump = false;
		}
    }

    protected override void FallDown()
    {
		if(isAttack != true)
		{	
			isjump = false;
        }
    }

    protected override void CheckState()
    {
        character.SetNormalFromMount();
    }

    protected override void OnFinish()
    {
        StopCoroutine("Chronography");
        StopCoroutine("WaitAttack");

		// Every StartAccelerate needs a matching EndAccelerate with the same value. This undoes
		// the ride boost if it hasn't ended and the attack boost if an attack is running,
		// whichever stage the mount ends at.
		if(isAccerateFinish != true)
		{
        	character.EndAccelerate(mountAddVelocity);
		}
		if(isAttack == true)
		{
        	character.EndAccelerate(mountAddVelocity);
		}

		character.JumpEvent -= Jump;
		character.RunEvent -= Run;
		character.FallDownEvent -= FallDown;
		character.MountDeath -= OnFinish;
        character.MountCheck -= CheckState;

        character.characterController.radius = 0.28f;
        character.characterController.height = 2.91f;
        character.characterController.center = new Vector3(-0.18f, 0.59f, 0f);

        openEnable = false;

        mountScriptLWF.saddlePosition = transform.FindChild("AlpacaAnimatedSprite").FindChild("SaddlePosition");
        // Detaching and moving the mount off to the side takes it out of play without destroying
        // it.
        transform.parent = null;
        transform.position = new Vector3(-20,0,0);
        mountScriptLWF.lwfSprite.Stop();
    }

    protected override void ReleaseAttack()
    {
		Debug.Log("ReleaseAttack");

        // Attacks are ignored unless the mount is being ridden.
        if(openEnable == true)
		{	
            //播放声音
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["AlpacaRoar"], this.transform.position, 1).transform.parent = this.transform;

            StartCoroutine("WaitAttack");
		}
    }
    
    /// <summary>
    /// 坐骑加速计时
    /// </summary>
    IEnumerator Chronography()
    {
        mountScriptLWF.PlayRun();
        character.StartAccelerate(mountAddVelocity);
        // Example: mountDuration 10 and mountAcceleratTime 3 give a boost from 0 to 3 s, full
        // opacity until 9 s, opacity 0.8 from 9 to 10 s, and the return to normal at 10 s.
        yield return new WaitForSeconds(mountAcceleratTime);
        character.EndAccelerate(mountAddVelocity);
        isAccerateFinish = true;
        yield return new WaitForSeconds(mountDuration - mountAcceleratTime - 1);
        mountScriptLWF.SetOpacity(0.8f);
        yield return new WaitForSeconds(1f);

        //切换正常状态
        character.SetNormalFromMount();
    }

    /// <summary>
    /// 坐骑释放攻击技能后等待键
    /// </summary>
    IEnumerator WaitAttack()
    {
        attack.SetActive(true);

        // Passing conjure lets the attack volume skip the rider and credit kills to it.
        attack.GetComponent<AlpacaAttack>().conjure = conjure;
        attack.GetComponent<AlpacaAttack>().mountAttackTime = mountAttack;

        character.StartAccelerate(mountAddVelocity);
        // isAttack makes the jump, run and fall handlers skip their animation changes until the
        // attack ends.
        isAttack = true;

        mountScriptLWF.PlayAttack();

        yield return new WaitForSeconds(mountAttack);
		
        character.EndAccelerate(mountAddVelocity);
        // After the first attack this flag stays true, so later attacks no longer hold the tick
        // rate at 0.02.
        isAttackAccerateFinish = true;
        isAttack = false;

        attack.SetActive(false);

        mountScriptLWF.StopAttack();
        mountScriptLWF.PlayRun();
	}

}
