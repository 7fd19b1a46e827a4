/*
 * Drives a computer-controlled runner by scanning ahead and below with raycasts and deciding, with
 * random draws weighted by skill and jump levels, when to jump, double jump, release a pet or use
 * a picked-up skill. Start wires it to the character's death and revive events and to the game
 * manager's run start and end events, and launches a once-per-second loop that retunes skill, jump
 * level and speed from the current rank. Update runs the scans only between StartRun and the
 * finish, and most actions are delayed coroutines that first send a request through KBEMgr and
 * then act on the character.
 */
using UnityEngine;
using System.Collections;

public class AIInteractiveType : MonoBehaviour
{
	public int AISkillLevel;

	public int JumpLevel;

	private Character character;

	private CharacterAttribute characterAttribute;

	private CharacterController characterController;

	/// <summary>
	/// Supplies every random draw; it is created in Start, so the random helpers below need Start
	/// to have run first.
	/// </summary>
	private TomatoTools tomatoTools;

	private int skillID;

	private int rank;

	private bool isHaveSkill;

	private bool RayDownOpen;

	private bool groundedLastFrame;

	private bool isStartRun;

	private bool isFinish;

	/// <summary>
	/// Guards the pet release so it fires once per star cycle; Update re-arms it when the count
	/// reaches 10 past a multiple of starNeed.
	/// </summary>
	private bool isMountReady;

	/// <summary>
	/// Set only at the end of Start, so OnDestroy unsubscribes only from events that Start actually
	/// subscribed to.
	/// </summary>
	private bool isLoadOK;

	private Vector3 positionLastFrame;

	/// <summary>
	/// Seconds the position has stayed exactly unchanged; reaching 1 makes Update force a jump.
	/// </summary>
	private float stayTime;

	/// <summary>
	/// The obstacle ahead already acted on, so the per-frame scan does not roll or start a
	/// coroutine for the same object again.
	/// </summary>
	private Transform rightTarget;

	/// <summary>
	/// Same role as rightTarget, but for the downward scan.
	/// </summary>
	private Transform downTarget;

	/// <summary>
	/// Star count period for pet release, drawn once in Start from the skill level at that time.
	/// </summary>
	private int starNeed;

	private Transform mainCharacter;

	/// <summary>
	/// Base speed captured in Start; CheckSpeed adds its rank offset to this value, not to the
	/// current speed, so offsets never pile up.
	/// </summary>
	private float initialVelocity;

	public float averageSpeed;

	public float rangeSpeed;

	public float fallMeetDistance;

	public float exceedMeetDistance;

	private int AIKind_1;

	private float lastD = 0f;
	private float mSpendTime;
	private float mStartTime;

	bool mRunFinish = false;

	private void Awake()
	{
		isLoadOK = false;
	}

