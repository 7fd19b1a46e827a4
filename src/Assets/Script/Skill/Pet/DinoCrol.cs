/*
 * Runs the dino mount. Initial seats the dino under the rider, enlarges the rider's collider,
 * subscribes to rider events and starts Chronography. Chronography plays the run animation, boosts
 * speed for accelerateTime and returns the rider to normal after lastTime. ReleaseAttack only
 * starts WaitAttack, which turns on the Dino hitbox and runs its own boost for mountAttack
 * seconds. OnFinish ends any boost still open, hides the hitbox, unsubscribes, restores the
 * collider and parks the dino at x = -20.
 */
using UnityEngine;
using System.Collections;

public class DinoCrol :MountBaseBehavior
{
	public GameObject attack;

	void Start ()
	{
		// Only the rider is taken here. Every timing and the attack length come from Initial.
		conjure = transform.parent;
	}
	
	void Update ()
	{
		if (openEnable) {
			Vector3 v = transform.position;
			if (isjump && v.y < lastFramePosition.y)
				FallDown ();

			// The tick rate is 0.02 while either boost flag is false, and 0.03 once both are true.
			if (!isAccerateFinish || !isAttackAccerateFinish)
				mountScriptLWF.lwfSprite.SetTickRate (0.02f);
			else
				mountScriptLWF.lwfSprite.SetTickRate (0.03f);

			lastFramePosition = v;
		}
	}

	protected override void OnDeal ()
	{
		base.OnDeal ();
	}
	
	protected override void Initial ()
	{
		openEnable = true;
		character = conjure.GetComponent<Character> ();
		mountScriptLWF.lwfSprite.Play ();
		mountScriptLWF.SetOpacity (1);
		character.JumpEvent += Jump;
		character.RunEvent += Run;
		character.FallDownEvent += FallDown;
		character.MountDeath += OnFinish;
		character.MountCheck += CheckState;
	
		//set mountdate
		mountData = mountTools.mountData;

		isAccerateFinish = false;
		// Starts false, so the 0.02 tick rate holds until an attack finishes.
		isAttackAccerateFinish = false;

		mountDuration = mountData.lastTime;
		mountAcceleratTime = mountData.accelerateTime;
		// The attack length in seconds is read from the SkillName.Null entry at the mount's level.
		mountAttack = float.Parse(Singleton<LoadingResources>.Instance.skillData [SkillName.Null].skilldata [mountTools.skillLevel].skillAttribute [0]);
		mountAddVelocity = mountData.maxVelocity;

		
		transform.parent = conjure;
		character.characterController.radius = 0.58f;
		character.characterController.height = 4f;
		character.characterController.center = new Vector3 (-.18f, 1.52f, 0);
		transform.localPosition = new Vector3 (-2.520642f, 3.351605f, 0.09f);
		// Shifts the rider back 0.8 along x at mount time.
		conjure.position += new Vector3 (-0.8f, 0, 0);

		mountScriptLWF.saddlePosition = transform.parent.FindChild ("People");

		StartCoroutine ("Chronography");
	}
	
	protected override void Jump ()
	{
		if (!isAttack) {
			mountScriptLWF.PlayStartJump ();
			isjump = true;
		}
	}
	
	protected override void Run ()
	{
		if (!isAttack) {
			mountScriptLWF.PlayEndJump ();
			isjump = false;
		}
	}
	
	protected override void FallDown ()
	{	
		if (!isAttack) {
			mountScriptLWF.PlayStartDoubleJump ();
			isjump = false;
		}
	}
	
	protected override void CheckState ()
	{
		character.SetNormalFromMount ();
	}
	
	protected override void OnFinish ()
	{
		StopCoroutine ("Chronography");
		StopCoroutine ("WaitAttack");
		if (!isAccerateFinish) {
			character.EndAccelerate (mountAddVelocity);
		}
		// isAttack marks an open attack boost, since WaitAttack starts that boost itself. It is
		// closed here, and the hitbox is hidden.
		if (isAttack) {
			character.EndAccelerate (mountAddVelocity);
			attack.SetActive (false);
			isAttack = false;
		}
	
		character.JumpEvent -= Jump;
		character.RunEvent -= Run;
		character.FallDownEvent -= FallDown;
		character.MountDeath -= OnFinish;
		character.MountCheck -= CheckState;
		character.characterController.radius = 0.28f;
		character.characterController.height = 2.91f;
		character.characterController.center = new Vector3 (-0.18f, 0.59f, 0);
		openEnable = false;

		// Points the saddle back at the dino's own sprite child.
		mountScriptLWF.saddlePosition = transform.FindChild ("DinoAnimatedSprite").FindChild ("SaddlePosition");


		transform.parent = null;
		transform.position = new Vector3 (-20f, 0, 0);

		mountScriptLWF.lwfSprite.Stop ();
	}
	
	protected override void ReleaseAttack ()
	{
		Debug.Log ("ReleaseAttack");
		if (openEnable) {
			// The boost and the hitbox are both handled inside WaitAttack.
			StartCoroutine ("WaitAttack");
		}
	}
	
	IEnumerator Chronography ()
	{
		mountScriptLWF.PlayRun ();
		character.StartAccelerate (mountAddVelocity);

		yield return new WaitForSeconds (mountAcceleratTime);
		character.EndAccelerate (mountAddVelocity);
		isAccerateFinish = true;
		// With no fade step, the rider returns to normal exactly mountDuration seconds after
		// Initial.
		yield return new WaitForSeconds (mountDuration - mountAcceleratTime);
	
		character.SetNormalFromMount ();
	}

	IEnumerator WaitAttack ()
	{
		attack.SetActive (true);

		// Gives the hitbox the rider, so Dino's trigger skips them.
		attack.GetComponent<Dino> ().conjure = conjure;

		character.StartAccelerate (mountAddVelocity);
		isAttack = true;
		mountScriptLWF.PlayAttack ();
		yield return new WaitForSeconds (mountAttack);
		character.EndAccelerate (mountAddVelocity);
		isAttackAccerateFinish = true;
		isAttack = false;
		attack.SetActive (false);

		mountScriptLWF.StopAttack ();
		mountScriptLWF.PlayRun ();
	}

}
