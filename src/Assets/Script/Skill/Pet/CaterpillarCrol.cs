/*
 * Runs the caterpillar mount. Each handler first calls its MountBaseBehavior version, and the
 * attack drops a stream of CaterpillarShit objects. Initial seats the mount under the rider,
 * resizes the rider's collider, subscribes to rider events and starts Chronography. Chronography
 * boosts speed, fades to 0.8 opacity for the last second, then calls SetNormalFromMount.
 * ReleaseAttack opens a second boost and starts Attack, which spawns mountAttack drops and then
 * closes the boost. OnFinish closes open boosts, unsubscribes, stops the coroutines and parks the
 * mount at x = -20.
 */
using UnityEngine;
using System.Collections;


public class CaterpillarCrol : MountBaseBehavior
{
	private GameObject shit;
	/// <summary>
	/// The value given to each drop as its GetSpeed.
	/// </summary>
	private float mountDecVelocity = 1f;

	void Start ()
	{
		conjure = transform.parent;

		mountDuration = 6.5f;
		// Number of drops per attack. Initial replaces it with the skill table value.
		mountAttack = 8;

		mountAcceleratTime = 3;
		mountAddVelocity = 3;

		shit = PrefabNeeds.prefab ["CaterpillarShit"];
	}
	
	void Update ()
	{
		if (openEnable) {
			Vector3 v = transform.position;
			if (isjump && v.y < lastFramePosition.y)
				FallDown ();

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
		base.Initial ();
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
		isAttackAccerateFinish = true;

		mountDuration = mountData.lastTime;
		mountAcceleratTime = mountData.accelerateTime;
		// The drop count is the first attribute of the Shit skill at the mount's level, parsed as
		// a float. float.Parse throws on text that is not a number.
		mountAttack = float.Parse(Singleton<LoadingResources>.Instance.skillData [SkillName.Shit].skilldata [mountTools.skillLevel].skillAttribute [0]);
		mountAddVelocity = mountData.maxVelocity;
		
		transform.parent = conjure;
		character.characterController.radius = 0.43f;
		character.characterController.height = 3.34f;
		character.characterController.center = new Vector3 (-.18f, 1f, 0);
		transform.localPosition = new Vector3 (-2.342467f, 3.236813f, 0.09f);
		// Shifts the rider back 0.2 along x at mount time.
		conjure.position += new Vector3 (-0.2f, 0, 0);
		
		mountScriptLWF.saddlePosition = transform.parent.FindChild ("People");
		
		StartCoroutine ("Chronography");
	}
	
	protected override void Jump ()
	{	base.Jump ();
		mountScriptLWF.PlayCrestJump ();
		isjump = true;
	}
	
	protected override void Run ()
	{
		base.Run ();
		mountScriptLWF.PlayEndJump ();
		isjump = false;
	}
	
	protected override void FallDown ()
	{
		base.FallDown ();
		isjump = false;
	}

	protected override void CheckState ()
	{
		base.CheckState ();
		
		character.SetNormalFromMount ();
	}
	
	protected override void OnFinish ()
	{
		base.OnFinish ();

		StopCoroutine ("Chronography");
		if (!isAccerateFinish) {
			character.EndAccelerate (mountAddVelocity);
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

		mountScriptLWF.saddlePosition = transform.FindChild ("CaterpillarAnimatedSprite").FindChild ("SaddlePosition");

		// Stops a running drop stream. Its closing EndAccelerate was already issued above, based
		// on isAttackAccerateFinish.
		StopCoroutine ("Attack");
		transform.parent = null;
		transform.position = new Vector3 (-20, 0, 0);

		mountScriptLWF.lwfSprite.Stop ();
		
	}
	
	protected override void ReleaseAttack ()
	{	base.ReleaseAttack ();
		if (openEnable) {
			Debug.Log ("ReleaseAttack");
			isAttackAccerateFinish = false;
			// Opens the attack boost, which Attack closes after its last drop.
			character.StartAccelerate (mountAddVelocity);
			mountScriptLWF.PlayAttackOnce ();
			StartCoroutine ("Attack");
		}
	}
	
	IEnumerator Chronography ()
	{
		character.StartAccelerate (mountAddVelocity);

		yield return new WaitForSeconds (mountAcceleratTime);
		character.EndAccelerate (mountAddVelocity);
		isAccerateFinish = true;
		// With lastTime 6.5 and accelerateTime 3, this waits 2.5 s. The mount then fades to 0.8
		// opacity for the final 1 s, and the rider is returned to normal at t = 6.5.
		yield return new WaitForSeconds (mountDuration - mountAcceleratTime - 1f);
		
		mountScriptLWF.SetOpacity (0.8f);
		yield return new WaitForSeconds (1f);
		character.SetNormalFromMount ();
	}

	IEnumerator Attack ()
	{


		// After a 0.5 s delay, one drop spawns every 0.1 s. With mountAttack 8 that is 8 drops,
		// and the boost ends about 1.3 s after release.
		yield return new WaitForSeconds (0.5f);
		float attackNumber = mountAttack;
		
		
		// The counter is a float, so a fractional count rounds up. For example, 2.5 gives drops at
		// 2.5, 1.5 and 0.5, which is three drops. A count of zero or less spawns none.
		while (attackNumber > 0) {
			attackNumber--;
			Vector3 v = transform.position;
			// Spawns slightly behind and below the caterpillar at a fixed z of -1.039.
			GameObject o = Instantiate (shit, new Vector3 (v.x - .17f, v.y - .7252f, -1.039f), Quaternion.identity) as GameObject;

			//decVelocity
			o.GetComponent<CaterpillarShit>().GetSpeed = mountDecVelocity;
			o.GetComponent<CaterpillarShit>().Conjure = conjure;

			yield return new WaitForSeconds (0.1f);
		}

	
		character.EndAccelerate (mountAddVelocity);
		isAttackAccerateFinish = true;
	}
}
