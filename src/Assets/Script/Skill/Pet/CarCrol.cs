/*
 * Runs the car mount. Initial seats the car under the rider, widens the rider's
 * CharacterController, subscribes to rider events and plays the attack animation. It then starts
 * Chronography, which boosts speed for accelerateTime and returns the rider to normal after
 * lastTime. ReleaseAttack opens a second boost and starts WaitAttack, which spawns a CarSheel
 * projectile from the pool at 1.5 s and closes the boost at 1.6 s. OnFinish stops both coroutines,
 * ends any boost still open, unsubscribes, restores the collider and parks the car at x = -20.
 */
using UnityEngine;
using System.Collections;

public class CarCrol :MountBaseBehavior
{
	private Transform sheel;

	void Start ()
	{
		conjure = transform.parent;
		// Fallback timings. Initial replaces them with mountData values.
		mountDuration = 9;
		mountAcceleratTime = 4;
		mountAddVelocity = 3;
	}
	
	void Update ()
	{
		if (openEnable) {
			Vector3 v = transform.position;
			if (isjump && v.y < lastFramePosition.y)
				FallDown ();

			// The tick rate is 0.03 while either boost is running, and 0.04 after both have ended.
			if (!isAccerateFinish || !isAttackAccerateFinish)
				mountScriptLWF.lwfSprite.SetTickRate (0.03f);
			else
				mountScriptLWF.lwfSprite.SetTickRate (0.04f);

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
		// No attack boost is open yet. ReleaseAttack sets this flag to false, and WaitAttack sets
		// it back to true.
		isAttackAccerateFinish = true;

		mountDuration = mountData.lastTime;
		mountAcceleratTime = mountData.accelerateTime;

		mountAddVelocity = mountData.maxVelocity;

		transform.parent = conjure;
		character.characterController.radius = 0.52f;
		character.characterController.height = 3.34f;
		character.characterController.center = new Vector3 (-.5f, .76f, 0);
		transform.localPosition = new Vector3 (-2.507595f, 2.938129f, 0);
		// Shifts the rider back 0.2 along x at mount time, besides the fixed seat offset just
		// above.
		conjure.position += new Vector3 (-0.2f, 0, 0);

		mountScriptLWF.saddlePosition = transform.parent.FindChild ("People");

		mountScriptLWF.PlayAttack ();

		StartCoroutine ("Chronography");
	}
	
	protected override void Jump ()
	{
		mountScriptLWF.PlayCrestJump ();
		isjump = true;
	}
	
	protected override void Run ()
	{
		mountScriptLWF.PlayEndJump ();
		isjump = false;
	}
	
	protected override void FallDown ()
	{
		isjump = false;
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
			// Marks the starting boost as closed so the flag matches the EndAccelerate just
			// issued.
			isAccerateFinish = true;
		}
		if (!isAttackAccerateFinish) {
			character.EndAccelerate (mountAddVelocity);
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


		// Points the saddle back at the car's own sprite child instead of the rider's People
		// child.
		mountScriptLWF.saddlePosition = transform.FindChild ("CarAnimatedSprite").FindChild ("SaddlePosition");


		transform.parent = null;
		transform.position = new Vector3 (-20f, 0, 0);

		// Leaves the attack animation state before the sprite stops, since Initial and WaitAttack
		// both start attack animations.
		mountScriptLWF.CarStopAttack ();

		mountScriptLWF.lwfSprite.Stop ();
	}
	
	protected override void ReleaseAttack ()
	{
		Debug.Log ("ReleaseAttack");
		if (openEnable) {
			// Opens the attack boost. WaitAttack closes it, or OnFinish does if the coroutine is
			// stopped first.
			isAttackAccerateFinish = false;
			character.StartAccelerate (mountAddVelocity);

			StartCoroutine ("WaitAttack");
		}
	}
	
	IEnumerator Chronography ()
	{
		character.StartAccelerate (mountAddVelocity);

		yield return new WaitForSeconds (mountAcceleratTime);
		character.EndAccelerate (mountAddVelocity);
		isAccerateFinish = true;

		// Applies the opposite of the (-0.08, 0.238, 0) shift that WaitAttack adds. It runs once,
		// when the starting boost ends.
		transform.localPosition -= new Vector3 (-0.08f, 0.238f, 0);

		yield return new WaitForSeconds (mountDuration - mountAcceleratTime);
		
		character.SetNormalFromMount ();
	}

	IEnumerator WaitAttack ()
	{
		mountScriptLWF.CarAttack ();



		// Moves the car by (-0.08, 0.238, 0) relative to the rider for the attack pose.
		transform.localPosition += new Vector3 (-0.08f, 0.238f, 0);
		// Timeline: shell animation at 1.3 s, projectile spawned at 1.5 s, boost ended at 1.6 s.
		yield return new WaitForSeconds (1.3f);

		mountScriptLWF.CarAttack_Sheel ();

		yield return new WaitForSeconds (0.2f);

		// Spawns just below the car at a fixed z of -1.1.
		sheel = MonoSingleton<AssembleModel>.Instance.Spawner ("CarSheel", new Vector3 (transform.position.x, transform.position.y - .3f, -1.1f), Quaternion.identity, string.Empty, "prefabs");
		var mountSource = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance().audioClip["CarAttack"], transform.position, 1.0f, false, 0.0f);
		mountSource.transform.parent = transform;
		// Gives the projectile the rider, so its trigger skips the rider.
		sheel.GetComponentInChildren<CarSheel> ().Conjure = conjure;
		yield return new WaitForSeconds (0.1f);


		character.EndAccelerate (mountAddVelocity);
		isAttackAccerateFinish = true;

		mountScriptLWF.CarStopAttack ();


	}
}
