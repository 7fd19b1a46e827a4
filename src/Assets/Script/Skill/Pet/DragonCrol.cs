/*
 * Runs the dragon mount. Initial seats the dragon under the rider, resizes the rider's collider,
 * subscribes to rider events and starts Chronography. Chronography plays the run animation, boosts
 * speed, fades to 0.8 opacity for the last second and calls SetNormalFromMount. ReleaseAttack
 * opens an attack boost, plays a roar and starts WaitAttack, which enables the DragonFire object
 * for mountAttack seconds and then closes the boost. OnFinish stops the coroutines, ends any open
 * boost, calls DragonFire.OnEnd if an attack is active, unsubscribes and parks the dragon at x =
 * -20.
 */
using UnityEngine;
using System.Collections;

public class DragonCrol :MountBaseBehavior
{
	public GameObject attack;

	private GameObject source;

	void Start ()
	{
		// Fallback timings. Initial replaces them from mountData and the Spitfire skill entry.
		mountDuration = 8;
		mountAttack = 2;
		mountAcceleratTime = 4;
		mountAddVelocity = 3.5f;

		conjure = transform.parent;
	}
	
	void Update ()
	{
		if (openEnable) {
			Vector3 v = transform.position;
			if (isjump && v.y < lastFramePosition.y)
				FallDown ();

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
		character.JumpEvent += Jump;
		character.RunEvent += Run;
		character.FallDownEvent += FallDown;
		character.MountDeath += OnFinish;
		character.MountCheck += CheckState;
		mountScriptLWF.SetOpacity (1);
		//set mountdate
		mountData = mountTools.mountData;

		isAccerateFinish = false;
		// Starts false, so the 0.02 tick rate holds until an attack ends.
		isAttackAccerateFinish = false;

		mountDuration = mountData.lastTime;
		mountAcceleratTime = mountData.accelerateTime;
		// The fire length in seconds is the first attribute of the Spitfire skill at the mount's
		// level.
		mountAttack = float.Parse(Singleton<LoadingResources>.Instance.skillData [SkillName.Spitfire].skilldata [mountTools.skillLevel].skillAttribute [0]);
		mountAddVelocity = mountData.maxVelocity;
		

		transform.parent = conjure;
		character.characterController.radius = 0.58f;
		character.characterController.height = 4f;
		character.characterController.center = new Vector3 (.47f, 1.05f, 0);
		transform.localPosition = new Vector3 (-1.725584f, 3.206494f, 0f);
		// Shifts the rider back 0.6 along x at mount time.
		conjure.position += new Vector3 (-0.6f, 0, 0);


		mountScriptLWF.saddlePosition = transform.parent.FindChild ("People");

		StartCoroutine ("Chronography");
	}
	
	/// <summary>
	/// Unlike the bear and the dino, jumping here does not check isAttack.
	/// </summary>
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
		}

		// An active attack holds an open boost and a live fire object. The fire gets OnEnd before
		// it is deactivated, and the animation returns to running.
		if (isAttack) {
			character.EndAccelerate (mountAddVelocity);
			attack.GetComponent<DragonFire> ().OnEnd ();
			attack.SetActive (false);
			mountScriptLWF.StopAttack ();
			mountScriptLWF.PlayRun ();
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



		// Points the saddle back at the dragon's own sprite child.
		mountScriptLWF.saddlePosition = transform.FindChild ("DragonAnimatedSprite").FindChild ("SaddlePosition");

		transform.parent = null;
		transform.position = new Vector3 (-20f, 0, 0);
		mountScriptLWF.lwfSprite.Stop ();

	}
	
	protected override void ReleaseAttack ()
	{
		Debug.Log ("ReleaseAttack");
		if (openEnable) {
			// Opens the attack boost here. WaitAttack closes it after mountAttack seconds.
			character.StartAccelerate (mountAddVelocity);
			var mountSource = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance().audioClip["DragonRoar"], transform.position, 1.0f, false, 0.0f);
			// The roar is parented to the dragon so the sound follows it.
			mountSource.transform.parent = transform;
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

		// With lastTime 8 and accelerateTime 4, this waits 3 s. The mount then fades for 1 s, and
		// the rider is returned to normal at t = 8.
		yield return new WaitForSeconds (mountDuration - mountAcceleratTime - 1f);
		mountScriptLWF.SetOpacity (0.8f);
		yield return new WaitForSeconds (1f);

		character.SetNormalFromMount ();
	}

	IEnumerator WaitAttack ()
	{
		attack.SetActive (true);
		attack.GetComponent<DragonFire> ().Conjure = conjure;
		// DragonFire gets the rider and the same duration that this coroutine waits.
		attack.GetComponent<DragonFire> ().GetTime = mountAttack;


		isAttack = true;

		mountScriptLWF.PlayAttack ();
		yield return new WaitForSeconds (mountAttack);
		character.EndAccelerate (mountAddVelocity);
		isAttackAccerateFinish = true;

		attack.SetActive (false);
		isAttack = false;


		mountScriptLWF.StopAttack ();
		mountScriptLWF.PlayRun ();

	}

}