	private void Start()
	{
		character = GetComponent<Character>();
		characterAttribute = GetComponent<CharacterAttribute>();
		characterController = GetComponent<CharacterController>();
		tomatoTools = new TomatoTools();
		character.CharacterDeath += DeathEvent;
		character.ReviveEvent += ReviveEvent;
		GameManager.intance.StartRun += StartRun;
		GameManager.intance.EndRun += EndRun;
		GameManager.intance.ForceToEnd += EndRun;
		GameControl.onDisableConnect += OnDisableConnect;
		mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;
		isMountReady = false;
		isStartRun = false;
		isFinish = false;
		groundedLastFrame = true;
		RayDownOpen = false;
		positionLastFrame = Vector3.zero;
		stayTime = 0f;
		isLoadOK = true;
		mRunFinish = false;
		AIKind_1 = tomatoTools.GetIntRandom(1, 4);
		// With AISkillLevel 5 the range is 70 to 100, so higher skill means more frequent pet
		// releases.
		starNeed = GetIntRandom(80 - AISkillLevel * 2, 110 - AISkillLevel * 2);
		CheckPointData checkPointData = Singleton<LoadingResources>.Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex];
		averageSpeed = characterAttribute.velocity;
		rangeSpeed = 0.5f;
		fallMeetDistance = 10f;
		exceedMeetDistance = 15f;
		skillID = 1;
		initialVelocity = averageSpeed;
		StartCoroutine("CheckSpeed");
	}

	/// <summary>
	/// Every second, maps rank 1 to 4 to fixed skill and jump levels and a speed offset, then
	/// restarts itself. For example, rank 3 with initialVelocity 8 gives 8.22. Any other rank
	/// leaves all three values unchanged.
	/// </summary>
	private IEnumerator CheckSpeed()
	{
		yield return new WaitForSeconds(1f);
		switch (CharacterMessage.intance.GetRank(base.transform))
		{
		case 1:
			AISkillLevel = 4;
			JumpLevel = 0;
			character.characterConstantVelocity = -0.25f + initialVelocity;
			break;
		case 2:
			AISkillLevel = 6;
			JumpLevel = 3;
			character.characterConstantVelocity = -0.05f + initialVelocity;
			break;
		case 3:
			AISkillLevel = 8;
			JumpLevel = 6;
			character.characterConstantVelocity = 0.22f + initialVelocity;
			break;
		case 4:
			AISkillLevel = 10;
			JumpLevel = 10;
			character.characterConstantVelocity = 0.5f + initialVelocity;
			break;
		}
		StartCoroutine("CheckSpeed");
	}

	private void OnDisableConnect()
	{
		character.OnDisableConnect();
	}

	private void StartRun()
	{
		isStartRun = true;

		mStartTime = UnityEngine.Time.time;
		// The idle jump loop only starts once the run has begun.
		StartCoroutine("IdleCheck", GetFloatRandom(1f, 2f));
	}

	/// <summary>
	/// StopAllCoroutines also ends CheckSpeed and IdleCheck, which otherwise restart themselves
	/// forever.
	/// </summary>
	public void EndRun()
	{
		isFinish = true;
		StopAllCoroutines();
	}

	/// <summary>
	/// Jumps every one to two seconds and follows with a second jump. A draw above 1 - 0.1 ×
	/// JumpLevel gives a quick follow-up after 0.2 to 0.4 s; otherwise it waits 1 to 1.8 s. With
	/// JumpLevel 3, draws above 0.7 take the quick path.
	/// </summary>
	private IEnumerator IdleCheck(float t)
	{
		yield return new WaitForSeconds(t);
		Jump();
		if (GetFloatRandom(0f, 1f) > 1f - 0.1f * (float)JumpLevel)
		{
			yield return new WaitForSeconds(GetFloatRandom(0.2f, 0.4f));
			Jump();
		}
		else
		{
			yield return new WaitForSeconds(GetFloatRandom(1f, 1.8f));
			Jump();
		}
		StartCoroutine("IdleCheck", GetFloatRandom(1f, 2f));
	}

	private int GetIntRandom(int x, int y)
	{
		return tomatoTools.GetIntRandom(x, y);
	}

	private float GetFloatRandom(float x, float y)
	{
		return tomatoTools.GetFloatRandom(x, y);
	}

	private void Update()
	{
		bool isGrounded = characterController.isGrounded;
		Vector3 position = base.transform.position;
		float speedDValue = base.transform.position.x - mainCharacter.position.x;
		if (!isFinish && isStartRun)
		{
			// The forward scan runs when grounded or falling, and the downward scan runs only
			// while airborne.
			if (isGrounded || characterController.velocity.y < 0f)
			{
				RayRightCreat();
			}
			if (!isGrounded)
			{
				RayDownCreat();
			}
			// With starNeed 90, starGet 89 gives 90 % 90 = 0, which schedules the pet once. At
			// starGet 99 the result is 100 % 90 = 10, which re-arms it for the next cycle.
			if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 0 && !isMountReady)
			{
				StartCoroutine("PetRelease");
				isMountReady = true;
			}
			if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 10 && isMountReady)
			{
				isMountReady = false;
			}
			// Only exact equality counts as stuck, so any movement at all resets the timer.
			if (positionLastFrame == position)
			{
				stayTime += Time.deltaTime;
				if (stayTime >= 1f)
				{
					Jump();
					stayTime = 0f;
				}
			}
			else
			{
				positionLastFrame = position;
				stayTime = 0f;
			}
		}
		lastD = speedDValue;
		groundedLastFrame = isGrounded;
	}

	/// <summary>
	/// Stops pending obstacle jumps, clears both targets so the same objects can trigger again
	/// after revival, and halts scanning until ReviveEvent.
	/// </summary>
	private void DeathEvent()
	{
		StopCoroutine("WaitforOnceJump");
		StopCoroutine("WaitforTwiceJump");
		rightTarget = null;
		downTarget = null;
		isStartRun = false;
		RayDownOpen = false;
	}

	private void ReviveEvent()
	{
		isStartRun = true;
		RayDownOpen = false;
	}

	private void RayRightCreat()
	{
		Ray ray = new Ray(base.transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.right);
		RaycastHit hitInfo;
		LayerMask layerMask = 16896;
		// The ray is 2.6 long, but RayRight measures only to 2.5, so a hit beyond 2.5 reads as 2.5
		// in the wait loop.
		if (Physics.Raycast(ray, out hitInfo, 2.6f, layerMask))
		{
			if (hitInfo.collider.CompareTag("AIJump_0") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("nail") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("wool") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("shit") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("nut") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("mine") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("glue") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("badEgg") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("AIJump_-1") && hitInfo.collider.transform != rightTarget)
			{
				JumpOnce(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("AIJump_1") && rightTarget != hitInfo.collider.transform)
			{
				rightTarget = hitInfo.collider.transform;
				StartCoroutine("WaitforOnceJump", rightTarget.tag);
			}
		}
	}

	private void RayDownCreat()
	{
		Ray ray = new Ray(base.transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.down);
		RaycastHit hitInfo;
		LayerMask layerMask = 16896;
		if (Physics.Raycast(ray, out hitInfo, 1.3f, layerMask))
		{
			if (hitInfo.collider.CompareTag("nail") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("AIJump_00") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("wool") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("shit") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("nut") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("mine") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("glue") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("badEgg") && hitInfo.collider.transform != downTarget)
			{
				JumpTwiceChance(hitInfo.collider.transform);
			}
			else if (hitInfo.collider.CompareTag("AIJump_11") && hitInfo.collider.transform != downTarget)
			{
				downTarget = hitInfo.collider.transform;
				StartCoroutine("WaitforTwiceJump", downTarget.tag);
			}
		}
	}

	private float RayRight(string name)
	{
		Ray ray = new Ray(base.transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.right);
		RaycastHit hitInfo;
		LayerMask layerMask = 16896;
		if (Physics.Raycast(ray, out hitInfo, 2.5f, layerMask) && hitInfo.collider.CompareTag(name))
		{
			return hitInfo.distance;
		}
		return 2.5f;
	}

	private float RayDown(string name)
	{
		Ray ray = new Ray(base.transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.down);
		RaycastHit hitInfo;
		LayerMask layerMask = 16896;
		if (Physics.Raycast(ray, out hitInfo, 1.5f, layerMask) && hitInfo.collider.CompareTag(name))
		{
			return hitInfo.distance;
		}
		return 1.5f;
	}

	/// <summary>
	/// Jumps when the draw is below 0.5 + 0.05 × AISkillLevel, so level 6 gives 0.8. The target is
	/// recorded either way, so a failed roll is not retried for that object.
	/// </summary>
	private void JumpOnceChance(Transform value)
	{
		float floatRandom = GetFloatRandom(0f, 1f);
		if (floatRandom < 0.5f + (float)AISkillLevel * 0.05f)
		{
			StartCoroutine("WaitforOnceJump", value.tag);
		}
		rightTarget = value;
	}

	private void JumpOnce(Transform value)
	{
		float floatRandom = GetFloatRandom(0f, 1f);
		if (floatRandom > 0.5f + (float)AISkillLevel * 0.05f)
		{
			StartCoroutine("WaitforOnceJump", value.tag);
		}
		rightTarget = value;
	}

	/// <summary>
	/// Picks a trigger distance between 0.09 × JumpLevel and 2.5 − 0.12 × JumpLevel, which at
	/// JumpLevel 10 is 0.9 to 1.3. It polls each frame until the named object is that close, waits
	/// one frame, jumps, then clears rightTarget a frame later. A miss reads as 2.5, so the loop
	/// keeps waiting while the drawn distance is below 2.5.
	/// </summary>
	private IEnumerator WaitforOnceJump(string name)
	{
		float t;
		float d;
		for (t = GetFloatRandom((float)JumpLevel * 0.09f, 2.5f - (float)JumpLevel * 0.12f), d = RayRight(name); d > t; d = RayRight(name))
		{
			yield return null;
		}
		yield return 0;
		Jump();
		yield return 2;
		rightTarget = null;
	}

	private void JumpTwiceChance(Transform value)
	{
		float floatRandom = GetFloatRandom(0f, 1f);
		if (floatRandom < 0.5f + (float)AISkillLevel * 0.05f)
		{
			StartCoroutine("WaitforTwiceJump", value.tag);
		}
		downTarget = value;
	}

	/// <summary>
	/// Same scheme as WaitforOnceJump on the downward ray, with a distance between 0.06 × JumpLevel
	/// and 1.5 − 0.06 × JumpLevel and a miss reading as 1.5. Because this runs while airborne, the
	/// resulting Jump is normally the double jump.
	/// </summary>
	private IEnumerator WaitforTwiceJump(string name)
	{
		float t;
		float d;
		for (t = GetFloatRandom((float)JumpLevel * 0.06f, 1.5f - (float)JumpLevel * 0.06f), d = RayDown(name); d > t; d = RayDown(name))
		{
			yield return null;
		}
		yield return 0;
		Jump();
	}

	/// <summary>
	/// Sends the jump to the server first, with "1" for a ground jump and "2" for an air jump, then
	/// performs the matching jump locally.
	/// </summary>
	private void Jump()
	{
		if (characterController.isGrounded)
		{
			MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(1, (int)characterAttribute.dbid, 1, "1");
			character.JumpOnce(0f);
			RayDownOpen = true;
		}
		else
		{
			MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(1, (int)characterAttribute.dbid, 1, "2");
			character.JumpTwice();
			RayDownOpen = false;
		}
	}

	/// <summary>
	/// The delay shrinks with skill: at level 4 it is 1.6 to 4.8 s, and at level 10 it is 1 to 3 s.
	/// </summary>
	private IEnumerator PetRelease()
	{
		yield return new WaitForSeconds(GetFloatRandom(2f - 0.1f * (float)AISkillLevel, 6f - 0.3f * (float)AISkillLevel));
		MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(4, (int)characterAttribute.dbid, 0, string.Empty);
	}

	public void MountRel()
	{
		StartCoroutine("NetMountRel");
	}

	/// <summary>
	/// Starts two independent retry chains 0.2 s apart. Each calls ReleaseMount every 0.1 s until
	/// it returns true.
	/// </summary>
	private IEnumerator NetMountRel()
	{
		StartCoroutine("WaitMount");
		yield return new WaitForSeconds(0.2f);
		StartCoroutine("WaitMount");
	}

	private IEnumerator WaitMount()
	{
		bool attackFlag = false;
		if (!character.ReleaseMount(out attackFlag))
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine("WaitMount");
		}
		else
		{
			yield return 1;
		}
	}

	/// <summary>
	/// Reports the skill chosen on pickup after a random delay.
	/// </summary>
	private IEnumerator SkillReleaseDelay(float t)
	{
		yield return new WaitForSeconds(t);
		MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(3, (int)characterAttribute.dbid, 0, skillID.ToString());
	}

	public void SkillRel(int id)
	{
		StartCoroutine("SkillRelease", id);
	}

	/// <summary>
	/// Retries every 0.1 s until ReleaseSkill succeeds. Success clears isHaveSkill so another prop
	/// box can be collected, and after the finish it stops retrying.
	/// </summary>
	private IEnumerator SkillRelease(int id)
	{
		if (!isFinish)
		{
			if (character.ReleaseSkill(id, 1))
			{
				isHaveSkill = false;
				yield return 1;
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
				StartCoroutine("SkillRelease", id);
			}
		}
		else
		{
			yield return 1;
			StopCoroutine("SkillRelease");
		}
	}

	private void OnTriggerEnter(Collider collision)
	{
		// isHaveSkill blocks further prop boxes until SkillRelease succeeds.
		if (collision.gameObject.CompareTag("propBox") && !isHaveSkill)
		{
			isHaveSkill = true;
			skillID = characterAttribute.GetSkillChance();
			StartCoroutine("SkillReleaseDelay", GetFloatRandom(2f, 5f));
		}
		if (collision.gameObject.CompareTag("Finish"))
		{
			isFinish = true;

			mRunFinish = true;

			// Elapsed time is measured from StartRun; if StartRun never fired, mStartTime is 0 and
			// the time counts from game start.
			StopAllCoroutines();

			// 이것이 AI 멈추고 끝났을 경우 패킷이 일어난다
			mSpendTime = Time.time - mStartTime;

			Debug.Log("AI Finish Game : " + mSpendTime);
			// The payload joins dbid, position, velocity and elapsed time with commas.
			MonoSingleton<KBEMgr>.Instance.reqTriggerRoomEvent(13, (int)characterAttribute.dbid, 0,
				string.Concat(new object[]
				{
					string.Empty,
					(int)characterAttribute.dbid,
					",",
					MonoSingleton<KBEMgr>.Instance.tomato.PosToString(base.transform.position),
					",",
					MonoSingleton<KBEMgr>.Instance.tomato.PosToString(characterController.velocity),
					",",
					mSpendTime
				}), -2);
		}
	}

	void OnTriggerStay(Collider collision)
	{
		// Catches a finish whose enter was missed; it only stops the AI and sends no finish
		// report.
		if (collision.gameObject.CompareTag("Finish") && !isFinish)
		{
			isFinish = true;
			StopAllCoroutines();
		}
	}

	private void OnDestroy()
	{
		if (isLoadOK)
		{
			character.CharacterDeath -= DeathEvent;
			character.ReviveEvent -= ReviveEvent;
			GameManager.intance.StartRun -= StartRun;
			GameManager.intance.EndRun -= EndRun;
			GameManager.intance.ForceToEnd -= EndRun;
			GameControl.onDisableConnect -= OnDisableConnect;
		}
	}
}
