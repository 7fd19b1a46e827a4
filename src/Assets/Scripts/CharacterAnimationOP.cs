/*
 * Drives a character's sprite animation frame by frame from the state that characterStateOPS
 * reports, handing each chosen animation to characterSpriteAnimationHelper. Update walks a
 * priority chain (podium, mounted, mounted respawn, dog run, fart, superdash, held item, tied up
 * or slither, hover board, electrocuted, goo walk, normal run and jump), and only the first branch
 * that matches runs in a frame. The chain compares this frame's velocity and grounded flag with
 * the values saved at the end of the previous frame to detect take-off, double jumps, jump crests
 * and landings. Other members attach and detach mounts, hover boards and launcher items by moving
 * accessory sprites. They also flash opacity while the character is invulnerable and recycle
 * ragdolls through a per-instance queue. The swoosh pool and soul are static and shared by every
 * instance, and the first instance to wake creates them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MountID = MOUNTID;

public class CharacterAnimationOP : MonoBehaviour {
	protected GameObject animationBodySpriteGO;
	protected GameObject animationClothesSpriteGO;
	protected GameObject animationFaceAccessorySpriteGO;
	protected GameObject animationHeadAccessorySpriteGO;
	protected GameObject animationHeadSpriteGO;
	/// <summary>
	/// Set by AttachGOToRagdoll and used once by DoStabbedInBackReaction, which pins it beside the
	/// ragdoll head and then clears it.
	/// </summary>
	private GameObject attachToRagdollGO;
	public GameObject burntRagdollSmokePSPrefb;
	public GameObject cartoonDirectionalBloodPSPrefab;
	public GameObject cartoonSmokeTrailPSPrefab;
	public tk2dButton CharacterButton;
	public GameObject CharacterButtonGO;
	public CharacterSpriteAnimationHelper characterSpriteAnimationHelper;
	public CharacterStateOPS characterStateOPS;
	public GameObject directionalBloodPSPrefab;
	public GameObject lightningEffectPrefab;
	public GameObject smokeTrailPSPrefab;
	protected GameObject fastForwardTrailPSPrefab;
	private string loginName;
	protected GameObject mountSpritePrefab;
	protected GameObject myMountSprite;
	protected GameObject ragdollClothesAccessoryPrefab;
	protected GameObject ragdollFaceAccessoryPrefab;
	protected GameObject ragdollHeadAccessoryPrefab;
	protected GameObject ragdollPrefab;
	/// <summary>
	/// Static, so every character shares one soul object; CreateSoul moves it to the most recent
	/// ragdoll head.
	/// </summary>
	protected static GameObject soul;
	/// <summary>
	/// Inactive ragdolls ready for reuse; InitializeRagdollPool fills it, GetRagdoll takes from it
	/// and ReturnRagdollDelegateHandler puts ragdolls back.
	/// </summary>
	protected Queue<GameObject> ragdollPool;
	protected static GameObject doubleJumpSwooshEffectPrefab;
	/// <summary>
	/// Shared by all instances; ReturnSwoosh enqueues and deactivates finished swooshes here.
	/// </summary>
	protected static Queue<GameObject> doubleJumpSwooshPool;
	/// <summary>
	/// Seconds of fart animation left; Update counts it down while isFarting and clears isFarting
	/// at zero.
	/// </summary>
	protected float fartTime;
	protected GameObject hoverBoardGO;
	protected GameObject lastestRagdollHead;
	protected GameObject launcherGO;
	protected GameObject tiedUpSpriteGO;
	/// <summary>
	/// Counted down by Update while the dog run is active; at zero or below UndoDogTransformation
	/// ends it.
	/// </summary>
	protected float transformedToDogTimer;
	/// <summary>
	/// Counted down by Update while tied up or slithering; at zero or below UntieNow releases the
	/// character.
	/// </summary>
	protected float untieTimer;
	protected bool groundedLastFrame;
	protected bool hasDoubleJumped;
	protected bool isFarting;
	protected bool isWalkingOnGooDiagonal;
	protected bool doInvincibilityAnimation;
	/// <summary>
	/// Set by SetCharacterInvisible; once the state is no longer respawning, Update turns it into
	/// the invincibility flashing and clears it.
	/// </summary>
	protected bool spriteInvisible;
	/// <summary>
	/// Keeps the superdash animation from restarting every frame; Update clears it once
	/// isSuperDashing goes false.
	/// </summary>
	public bool superDashSet;
	protected static bool jumpSwooshPoolInitialized;
	protected static bool soulInitialized;
	/// <summary>
	/// Starts at 4, so the podium shows the fourth-place loop unless AnimationFinishRace passes 1,
	/// 2 or 3; any other value also gives the fourth-place loop.
	/// </summary>
	protected int finishingPosition = 4;
	/// <summary>
	/// Sets swoosh depth as zOrder * 0.2 + 0.18, e.g. zOrder 2 puts the swoosh at z 0.58.
	/// </summary>
	protected float zOrder;
	private int runnn;
	/// <summary>
	/// Opacity and direction of the invincibility flash; Update moves currentOpacity between
	/// invinciblityAnimationFadeValue and 1.
	/// </summary>
	protected float currentOpacity = 1f;
	protected bool fadingDown = true;
	/// <summary>
	/// Applied per second (multiplied by Time.deltaTime), so with 0.05 and a floor of 0.7 each half
	/// of the flash, 1.0 to 0.7 or back, takes 6 seconds.
	/// </summary>
	public float invincibiltyAnimationFadeRate = 0.05f;
	public float invinciblityAnimationFadeValue = 0.7f;
	/// <summary>
	/// Saved at the end of Update and read next frame to spot take-off, double jumps, crests and
	/// landings.
	/// </summary>
	protected Vector2 velocityLastFrame = Vector2.zero;
	protected Vector3 podiumPosition = Vector3.zero;
	protected Vector3 positionLastFrame = Vector3.zero;
	public float percentageMinimumRunAnimationFPS = 0.25f;
	protected float ragdollCooldown = 1f;
	protected float ragdollCooldownTimer;
	/// <summary>
	/// Saddle offset last applied to the accessories, so Update shifts them by only the per-frame
	/// change in the saddle position.
	/// </summary>
	protected Vector3 saddleOffsetLastFrame = Vector3.zero;
	/// <summary>
	/// A landing whose previous-frame vertical velocity is -6 or lower plays the hard landing;
	/// anything gentler plays the soft one.
	/// </summary>
	public float velocityToTriggerHardLanding = 6f;
	/// <summary>
	/// The crest animation plays on the frame vertical velocity falls through this value, e.g. 6.5
	/// last frame and 5.8 now.
	/// </summary>
	public float velocityToTriggerJumpCrestAnimation = 6f;

	/// <summary>
	/// StopPSEffects detaches this object and turns off emission on every particle system under it.
	/// </summary>
	public GameObject AttachPSToThisGO {
		get;
		private set;
	}

	/// <summary>
	/// Set true by HoldLauncherItem when a launcher is created and false by DestroyLauncherGO.
	/// </summary>
	public bool isHoldingItem {
		get;
		set;
	}

	public bool isMountAttacking {
		get;
		set;
	}

	public bool isOnHoverBoard {
		get;
		private set;
	}

	public bool isSlither {
		get;
		private set;
	}

	public bool isSuperDashing {
		get;
		set;
	}

	public bool isTiedUp {
		get;
		private set;
	}

	public bool isTransformedToDogRun {
		get;
		private set;
	}

	public bool isWalkingOnGoo {
		get;
		private set;
	}

	public MountScriptLWF myMountScriptLWF {
		get;
		private set;
	}

	/// <summary>
	/// Falls back to a CharacterSpriteAnimationHelper on the same object when none is assigned. The
	/// static flags make only the first instance to wake build the shared swoosh pool and soul.
	/// </summary>
	void Awake () {
		StartPSEffects();

		if(characterSpriteAnimationHelper == null) {
			characterSpriteAnimationHelper = gameObject.GetComponent<CharacterSpriteAnimationHelper>();

			if(characterSpriteAnimationHelper == null) {
				MyDebug.LogError("Character Animation can not find CharacterSpriteAnimationHelper");
			}
		}

		if(!jumpSwooshPoolInitialized) {
			InitializeDoubleJumpSwooshPool();
		}

		if(!soulInitialized) {
			InitializeSoul();
		}
	}

	/// <summary>
	/// Hooks the tap handler and hides the character button until AnimationFinishRace shows it,
	/// then clears every movement-mode flag.
	/// </summary>
	protected virtual void Start () {
		if(CharacterButton != null) {
			CharacterButton.ButtonPressedEvent += CharacterButtonPressed;
		}

		if(CharacterButtonGO != null) {
			CharacterButtonGO.SetActive(false);
		}

		isWalkingOnGoo = false;
		isOnHoverBoard = false;
		isTransformedToDogRun = false;
		isTiedUp = false;
		isSlither = false;
	}

	/// <summary>
	/// Stores the podium position at call time. Update plays the placement loop only while
	/// transform.position equals it exactly, so any later movement stops the loop.
	/// </summary>
	public void AnimationFinishRace (int position) {
		finishingPosition = position;

		Vector3 pos = transform.position;
		podiumPosition = pos;
		ShowDisplayName(true);
		EnableCharacterButton(true);
	}

	public void AttachGOToRagdoll (GameObject attachGO) {
		attachToRagdollGO = attachGO;

	}

	/// <summary>
	/// Needs myMountSprite with a MountScript. It spawns the mount's destroy effect, unparents the
	/// mount and shifts it 5000 units along negative x. It then resets each accessory sprite from
	/// the saddle offset to its initial local position.
	/// </summary>
	public void CharacterAnimationGetOffMount () {
		GameObject destroyPS = myMountSprite.GetComponent<MountScript>().mountDestroyPSPrefab;
		if(destroyPS != null) {
			Instantiate(destroyPS, myMountSprite.transform.position, myMountSprite.transform.rotation);
		}

		myMountSprite.transform.parent = null;
		myMountSprite.transform.position += Vector3.right * -5000;
		myMountSprite.GetComponent<MountScript>().StopGoAwayAnimation();

		// On a hover board the accessories get the same 0.5 lift GetOnHoverBoard gives them, and
		// the board is placed 0.5 above the mount.
		if(isOnHoverBoard) {
			CharacterAccessorySpriteHelper[] saddleStuff = gameObject.GetComponentsInChildren<CharacterAccessorySpriteHelper>();
			foreach(CharacterAccessorySpriteHelper s in saddleStuff) {
				s.SetLocalPositionToIntitial();
				s.transform.localPosition += Vector3.up * 0.5f;
			}
			hoverBoardGO.transform.position = myMountSprite.transform.position + Vector3.up * 0.5f;
		} else {
			CharacterAccessorySpriteHelper[] saddleStuff = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
			foreach(CharacterAccessorySpriteHelper s in saddleStuff) {
				s.SetLocalPositionToIntitial(0.25f);
			}
		}
	}

	/// <summary>
	/// Moves the mount under the character sprite while keeping the mount's own z, then parents it.
	/// Every accessory is shifted by the saddle's local position with z zeroed. That offset is
	/// stored so Update applies only later changes to it.
	/// </summary>
	public void CharacterAnimationGetOnMount () {
		Vector3 myPos = characterSpriteAnimationHelper.transform.position;
		myPos.z = myMountSprite.transform.position.z;
		myMountSprite.transform.position = myPos;

		myMountSprite.GetComponent<MountScript>().ParentToCharacter(gameObject, characterSpriteAnimationHelper.gameObject);
		myMountSprite.GetComponent<MountScript>().StopGoAwayAnimation();

		Vector3 saddlePos = myMountSprite.GetComponent<MountScript>().saddlePosition.localPosition;
		saddlePos.z = 0;
		CharacterAccessorySpriteHelper[] saddleStuff = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
		foreach(CharacterAccessorySpriteHelper s in saddleStuff) {
			s.SetLocalPosition(s.gameObject.transform.localPosition + saddlePos);
		}

		saddleOffsetLastFrame = saddlePos;

		// Matches GetOnHoverBoard: the mount is raised one unit and the board sits one unit above
		// the character, 0.01 past the mount's z.
		if(isOnHoverBoard) {
			myMountSprite.transform.localPosition += Vector3.up;
			hoverBoardGO.transform.position = transform.position + Vector3.up;
			hoverBoardGO.transform.position = new Vector3(hoverBoardGO.transform.position.x ,hoverBoardGO.transform.position.y, myMountSprite.transform.position.z + 0.01f);
		}
	}

	public void CharacterAnimationMountGoAwaySoon () {
		myMountScriptLWF.PlayGoAwayAniamtion();
	}

	public void CharacterButtonPressed (tk2dButton sender) {
		if(loginName != null && loginName.Length > 2) {
		}
	}

	/// <summary>
	/// Moves every accessory 10 units along negative z; CrashIntoScreenReset adds the same 10 back,
	/// so the two must run as a pair or the sprites drift in depth.
	/// </summary>
	public void CrashIntoScreen () {
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.transform.position -= Vector3.forward * 10;
		}
		characterSpriteAnimationHelper.SetAnimationToScreenCrash();
	}
	/// <summary>
	/// Undoes CrashIntoScreen's depth shift, then hides the character, which lets Update start the
	/// invincibility flash once respawning ends.
	/// </summary>
	public void CrashIntoScreenReset () {
		MyDebug.Log("CrashIntoScreenReset");
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.transform.position += Vector3.forward * 10;
		}
		SetCharacterInvisible();
	}

	public GameObject CreateHeadAvatar () {
		return null;
	}

	public void CharacterRespawnHalfwayDone (float timeLeft) {
		FadeLatestRagdoll(0.5f);
	}

	protected void FadeLatestRagdoll (float time) {
	}

	/// <summary>
	/// Does nothing until a ragdoll head has been recorded; otherwise activates the shared soul at
	/// that head's position.
	/// </summary>
	public void CreateSoul (float timeLeft) {
		if(lastestRagdollHead != null) {
			soul.SetActive(true);
			soul.transform.position = lastestRagdollHead.transform.position;
		}
	}

	/// <summary>
	/// The null check makes repeated calls harmless, and isHoldingItem is cleared even when no
	/// launcher existed.
	/// </summary>
	private void DestroyLauncherGO () {
		if(launcherGO != null) {
			launcherGO.transform.parent = null;
			Destroy(launcherGO);
			launcherGO = null;
		}
		isHoldingItem = false;
	}

	/// <summary>
	/// Tints every sprite of the ragdoll with one fixed color, attaches a smoke effect at the body,
	/// then slams the ragdoll into the ground with the character's current velocity.
	/// </summary>
	private void DoBurnedReaction (CharacterRagdoll iRagdoll) {
		foreach(tk2dSprite s in iRagdoll.gameObject.GetComponentsInChildren<tk2dSprite>()) {
			s.color = new Color(0.2352941f,0.1568628f, 0.01960784f);
		}

		GameObject ragPSgo = Instantiate(burntRagdollSmokePSPrefb, iRagdoll.body.transform.position, iRagdoll.body.transform.rotation) as GameObject;
		iRagdoll.AttachPSToBody(ragPSgo);
		iRagdoll.SlamIntoGround(characterStateOPS.GetVelocity());
	}

	public void DoGooWalk (bool isDiagonal) {
		isWalkingOnGoo = true;
		if(characterStateOPS.characterController.isGrounded) {
			if(isDiagonal == true) {
				SetAnimationToGooWalkDiagonal();
				isWalkingOnGooDiagonal = true;
			} else {
				SetAnimationToGooWalk();
				isWalkingOnGooDiagonal = false;
			}
		}

	}

	private void DoPunchedAwayHardReaction (CharacterRagdoll iRagdoll) {
		iRagdoll.PunchedAwayHard();
	}

	private void DoPunchedAwayReaction (CharacterRagdoll iRagdoll) {
		iRagdoll.PunchedAway();
	}

	/// <summary>
	/// Bounces the ragdoll back at half speed and straight up. A velocity of (8, -3) becomes (-4,
	/// 10). If the first Hazard-tagged collider within radius 1 lies left of the character, x flips
	/// again to (4, 10). Only that first hazard is considered, because the loop breaks on it.
	/// </summary>
	private void DoRepelledReaction (CharacterRagdoll iRagdoll) {
		Vector2 vel = characterStateOPS.GetVelocity();
		vel.x *= -0.5f;
		vel.y = 10f;
		Collider[] cols = Physics.OverlapSphere(characterStateOPS.transform.position, 1f);
		for(int i = 0; i < cols.Length; i++) {
			GameObject hitGO = cols[i].gameObject;
			if(hitGO.tag == "Hazard") {
				if(hitGO.transform.position.x < characterStateOPS.transform.position.x) {
					//hit GO on the left, flip velocity
					vel.x *= -1f;
				}
				break;
			}
		}

		iRagdoll.Repelled(vel);
	}

	/// <summary>
	/// A pending object from AttachGOToRagdoll is attached to the head, placed one unit left of it
	/// and 0.002 further along z. It is cleared so the next stab does not reuse it.
	/// </summary>
	private void DoStabbedInBackReaction (CharacterRagdoll iRagdoll) {
		CharacterRagdoll cr = iRagdoll.GetComponent<CharacterRagdoll>();
		
		if(attachToRagdollGO != null) {
			cr.AttachGOToHead(attachToRagdollGO);
			Vector3 attachPos = cr.head.transform.position;
			attachPos.x = cr.head.transform.position.x - 1f;
			attachPos.z = cr.head.transform.position.z + 0.002f;
			attachToRagdollGO.transform.position = attachPos;
			attachToRagdollGO = null;
		}

		cr.SlamIntoGround(characterStateOPS.GetVelocity());
	}

	/// <summary>
	/// Keeps the horizontal velocity and replaces vertical with 0.3; DoTrippedUpReaction uses 0.6
	/// for a higher pop.
	/// </summary>
	private void DoTrippedReaction (CharacterRagdoll iRagdoll) {
		Vector2 vel = characterStateOPS.GetVelocity();
		vel.y = 0.3f;
		iRagdoll.ApplyDirectionalVelocity(vel);
	}

	private void DoTrippedUpReaction (CharacterRagdoll iRagdoll) {
		Vector2 vel = characterStateOPS.GetVelocity();
		vel.y = 0.6f;
		iRagdoll.TrippedUp(vel);
	}

	public void EnableCharacterButton (bool show) {
		if(CharacterButtonGO != null) {
			CharacterButtonGO.SetActive(show);
		}
	}

	public Vector3 GetHeldItemLocalPosition () {
		return characterSpriteAnimationHelper.GetHeldItemLocalPosition();
	}

	/// <summary>
	/// Reverses GetOnHoverBoard's 0.5 accessory lift and, when mounted, its one-unit mount lift.
	/// </summary>
	public void GetOffHoverBoard () {
		isOnHoverBoard = false;
		CharacterAccessorySpriteHelper[] saddleStuff = gameObject.GetComponentsInChildren<CharacterAccessorySpriteHelper>();
		foreach(CharacterAccessorySpriteHelper s in saddleStuff) {
			s.transform.localPosition -= Vector3.up * 0.5f;
		}
		if(characterStateOPS.IsCharacterMounted()) {
			myMountSprite.transform.localPosition -= Vector3.up;
		}

	}

	/// <summary>
	/// The board becomes a child of the sprite helper, so it follows the sprite animation.
	/// </summary>
	public void GetOnHoverBoard (GameObject hoverBoardGO) {
		this.hoverBoardGO = hoverBoardGO;
		this.hoverBoardGO.transform.parent = characterSpriteAnimationHelper.transform;

		SetAnimationToHoverBoard();

		isOnHoverBoard = true;
		CharacterAccessorySpriteHelper[] saddleStuff = gameObject.GetComponentsInChildren<CharacterAccessorySpriteHelper>();
		foreach(CharacterAccessorySpriteHelper s in saddleStuff) {
			// During a mounted respawn the accessories are first reset to their initial positions
			// so the 0.5 lift is measured from there.
			if(characterStateOPS.characterState == CharacterState.mountedRespawning) {
				s.SetLocalPositionToIntitial();
			}
			s.transform.localPosition += Vector3.up * 0.5f;
		}
		// The extra unit on the mount and the board's z just past the mount's match the hover case
		// of CharacterAnimationGetOnMount.
		if(characterStateOPS.IsCharacterMounted()) {
			myMountSprite.transform.localPosition += Vector3.up;

			this.hoverBoardGO.transform.position = new Vector3(this.hoverBoardGO.transform.position.x, this.hoverBoardGO.transform.position.y, myMountSprite.transform.position.z + 0.01f);
		}
	}

	/// <summary>
	/// Reuses a pooled ragdoll when one is queued. Otherwise it builds a new one at (-999, -999,
	/// -999) and subscribes it to ReturnRagdollDelegateHandler, so the pool grows by one when it
	/// returns. ragdollPool must already exist from InitializeRagdollPool.
	/// </summary>
	protected GameObject GetRagdoll (bool fade) {
		GameObject theRagdoll;

		if(ragdollPool.Count > 0) {
			theRagdoll = ragdollPool.Dequeue();
			theRagdoll.SetActive(true);
		} else {
			theRagdoll = Instantiate(ragdollPrefab, Vector3.one * - 999, Quaternion.identity) as GameObject;
			theRagdoll.GetComponent<CharacterRagdoll>().InitializeRagdoll(ragdollHeadAccessoryPrefab, ragdollFaceAccessoryPrefab, ragdollClothesAccessoryPrefab);
			CharacterRagdoll recyleScript = theRagdoll.GetComponent<CharacterRagdoll>();
			recyleScript.ragdollOffscreenDelegate += ReturnRagdollDelegateHandler;
		}
		if(fade == true) {
			theRagdoll.GetComponent<CharacterRagdoll>().FadeRagdoll(0.85f);
		}
		return theRagdoll;
	}

	public void HideCharacter () {
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.SetSpriteInvisible();
		}
	}

	/// <summary>
	/// Any held launcher is destroyed first. The new prefab is loaded from Resources at
	/// "PrefabsWeapons/" plus the given name. If it is not found, nothing replaces the old launcher
	/// and isHoldingItem stays false.
	/// </summary>
	public void HoldLauncherItem (string goToLoad) {
		if(launcherGO != null) {
			DestroyLauncherGO();
		}
		GameObject launcherPrefab = Resources.Load("PrefabsWeapons/" + goToLoad) as GameObject;
		if(launcherPrefab != null) {

			launcherGO = Instantiate(launcherPrefab, transform.position, Quaternion.identity) as GameObject;
			launcherGO.transform.parent = gameObject.transform;
			launcherGO.transform.localPosition = GetHeldItemLocalPosition();
			isHoldingItem = true;
		}
	}

	/// <summary>
	/// The flag check here repeats Awake's, so the shared queue is created once even if this is
	/// called directly.
	/// </summary>
	protected static void InitializeDoubleJumpSwooshPool () {
		if(!jumpSwooshPoolInitialized) {
			doubleJumpSwooshEffectPrefab = Resources.Load("Prefabs/DoubleJumpSwooshEffect") as GameObject;
			doubleJumpSwooshPool = new Queue<GameObject>();

			for(int i = 0; i < 4; i++) {
			}
			jumpSwooshPoolInitialized = true;
		}
	}

	/// <summary>
	/// Replaces any earlier pool with three new inactive ragdolls, each wired to return itself
	/// through ReturnRagdollDelegateHandler. The parameters shadow the same-named fields, which
	/// this method leaves unchanged; GetRagdoll's growth path reads the fields.
	/// </summary>
	protected void InitializeRagdollPool (GameObject ragdollPrefab, GameObject ragdollHeadAccessoryPrefab, GameObject ragdollFaceAccessoryPrefab, GameObject ragdollClothesAccessoryPrefab) {
		ragdollPool = new Queue<GameObject>();

		for(int i = 0; i < 3; i++) {
			GameObject theRagdoll = Instantiate(ragdollPrefab, Vector3.one * -999, Quaternion.identity) as GameObject;
			CharacterRagdoll recyleScript = theRagdoll.GetComponent<CharacterRagdoll>();
			recyleScript.InitializeRagdoll(ragdollHeadAccessoryPrefab, ragdollFaceAccessoryPrefab, ragdollClothesAccessoryPrefab);
			recyleScript.ragdollOffscreenDelegate += ReturnRagdollDelegateHandler;
			ragdollPool.Enqueue(theRagdoll);
			theRagdoll.SetActive(false);
		}
	}

	protected static void InitializeSoul () {
		if(!soulInitialized) {
		}
	}

	/// <summary>
	/// Pushes the accessories 5 units along positive z; LaunchOffScreenReset takes the same 5 back
	/// and hides the character.
	/// </summary>
	public void LaunchOffScreen () {
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.transform.position += Vector3.forward * 5;
		}
		characterSpriteAnimationHelper.SetAnimationToLaunchBack();
	}
	public void LaunchOffScreenReset () {
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.transform.position -= Vector3.forward * 5;
		}
		SetCharacterInvisible();
	}

	public void LoadCharacterLook (BaseCharacterID baseCharacterID, ClothID clothID, HeadAccessoryID headAccessoryID, FaceAccessoryID faceAccessoryId, MountID mountID) {
	}

	public void MountStartAttackAnimation () {
		myMountScriptLWF.PlayAttack();
	}

	public void MountStartAttackAnimationOnce () {
		myMountScriptLWF.PlayAttackOnce();
	}

	public void MountStopAttackAnimation () {
		myMountScriptLWF.StopAttack();
	}

	/// <summary>
	/// The mount can be unparented by CharacterAnimationGetOffMount, so it is destroyed explicitly
	/// rather than left behind with the character.
	/// </summary>
	protected void OnDestroy () {
		if(myMountSprite != null) {
			Destroy(myMountSprite);
		}
	}
	public void PlayCastAnimation () {
		SetAnimationToCast();
	}

	/// <summary>
	/// Update counts fartTime down. While isFarting is set, the branches after the fart check
	/// (superdash, item, run and so on) are skipped, so the fart animation is not replaced by them.
	/// </summary>
	public void PlayFart (float time) {
		SetAnimationToFartAttack();
		fartTime = time;
		isFarting = true;
	}

	protected static void PlaySwooshAtPos (Vector3 pos) {
	}

	public void ReleaseLauncherItem () {
		DestroyLauncherGO();
	}
	/// <summary>
	/// Resets the body parts and parks the ragdoll at (-999, -999, -999) before it is queued.
	/// Deactivation is the last step.
	/// </summary>
	protected void ReturnRagdollDelegateHandler (GameObject ragdoll) {
		CharacterRagdoll recyleScript = ragdoll.GetComponent<CharacterRagdoll>();
		recyleScript.ResetBodyPartPositions();
		ragdoll.transform.position = Vector3.one * -999;
		recyleScript.ReEnqueueHelper();
		ragdollPool.Enqueue(ragdoll);
		ragdoll.SetActive(false);
	}

	/// <summary>
	/// Static, so a swoosh goes back to the pool shared by every character.
	/// </summary>
	public static void ReturnSwoosh (GameObject swoosh) {
		doubleJumpSwooshPool.Enqueue(swoosh);
		swoosh.SetActive(false);
	}

	public void RevealCharacter () {
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.SetSpriteVisible();
		}
	}

	protected void SetAnimationToBodyTap (int iType) {
		characterSpriteAnimationHelper.SetAnimationToBodyTap(iType);
	}

	protected void SetAnimationToBodyTapAnim (int iType) {
		characterSpriteAnimationHelper.SetAnimationToBodyTapAnim(iType);
	}

	protected void SetAnimationToCast () {
		characterSpriteAnimationHelper.SetAnimationToCast();
	}
	protected void SetAnimationToCrestJump () {
		characterSpriteAnimationHelper.SetAnimationToCrestJump();
	}
	protected void SetAnimationToCrushed () {
		characterSpriteAnimationHelper.SetAnimationToCrushed();
	}
	protected void SetAnimationToDogJump () {
		characterSpriteAnimationHelper.SetAnimationToDogJump();
	}
	protected void SetAnimationToDogRun () {
		characterSpriteAnimationHelper.SetAniamtionToDogRun();
	}
	protected void SetAnimationToEndJump () {
		characterSpriteAnimationHelper.SetAnimationToEndJump();
	}
	protected void SetAnimationToFallJump () {
		characterSpriteAnimationHelper.SetAnimationToFallJump();
	}
	protected void SetAnimationToFartAttack () {
		characterSpriteAnimationHelper.SetAnimationToFartAttack();
	}

	protected void SetAnimationToGooWalk () {
		characterSpriteAnimationHelper.SetAnimationToGooWalk();
	}
	protected void SetAnimationToGooWalkDiagonal () {
		characterSpriteAnimationHelper.SetAnimationToGooWalkDiagonal();
	}
	protected void SetAnimationToHeadTap (int iType) {
		characterSpriteAnimationHelper.SetAnimationToHeadTap(iType);
	}

	protected void SetAnimationToHeadTapAnim (int iType) {
		characterSpriteAnimationHelper.SetAnimationToHeadTapAnim(iType);
	}

	protected void SetAnimationToHoverBoard () {
		characterSpriteAnimationHelper.SetAnimationToHoverBoard();

	}

	protected void SetAnimationToIdle () {
		characterSpriteAnimationHelper.SetAnimationToIdle();
	}

	protected void SetAnimationToItemCrestJump () {
		characterSpriteAnimationHelper.SetAnimationToItemCrestJump();
	}

	protected void SetAnimationToItemRun () {
		characterSpriteAnimationHelper.SetAnimationToItemRun();
	}

	protected void SetAnimationToMounted () {
		characterSpriteAnimationHelper.SetAnimationToMounted();
	}

	protected void SetAnimationToRun () {
		characterSpriteAnimationHelper.SetAnimationToRun();
	}

	protected void SetAnimationToRun (int iRunType) {
		characterSpriteAnimationHelper.SetAnimationToRun(iRunType);
	}
	protected void SetAnimationToSlitherJump () {
		characterSpriteAnimationHelper.SetAnimationToSlitherJump();
	}
	protected void SetAnimationToSlitherRun () {
		characterSpriteAnimationHelper.SetAnimationToSlitherRun();
	}

	protected void SetAnimationToSoftEndJump () {
		characterSpriteAnimationHelper.SetAnimationToSoftEndJump();
	}

	protected void SetAnimationToStartDoubleJump () {
		characterSpriteAnimationHelper.SetAnimationToStartDoubleJump();
	}

	protected void SetAnimationToStartJump () {
		characterSpriteAnimationHelper.SetAnimationToStartJump();
	}

	/// <summary>
	/// Starts the superdash animation once per dash; Update clears superDashSet after
	/// isSuperDashing goes false.
	/// </summary>
	protected void SetAnimationToSuperdash () {
		if(!superDashSet) {
			characterSpriteAnimationHelper.SetAnimationToSuperDash();
			superDashSet = true;
		}
	}

	protected void SetAnimationToTiedUpJump () {
		characterSpriteAnimationHelper.SetAnimationToTiedJump();
	}

	protected void SetAnimationToTiedUpRun () {
		characterSpriteAnimationHelper.SetAniamtionToTiedRun();
	}

	/// <summary>
	/// Also stops any flash in progress; spriteInvisible then lets Update restart the flash once
	/// the state is no longer respawning.
	/// </summary>
	protected void SetCharacterInvisible () {
		MyDebug.Log("SetCharacterInvisible");
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.SetSpriteInvisible();
		}
		spriteInvisible = true;
		doInvincibilityAnimation = false;
	}

	protected void SetCharacterOpacity (float opacity) {
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.SetOpacity(opacity);
		}
	}

	protected void SetCharacterVisible () {
		foreach(CharacterAccessorySpriteHelper s in GetComponentsInChildren<CharacterAccessorySpriteHelper>()) {
			s.SetSpriteVisible();
		}
		spriteInvisible = false;
		doInvincibilityAnimation = false;
	}

	/// <summary>
	/// Only the login name is kept; CharacterButtonPressed checks its length.
	/// </summary>
	public void SetDisplayAndLoginName (string iDisplayName, string iLoginName) {
		loginName = iLoginName;
	}

	public void ShowDisplayName (bool show) {
	}

	public void StartHoldingItem () {

	}

	protected void StartPSEffects () {
		if(AttachPSToThisGO == null) {
		}
	}

	public void StopFart () {
		isFarting = false;
	}

	/// <summary>
	/// Unparenting leaves already emitted particles in the world while emission is switched off on
	/// each child system.
	/// </summary>
	protected void StopPSEffects () {
		if(AttachPSToThisGO != null) {
			AttachPSToThisGO.transform.parent = null;
			foreach(ParticleSystem p in AttachPSToThisGO.GetComponentsInChildren<ParticleSystem>()) {
				p.enableEmission = false;
			}
		}
	}

	public void UndoDogTransformation () {
		if(isTransformedToDogRun == true) {
			isTransformedToDogRun = false;
		}
	}

	/// <summary>
	/// Clears both the tied-up and slither flags together and destroys the rope sprite if there is
	/// one.
	/// </summary>
	public void UntieNow () {
		if(isTiedUp == true || isSlither == true) {
			isTiedUp = false;
			isSlither = false;
			if(tiedUpSpriteGO != null) {
				Destroy(tiedUpSpriteGO);
			}
		}
	}

	protected virtual void Update () {
		// Respawning or finishing the race always releases a tied-up or slithering character,
		// whatever untieTimer says.
		if(isTiedUp == true || isSlither == true) {
			if(characterStateOPS.characterState == CharacterState.respawning || characterStateOPS.characterState == CharacterState.finishedRace) {
				UntieNow();
			}
		}
		// Leaving the respawn state after being hidden starts the flash at its lowest opacity,
		// heading up toward 1.
		if(spriteInvisible && characterStateOPS.characterState != CharacterState.respawning) {
			doInvincibilityAnimation = true;
			currentOpacity = invinciblityAnimationFadeValue;
			fadingDown = false;
			spriteInvisible = false;
			StartPSEffects();
		}

		// Opacity moves as a triangle wave. With rate 0.05 and floor 0.7 it climbs from 0.7 to 1
		// over 6 seconds, then falls back over 6, clamping at each end.
		if(doInvincibilityAnimation) {
			if(fadingDown) {
				currentOpacity -= invincibiltyAnimationFadeRate * Time.deltaTime;
				if(currentOpacity <= invinciblityAnimationFadeValue) {
					fadingDown = false;
					currentOpacity = invinciblityAnimationFadeValue;
				}
				SetCharacterOpacity(currentOpacity);
			} else {
				currentOpacity += invincibiltyAnimationFadeRate * Time.deltaTime;
				if(currentOpacity >= 1.0f) {
					fadingDown = true;
					currentOpacity = 1.0f;
				}
				SetCharacterOpacity(currentOpacity);
			}
			// The flash ends and the sprites become fully visible once the character is no longer
			// invulnerable or has finished the race.
			if(characterStateOPS.IsCharacterInvulnerable() == false || characterStateOPS.characterState == CharacterState.finishedRace) {
				doInvincibilityAnimation = false;
				SetCharacterVisible();
			}
		}

		// Velocity and grounded are sampled once here and compared with last frame's values
		// throughout the chain below.
		Vector2 currentVelocity = characterStateOPS.GetVelocity();
		bool grounded = characterStateOPS.characterController.isGrounded;
		// The podium loop needs the finished state and an unmoved position; positions other than
		// 1, 2 and 3 fall to the fourth-place loop.
		if(characterStateOPS.characterState == CharacterState.finishedRace && transform.position == podiumPosition) {
			if(finishingPosition == 1) {
				characterSpriteAnimationHelper.SetAnimationToFirstPlaceLoop();
			} else if(finishingPosition == 2) {
				characterSpriteAnimationHelper.SetAnimationToSecondPlaceLoop();
			} else if(finishingPosition == 3) {
				characterSpriteAnimationHelper.SetAnimationToThirdPlaceLoop();
			} else {
				characterSpriteAnimationHelper.SetAnimationToFourthPlaceLoop();
			}
		} else if(characterStateOPS.IsCharacterMounted()) {
			Vector3 saddlePos = myMountSprite.GetComponent<MountScript>().saddlePosition.localPosition;
			SetAnimationToMounted();
			saddlePos.z = 0;
			Vector3 offsetChange = saddlePos - saddleOffsetLastFrame;
			CharacterAccessorySpriteHelper[] saddleStuff = GetComponentsInChildren<CharacterAccessorySpriteHelper>();
			foreach(CharacterAccessorySpriteHelper s in saddleStuff) {
				s.SetLocalPosition(s.gameObject.transform.localPosition + offsetChange);
			}
			saddleOffsetLastFrame = saddlePos;

		} else if(characterStateOPS.characterState == CharacterState.mountedRespawning) {
			// Same placement as the plain hover board branch: the held-item point plus 0.5 up,
			// with z fixed at 1.15.
			if(isOnHoverBoard) {
				SetAnimationToHoverBoard();

				Vector3 hoverPosition = characterSpriteAnimationHelper.GetHeldItemLocalPosition() + Vector3.up * 0.5f;
				hoverPosition.z = 1.15f;
				hoverBoardGO.transform.localPosition = hoverPosition;
			} else {
				SetAnimationToFallJump();
			}
		} else if(isTransformedToDogRun == true) {
			// When the timer runs out the flag is cleared, but the rest of this branch still runs
			// this frame.
			transformedToDogTimer -= Time.deltaTime;
			if(transformedToDogTimer <= 0f) {
				UndoDogTransformation();
			}
			// Take-off is grounded last frame and airborne now; the dog run animation replays only
			// when rising.
			if(grounded == false && groundedLastFrame == true) {
				if(currentVelocity.y > 0) {
					SetAnimationToDogRun();
				}
			} else if(grounded == false && groundedLastFrame == false) {
				// Vertical speed rising while airborne both frames counts as a double jump.
				// hasDoubleJumped keeps the swoosh to once per flight until the character lands.
				if(currentVelocity.y > velocityLastFrame.y) {
					if(hasDoubleJumped == false) {
						Vector3 swooshPos = positionLastFrame;
						swooshPos.z = zOrder * 0.2f + 0.18f;
						PlaySwooshAtPos(swooshPos);
						SetAnimationToDogRun();
					}
					hasDoubleJumped = true;
				}
			} else if(currentVelocity.x > 0f && grounded) {
				SetAnimationToDogRun();
			}
		} else if(isFarting == true) {
			// When fartTime reaches zero the flag clears, and normal animations resume next frame.
			fartTime -= Time.deltaTime;
			if(fartTime <= 0f) {
				isFarting = false;
			}
		} else if(isSuperDashing) {
			SetAnimationToSuperdash();
		} else if(isHoldingItem == true) {
			// On the ground the item run plays; take-off and a mid-air double jump both play the
			// item crest animation.
			if(grounded) {
				SetAnimationToItemRun();
			} else if(!grounded && groundedLastFrame) {
				SetAnimationToItemCrestJump();

			} else if(!grounded && !groundedLastFrame && currentVelocity.y > velocityLastFrame.y) {
				SetAnimationToItemCrestJump();
			}
		} else if(isTiedUp == true || isSlither == true) {
			// The rope sprite follows the held-item point at z -0.15 each frame.
			if(tiedUpSpriteGO != null) {
				Vector3 hoverPosition = characterSpriteAnimationHelper.GetHeldItemLocalPosition();
				hoverPosition.z = -0.15f;
				tiedUpSpriteGO.transform.localPosition = hoverPosition;
			}
			untieTimer -= Time.deltaTime;
			if(untieTimer <= 0f) {
				UntieNow();
			}
			if(grounded == false && groundedLastFrame == true) {
				if(currentVelocity.y > 0) {
					if(isTiedUp == true) {
						SetAnimationToTiedUpJump();
					} else {
						SetAnimationToSlitherJump();
					}
				}
			} else if(grounded == false && groundedLastFrame == false) {
				if(currentVelocity.y > velocityLastFrame.y) {
					if(hasDoubleJumped == false) {
						Vector3 swooshPos = positionLastFrame;
						swooshPos.z = zOrder * 0.2f + 0.18f;
						PlaySwooshAtPos(swooshPos);
						if(isTiedUp == true) {
							SetAnimationToTiedUpJump();
						} else {
							SetAnimationToSlitherJump();
						}
					}
					hasDoubleJumped = true;
				}
			} else if(currentVelocity.x > 0f && grounded) {
				if(isTiedUp == true) {
					SetAnimationToTiedUpRun();
				} else {
					SetAnimationToSlitherRun();
				}
			}
		} else if(isOnHoverBoard) {
			Vector3 hoverPosition = characterSpriteAnimationHelper.GetHeldItemLocalPosition() + Vector3.up * 0.5f;
			hoverPosition.z = 1.15f;
			hoverBoardGO.transform.localPosition = hoverPosition;
		} else if(characterStateOPS != null && characterStateOPS.isElectrocuted) {
			characterSpriteAnimationHelper.SetAnimationToElectrocuted();
		} else if(characterStateOPS == null || !characterStateOPS.isStunned) {
			// Goo walking uses the normal jump rules but keeps the goo animation on the ground
			// until speed reaches maximumGroundedHorizontalVelocity.
			if(isWalkingOnGoo) {
				if(grounded == false && groundedLastFrame == true) {
					if(currentVelocity.y > 0) {
						SetAnimationToStartJump();
					} else {
						SetAnimationToFallJump();
					}
				} else if(grounded == false && groundedLastFrame == false) {

					// Crest plays on the frame vertical speed drops through the threshold, e.g.
					// 6.5 to 5.8, unless a double jump already happened this flight.
					if(velocityLastFrame.y >= velocityToTriggerJumpCrestAnimation && currentVelocity.y < velocityToTriggerJumpCrestAnimation && hasDoubleJumped == false) {
						SetAnimationToCrestJump();
					}

					if(currentVelocity.y > velocityLastFrame.y) {
						if(hasDoubleJumped == false) {
							Vector3 swooshPos = positionLastFrame;
							swooshPos.z = zOrder * 0.2f + 0.18f;
							PlaySwooshAtPos(swooshPos);
							SetAnimationToStartDoubleJump();
						}
						hasDoubleJumped = true;
					}
				} else if(groundedLastFrame == false && grounded == true) {
					// Previous-frame vertical velocity of -7 is at or below -6 and gives the hard
					// landing; -4 gives the soft one.
					if(velocityLastFrame.y <= -velocityToTriggerHardLanding) {
						SetAnimationToEndJump();
					} else {
						SetAnimationToSoftEndJump();
					}
				} else if(currentVelocity.x >= characterStateOPS.maximumGroundedHorizontalVelocity) {
					SetAnimationToRun();
					isWalkingOnGoo = false;
				} else if(currentVelocity.x >= 0f && grounded) {
					if(isWalkingOnGooDiagonal) {
						SetAnimationToGooWalkDiagonal();
					} else {
						SetAnimationToGooWalk();
					}
				}

			} else if(characterStateOPS.characterState != CharacterState.respawning) {
				if(grounded == false && groundedLastFrame == true) {
					if(currentVelocity.y > 0) {
						SetAnimationToStartJump();
					} else {
						SetAnimationToFallJump();
					}
				} else if(grounded == false && groundedLastFrame == false) {

					if(velocityLastFrame.y >= velocityToTriggerJumpCrestAnimation && currentVelocity.y < velocityToTriggerJumpCrestAnimation && hasDoubleJumped == false) {
						SetAnimationToCrestJump();
					}

					if(currentVelocity.y > velocityLastFrame.y) {
						if(hasDoubleJumped == false) {
							Vector3 swooshPos = positionLastFrame;
							swooshPos.z = zOrder * 0.2f + 0.18f;
							PlaySwooshAtPos(swooshPos);
							SetAnimationToStartDoubleJump();
						}
						hasDoubleJumped = true;
					}
				} else if(groundedLastFrame == false && grounded == true) {
					if(velocityLastFrame.y <= -velocityToTriggerHardLanding) {
						SetAnimationToEndJump();
					} else {
						SetAnimationToSoftEndJump();
					}
				} else if(currentVelocity.x > 0f && grounded) {
					SetAnimationToRun();
				}
			}
		}

		if(ragdollCooldownTimer > 0f) {
			ragdollCooldownTimer -= Time.deltaTime;
		}
		// The double jump is re-armed only after the chain has run, so a landing frame does not
		// also count as a double jump.
		if(grounded == true) {
			hasDoubleJumped = false;
		}
		// These must be saved after the branch chain, which compares against the previous frame's
		// values.
		velocityLastFrame = currentVelocity;
		groundedLastFrame = grounded;
		positionLastFrame = transform.position;

		if(superDashSet && !isSuperDashing) {
			superDashSet = false;
		}

		// Scales the run animation rate from the current horizontal speed against the top ground
		// speed.
		UpdateRunSpeed(currentVelocity.x, characterStateOPS.maximumGroundedHorizontalVelocity);

		// A held launcher follows the held-item point while the race is running and is destroyed
		// as soon as it is not.
		if(launcherGO != null) {
			if(!characterStateOPS.IsCharacterRunningRace()) {
				DestroyLauncherGO();
			} else {
				Vector3 itemPos = GetHeldItemLocalPosition();
				launcherGO.transform.localPosition = itemPos;
			}
		}
	}

	/// <summary>
	/// Passes percentageMinimumRunAnimationFPS along so the helper can keep a floor on the run
	/// animation rate.
	/// </summary>
	protected float UpdateRunSpeed (float currentSpeed, float topSpeed) {
		return characterSpriteAnimationHelper.UpdateRunSpeed(currentSpeed, topSpeed, percentageMinimumRunAnimationFPS);
	}
}
