/*
 * Runs the bear mount. Initial seats the bear under the rider (conjure), enlarges the rider's
 * CharacterController and subscribes to the rider's jump, run, fall, death and check events. It
 * then starts Chronography, which gives a starting speed boost and later calls SetNormalFromMount.
 * ReleaseAttack opens a second boost, turns on the attack object and starts WaitAttack, which
 * closes the boost after mountAttackTime. OnFinish undoes it all: it stops both coroutines, ends
 * any boost whose flag is still false, unsubscribes, restores the collider and parks the bear
 * off-screen.
 */
using UnityEngine;
using System.Collections;

public class BearCrol : MountBaseBehavior
{
	public GameObject attack;

	private GameObject source;

	void Start ()
	{
		conjure = transform.parent;

		// Fallback timings. Initial overwrites them with mountData values and the skill table
		// before they are used.
		mountDuration = 7f;
		mountAttackTime = 2.5f;
		mountAcceleratTime = 3f;
		mountAddVelocity = 3f;
	}

	void Update ()
	{
		if (openEnable) {
			Vector3 v = transform.position;
			// Fall detection. While a jump is flagged, the first frame lower than the previous one
			// switches to the fall animation. lastFramePosition is saved after the check, so it
			// always holds last frame's position.
			if (isjump && v.y < lastFramePosition.y)
				FallDown ();
			lastFramePosition = v;

			// The tick rate is 0.02 while the starting boost or an attack boost is still running,
			// and 0.03 once both are done.
			if (!isAccerateFinish || !isAttackAccerateFinish)
				mountScriptLWF.lwfSprite.SetTickRate (0.02f);
			else
				mountScriptLWF.lwfSprite.SetTickRate (0.03f);
		}
	}

	protected override void OnDeal ()
	{
		base.OnDeal ();
	}

	protected override void Initial ()
	{
		openEnable = true;

		character = conjure.gameObject.GetComponent<Character> ();
		mountScriptLWF.lwfSprite.Play ();

		mountScriptLWF.SetOpacity (1);

		// Hands the Bear hitbox the rider and the attack time held at this moment.
		attack.GetComponent<Bear> ().conjure = conjure;

		attack.GetComponent<Bear> ().mountAttackTime = mountAttackTime;

		// Each += here has a matching -= in OnFinish. If Initial runs twice without OnFinish in
		// between, each handler is registered twice and fires twice.
		character.JumpEvent += Jump;
		character.RunEvent += Run;
		character.FallDownEvent += FallDown;
		character.MountDeath += OnFinish;
		character.MountCheck += CheckState;
	
		//set mountdate
		mountData = mountTools.mountData;

		isAccerateFinish = false;
		// No attack has been released yet, so the attack boost counts as finished. ReleaseAttack
		// clears this flag.
		isAttackAccerateFinish = true;

		mountDuration = mountData.lastTime;
		mountAcceleratTime = mountData.accelerateTime;
		// The attack length in seconds is the first attribute of the Tear skill at the mount's
		// level. It is parsed from a string, and float.Parse throws if the string is not a number.
		mountAttackTime = float.Parse (Singleton<LoadingResources>.Instance.skillData [SkillName.Tear].skilldata [mountTools.skillLevel].skillAttribute [0]);
		mountAddVelocity = mountData.maxVelocity;


		transform.parent = conjure;
		transform.localPosition = new Vector3 (-2.439059f, 2.963309f, 0.1f);

		mountScriptLWF.saddlePosition = transform.parent.FindChild ("People");

		// The rider's collider grows to cover the mount. OnFinish restores radius 0.28, height
		// 2.91 and center (-0.18, 0.59, 0).
		character.characterController.center = new Vector3 (-0.23f, 1.17f, 0);
		character.characterController.radius = 0.28f;
		character.characterController.height = 4f;
	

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
		// A false flag means its StartAccelerate has not been matched yet, so one EndAccelerate is
		// issued for each open boost.
		if (!isAccerateFinish) {
			character.EndAccelerate (mountAddVelocity);
		}
		if (!isAttackAccerateFinish) {
			character.EndAccelerate (mountAddVelocity);
		}

		if (isAttack) {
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

		// Points the saddle back at the bear's own sprite child, undoing the switch to the rider's
		// People child made in Initial.
		mountScriptLWF.saddlePosition = transform.FindChild ("BabyLooAnimatedSprite").FindChild ("SaddlePosition");


		transform.parent = null;
		// Detached and moved to x = -20 rather than destroyed, so the same object can be mounted
		// again.
		transform.position = new Vector3 (-20f, 0, 0);

		mountScriptLWF.lwfSprite.Stop ();
	}

	protected override void ReleaseAttack ()
	{
		Debug.Log ("ReleaseAttack");
		if (openEnable) {
			// Opens the attack boost, which WaitAttack or OnFinish closes. The roar is parented to
			// the bear so the sound follows it.
			isAttackAccerateFinish = false;
			character.StartAccelerate (mountAddVelocity);
			var mountSource = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance().audioClip["BearRoar"], transform.position, 1.0f, false, 0.0f);
			mountSource.transform.parent = transform;
			StartCoroutine("WaitAttack");
			attack.SetActive(true);
		}
	}

	protected void Attack() {
		mountScriptLWF.PlayAttackOnce();
	}

	IEnumerator Chronography ()
	{
		character.StartAccelerate (mountAddVelocity);

		yield return new WaitForSeconds (0.1f);
		// The 0.1 s wait and the mountAcceleratTime - 0.1 s wait add up to mountAcceleratTime.
		// With 3 s, the boost ends at t = 3.
		yield return new WaitForSeconds (mountAcceleratTime - 0.1f);
		character.EndAccelerate (mountAddVelocity);
		isAccerateFinish = true;


		// These waits total mountDuration - mountAcceleratTime. With lastTime 7 and accelerateTime
		// 3, the rider is returned to normal at t = 7.
		yield return new WaitForSeconds (mountDuration - mountAcceleratTime - 1f);
		yield return new WaitForSeconds (1f);

		character.SetNormalFromMount ();
	}

	IEnumerator WaitAttack ()
	{
		isAttack = true;
		mountScriptLWF.PlayAttack ();
		yield return new WaitForSeconds (mountAttackTime);
		character.EndAccelerate (mountAddVelocity);
		isAttack = false;
		isAttackAccerateFinish = true;
		attack.SetActive (false);

		mountScriptLWF.StopAttack ();
		mountScriptLWF.PlayRun ();
	}

}
