using UnityEngine;

/// <summary>
/// this class handle a character's movement logic, state change. 
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class CharacterStateOPS : MonoBehaviour
{
    public delegate void PlayerDeathDelegate();
    public delegate void PlayerFinishedRaceDelegate();
    public delegate void PlayerIncapacitatedDelegate();
 
    protected float airborneGravityAcceleration = 75.0f;
    protected float airTimer = 0.0f;
    public float bonusSpeedFromMountBoostBonusPercentage = 0.5f;
    protected float boostedSpeed = 25.0f; // this is used when the player uses an item to hop onto a mount
    protected float boostedSpeedFromMountBonusPercentage; // this is used when the player is being towed/hooked by a mount
    public float boostTimeFromMount = 1.0f; // this is used when the player hops onto a mount
    public float canBoostAfterAirTime = 0.5f; // this determines how long the air travel must be before being bonused by the smooth landing bonus
    public bool canDoubleJump = true;
    public CharacterAnimationOP characterAnimationOP { get; private set; }
    public CharacterController characterController { get; protected set; }
    public float characterControllerMountHeightIncrease = 1.5f;
    public float characterControllerMountWidthIncrease = 2.0f;
    public CharacterState characterState { get; private set; }
    protected float defaultAccelerationFactor = 1.0f;
    public float deflectionSpeed = 2.5f; // this is the horizontal speed given to the player if they deflect
    public bool deflectPlayerFromCeiling = true;
    private Vector2 deltaToTargetPosition = Vector2.zero;
    protected float doubleJumpImpulseVelocity = 20f;
    public bool doubleJumpParametersSameAsRegularJump = true;
    protected float electrocutedTimer; // this timer controls how long the player stays electrocted
    public bool gotFinalPositionFromServer { get; protected set; }
    protected float groundedAngle = 0.0f; // this is how far the surface the player is currently running on is from laying flat (in degrees)
    public float groundedGravityConstant = 8.0f; // this handles how much downward acceleration the player experiences while running on the ground
    public float groundedHorizontalAcceleration = 0.5f;
    protected bool hasCrossedFinishLine = false;
    protected bool hasDoubleJumped = false;
    protected bool hasJumpedThisFrame = false;
    public float hillSpeedDegradationFactor = 1.0f; // this is how much the player velocity reduces/increases while going down/up a hill
    public float hillSpeedEffectMaximumAngle = 360.0f; // this is the maximum amount of steepness that the player will get affected by when going down the hill (anything steeper than this will have a 0 multiplier effect for the velocity)
    public float hillSpeedEffectMinimumAngle = 0.0f; // this is the minimum amount of steepness that the player needs when going down the hill to be affected by the downward acceleration bonus (usually leave this at 0)
    public float holdJumpDegradationFactor = 1.0f; // when the player stops holding the jump button, this variable indicates how much player vertical velocity reduces
    public bool isCharacterTiedUp { get; protected set; }
    public bool isElectrocuted { get; protected set; }
    public bool isInHiddenPath = false;
    protected bool isInitialized = false;
    protected bool isSlowedFromItemButton = false;
    public bool isStunned { get; protected set; }
    public bool isTransformedToDog { get; protected set; }
    public float invincibilityAfterRespawnTime = 1.5f;
    protected float itemButtonHeldAcceleration = -2.0f; // this handles how much slower the player accelerates
    protected float itemButtonHeldSpeed = -3.0f; // this handles how much slower the player accelerates
    protected float jumpImpulseVelocity = 26.0f;
    protected Vector2 lastAirVelocity = Vector2.zero;
    /// <summary>
    /// -1 means no server message has been seen yet, and UpdateState then adopts the first
    /// timestamp.
    /// </summary>
    protected double lastServerMessageTime = -1.0f;
    public float maximumAirVelocityDown = 40.0f; // maximum speed the player can attain traveling in mid-air in a downward direction
    public float maximumAirVelocityHorizontal = 8.0f; // maximum speed the player can attain traveling in mid-air in a horizontal direction
    public float maximumAirVelocityUp = 40.0f; // maximum speed the player can attain traveling in mid-air in an upward direction
    public float maximumGroundedHorizontalVelocity = 8.0f;
    public float maximumHoldJumpTime = 0.66f; // this is how long the player must hold the jump button to reach maximum jump height
    private bool needToFollowTargetPos;
    protected int finishingRacePosition = 4;
    protected Vector3 podiumJumpFromPosition = Vector3.zero;
    protected Vector3 podiumPosition = Vector3.zero;
    public float respawnMovementSpeed = 2.5f;
    public bool useSmoothLandingBonus;
    public float smoothLandingBoostTime = 1.0f; // this is how long the speed boost should last
    public float smoothLandingMaxAngle = 125.0f;
    public float smoothLandingMinAngle = 105.0f;
    public int serverFinishingPosition { get; protected set; }
    private bool syncbool1 = false;
    private bool syncbool2 = false;
    private Vector3 syncedCharacterMoveVector;
    private Vector3 syncedMoveFromPosition = Vector3.zero;
    private Vector2 syncedVelocity = Vector2.zero;
    public float timeToResetCamera = 0.25f;
    public Transform theTransform;
    public PlayerDeathDelegate playerDeathDelegate;
    public PlayerFinishedRaceDelegate playerFinishedRaceDelegate;
    public PlayerIncapacitatedDelegate playerIncapacitatedDelegate;
    protected float transformedToDogTimer;
    protected float untieTimer;
    protected Vector2 velocity = new Vector2(1.0f, 0.0f);
    protected Vector2 velocityLastFrame = Vector2.zero;
    private bool receivedSyncThisFrame = false;
    private bool respawnHalfwayDone = false;
    protected float respawnInvincibilityTimer;
    public Vector3 respawnPosition;
    protected float stunnedCooldownTimer;
    protected float stunnedTimer;

    //
    // CONSTRUCTOR/DESTRUCTOR
    // =========================================================================
    //
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        theTransform = transform;
        characterState = CharacterState.waitingToRace;

        // Copied once in Awake, so later changes to jumpImpulseVelocity do not reach the double
        // jump.
        if (doubleJumpParametersSameAsRegularJump)
        {
            doubleJumpImpulseVelocity = jumpImpulseVelocity;
        }

        characterController = gameObject.GetComponent<CharacterController>();

        if (characterController == null)
        {
            MyDebug.LogError("Can not find character controller on " + gameObject.name + ".");
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // UpdateState ignores every message until this is set.
        isInitialized = true;

        gotFinalPositionFromServer = false;
        serverFinishingPosition = 0;

        characterAnimationOP = GetComponent<CharacterAnimationOP>();

        // character status = normal
        isCharacterTiedUp = false;
        isTransformedToDog = false;
        isElectrocuted = false;
        isStunned = false;

        isInHiddenPath = false;
    }

    //
    // OPERATIONS METHODS
    // =========================================================================
    //
    /// <summary>
    /// this is called in game manager to make character start running
    /// </summary>
    public void StartRacing()
    {

        // Only waitingToRace moves on to racing, and calls in any other state are ignored.
        if (this.characterState == CharacterState.waitingToRace)
		{
			this.characterState = CharacterState.racing;
		}
	}

	/// <summary>
	/// Bounds by lower bound value. 
    /// Max speed that the player can run in horizontal direction. 
    /// This is because the character can get boost speed through different means, we want to control the limit 
	/// </summary>
	/// <returns>The by lower bound value.</returns>
	/// <param name="iGivenValue">Iterative given value.</param>
	/// <param name="iMaxValue">Iterative max value.</param>
	private float BoundByLowerBoundValue(float iGivenValue, float iMaxValue)
	{
		// Clamps to the range from -max to max. For example, max 8 turns 10 into 8 and -10 into -8
		// while 5 stays 5. This assumes max is not negative.
		var aResult = iGivenValue;
		if (iGivenValue > 0)
		{
			if (iGivenValue > iMaxValue)
			{
				aResult = iMaxValue;
			}
			return aResult; 
		}else if (iGivenValue < -1 * iMaxValue)
		{
			aResult = -1 * iMaxValue;
		}

		return aResult;
	}

    public void DecreaseCharacterControllerWhenGetOffMount()
    {
        if (characterController != null)
        {
            // Exact inverse of IncreaseCharacterControllerWhenGetOnMount: with width factor 2,
            // radius 1 becomes 2 on mount and 1 again here. Calling either one twice in a row
            // scales the controller twice, and the factors must not be zero.
            characterController.radius = characterController.radius / characterControllerMountWidthIncrease;
            characterController.height = characterController.height / characterControllerMountHeightIncrease;
            Vector3 vect = characterController.center;
            vect.y = vect.y / characterControllerMountHeightIncrease;
            characterController.center = vect;
        }
    }

	/// <summary>
	/// Do the jump.
	/// This method does not apply to mounted players. this method is for perform the actual jump
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="info">Info.</param>
    public void DoJump(Vector2 pos, NetworkMessageInfo info)
    {
        // A grounded jump always uses the full impulse. In the air, one double jump is allowed
        // until hasDoubleJumped is cleared.
        if (canDoubleJump || characterController.isGrounded)
        {
            if (characterController.isGrounded ) {
                velocity.y = jumpImpulseVelocity;
                hasJumpedThisFrame = true;
            }
            else if (!hasDoubleJumped)
            {
                velocity.y = doubleJumpImpulseVelocity;
                hasDoubleJumped = true;
                hasJumpedThisFrame = true;
            }

            // Passes the message timestamp, so UpdateState drops stale jumps.
            UpdateState(pos, velocity, info.timestamp, true);
        }
    }

	/// <summary>
	/// For player's who are chased by the police. If the police's weapon hit character, than this method will set the correct status for a character
	/// </summary>
	/// <param name="time">Time.</param>
    public void GetElectrocuted(float time)
    {
        // Electrocution replaces the other incapacitating states, and the delegate is called after
        // the flags change.
        electrocutedTimer = time;
        isElectrocuted = true; //electrocuted once hit by police gun

        // clear up those statuses
        isTransformedToDog = false;
        isCharacterTiedUp = false;
        isStunned = false;

        if (playerIncapacitatedDelegate != null)
        {
            playerIncapacitatedDelegate();
        }
    }

    private float GetMaxDeltaTimeAllowed(float iDeltaTime)
    {
        var deltaTime = iDeltaTime;
        // Caps a frame step at 0.15 s. For example, a 0.4 s hitch is treated as 0.15 s.
        var maxDeltaTime = 0.15f;

        if (deltaTime > maxDeltaTime)
        {
            deltaTime = maxDeltaTime;
        }
        return deltaTime;
    }

	/// <summary>
	/// Ups the status of the character when the character gets on makes a mount.
	/// </summary>
    public void GetOnMountRPC()
    {
        // Ignored when already mounted, which keeps the controller from growing twice, and also
        // ignored after the finish.
        if (characterState != CharacterState.mountedRacing && characterState != CharacterState.finishedRace)
        {
            characterState = CharacterState.mountedRacing;
            IncreaseCharacterControllerWhenGetOnMount();

            if (characterAnimationOP != null)
            {
                characterAnimationOP.CharacterAnimationGetOnMount();
            }
        }
    }

    public Vector2 GetVelocity()
    {
        return velocity;
    }

    /// <summary>
    /// Nothing here guards against repeat calls; only the state check in GetOnMountRPC does.
    /// </summary>
    public void IncreaseCharacterControllerWhenGetOnMount()
    {
        characterController.radius = characterController.radius * characterControllerMountWidthIncrease;
        characterController.height = characterController.height * characterControllerMountHeightIncrease;
        Vector3 vect = characterController.center;
        vect.y = vect.y * characterControllerMountHeightIncrease;
        characterController.center = vect;
    }

    public void InitializeCharacterAttributes(BaseCharacterID baseCharacterID, int playerLevel)
    {
    }

	/// <summary>
	/// we do not want the player to die from both police and bulldozer, so this method is used at a check point
	/// </summary>
	/// <returns><c>true</c>, if character incapacitated was ised, <c>false</c> otherwise.</returns>
    public bool isCharacterIncapacitated()
    {
        // Stun is not counted as incapacitated.
        return isTransformedToDog || isCharacterTiedUp || isElectrocuted;
    }

	/// <summary>
	/// This is used for any invinibility related logic: 
    /// true while the invincibility timer after a respawn is running 
    /// and the character is not respawning
	/// </summary>
	/// <returns><c>true</c>, if character invincible was ised, <c>false</c> otherwise.</returns>
    public bool IsCharacterInvincible()
    {
        // Invincibility counts only outside the respawning state, while IsCharacterInvulnerable
        // also covers the respawn states and the finish.
        return respawnInvincibilityTimer > 0.0f && characterState != CharacterState.respawning;
    }

	/// <summary>
	/// This is used when the character is trying to avoid any interception by bulldozer. 
    /// If the player is respawning or already finish race, it means it should not die by the bulldozer
	/// </summary>
	/// <returns><c>true</c>, if character invulnerable was ised, <c>false</c> otherwise.</returns>
    public bool IsCharacterInvulnerable()
    {
        return respawnInvincibilityTimer > 0.0f || characterState == CharacterState.respawning || characterState == CharacterState.mountedRespawning || characterState == CharacterState.finishedRace;
    }

    public bool IsCharacterMounted()
    {
        return characterState == CharacterState.mountedRacing;
    }

	/// <summary>
	/// Determines if this any racing state is character is in. 
	/// Some methods require doing different things depending on the racing states of the player, so this is a combination of racing and racing than to control
	/// </summary>
	/// <returns><c>true</c> if this instance is character racing; otherwise, <c>false</c>.</returns>
    public bool IsCharacterRacing()
    {
        // The respawning states count as racing here.
        return characterState != CharacterState.waitingToRace && characterState != CharacterState.finishedRace;
    }

	/// <summary>
	/// This method only return true if the character is either mounted or racing. This is more strict when checking racing status
	/// </summary>
	/// <returns><c>true</c>, if character running race was ised, <c>false</c> otherwise.</returns>
    public bool IsCharacterRunningRace()
    {
        return characterState == CharacterState.mountedRacing || characterState == CharacterState.racing;
    }

	/// <summary>
	/// This method is used to see if the character is slowed because of an item that player used on another character
	/// </summary>
	/// <returns><c>true</c>, if character slowed was ised, <c>false</c> otherwise.</returns>
	public bool IsCharacterSlowed() {
		return isSlowedFromItemButton;
	}

	/// <summary>
	/// This is the sequence for getting off a mount
	/// </summary>
	private void MountedRespawnUpdate()
    {
        velocity.x +=  Time.deltaTime * groundedHorizontalAcceleration;
        float maxSpeed  = maximumGroundedHorizontalVelocity ;
        if (velocity.x > maxSpeed)
        {
            velocity.x = maxSpeed; 
        }
        
        // Trapezoid step: the average of last frame's and this frame's x velocity times dt. For
        // example, 6 and 8 at 0.1 s gives 0.7.
        var tempHorizVelocity = (velocityLastFrame.x + velocity.x) * Time.deltaTime / 2;
        // The path is a straight line from originalDisplacement to respawnPosition plus a hump
        // that peaks 3 units up halfway: a ratio of 0.25 adds 1.5, 0.5 adds 3 and 0.75 adds 1.5.
        // respawnPosition.x must be greater than originalDisplacement.x.
        var height = (respawnPosition.y - originalDisplacement.y);
        var width = (respawnPosition.x - originalDisplacement.x);
        var heightRatioOfTotal = (tempHorizVelocity + transform.position.x - originalDisplacement.x) / width;
        var yTemp = heightRatioOfTotal * height;
        if (heightRatioOfTotal < 0.5f){
            yTemp = yTemp + (3 * (heightRatioOfTotal / 0.5f));
        }else{
            yTemp = yTemp + 3 - (3* ((heightRatioOfTotal - 0.5f) / 0.5f));
        }
        yTemp = yTemp + originalDisplacement.y;
        
        var tempPosVec3 = transform.position + new Vector3(tempHorizVelocity, 0.0f, 0.0f);
        tempPosVec3.y = yTemp;
		transform.position =  tempPosVec3;
        
        // Snaps to the target once it is reached or passed. The state returns to racing unless it
        // has meanwhile become finishedRace or respawning.
        if (transform.position.x >= respawnPosition.x)
        {
            transform.position =  respawnPosition;
            if (characterState != CharacterState.finishedRace && characterState != CharacterState.respawning)
            {
                characterState = CharacterState.racing;
            }
        }
    }  

    public void MoveToPodium(int position)
    {
    }

	/// <summary>
	/// finish line works in OnTriggerEnter, even though the character is not done moving once it hits the finish line. 
    /// Therefore, we need some extra checks to make sure what the character state is while hitting the finish line
	/// </summary>
	/// <param name="iCollider">I collider.</param>
	void OnTriggerEnter(Collider iCollider)
    {
        if (iCollider.gameObject.tag == "Finish")
        {
            // Makes the finish handling run only once, even if the trigger is entered again.
            if (!hasCrossedFinishLine)
            {
                hasCrossedFinishLine = true;
                if (playerFinishedRaceDelegate != null)
                {
                    playerFinishedRaceDelegate();
                }

                // if the character is finishing the race while mounted, we need to respawn them
                if (IsCharacterMounted())
                {
                    RespawnFromMount(transform.position);
                }
            }
        }
    }

	/// <summary>
	/// Respawns from a mount. 
	/// Any time a player is getting off the mount, they will use this method
	/// </summary>
	/// <param name="respawnLocationVec2">Respawn location Vec2.</param>
    protected void RespawnFromMount(Vector2 respawnLocationVec2)
    {
        if (IsCharacterMounted())
        {
            // z is always forced to 0.
            Vector3 respawnLocationVec3 = new Vector3(respawnLocationVec2.x, respawnLocationVec2.y, 0.0f);
            respawnPosition = respawnLocationVec3;

            // A character that has already finished stays finished but still dismounts.
            if (characterState != CharacterState.finishedRace)
            {
                characterState = CharacterState.mountedRespawning;
            }
            if (characterAnimationOP != null)
            {
                characterAnimationOP.CharacterAnimationGetOffMount();
            }

            DecreaseCharacterControllerWhenGetOffMount();

        }
    }

    /// <summary>
    /// this is what the character goes through when they first got hit by bulldozer
    /// </summary>
    private void RespawnUpdate()
    {
        // The invincibility timer doubles as the countdown for this respawn.
        respawnInvincibilityTimer -= Time.deltaTime;

        // move the character from where it got stuck to where it respawned. this means that characters wont get stuck again...
        if (respawnInvincibilityTimer <= timeToResetCamera)
        {
            // Over the last timeToResetCamera seconds the character is interpolated toward
            // respawnPosition. For example, reset 0.25 with timer 0.1 gives (0.25 - 0.1) / 0.25 =
            // 60% of the way.
            transform.position = originalDisplacement + (respawnPosition - originalDisplacement) * ((timeToResetCamera - respawnInvincibilityTimer) / timeToResetCamera);
            // The halfway callback fires once per respawn, and the flag is cleared when the
            // respawn ends.
            if (!respawnHalfwayDone && respawnInvincibilityTimer < timeToResetCamera / 2)
            {
                respawnHalfwayDone = true;
                if (gameObject.GetComponent<CharacterAnimationOP>() != null)
                {
                    gameObject.GetComponent<CharacterAnimationOP>().CharacterRespawnHalfwayDone(respawnInvincibilityTimer);
                }
            }
        }

        if (respawnInvincibilityTimer <= 0.0f)
        {
            // After arrival the timer is refilled, which starts the post-respawn invincibility now
            // that the state is racing.
            velocity = new Vector2(respawnMovementSpeed, 0.0f);
             transform.position = respawnPosition;
            characterState = CharacterState.racing;
            respawnInvincibilityTimer = invincibilityAfterRespawnTime;
            respawnHalfwayDone = false;
        }
    }

    public void SetCharacterState(CharacterState iCharaterState)
    {
        characterState = iCharaterState;
    }

    public void SetItemButtonSlowed(bool isSlowed)
    {
        isSlowedFromItemButton = isSlowed;
    }

    public void SetRespawnInvincibilityTimer(float iTime)
    {
        respawnInvincibilityTimer = iTime;
    }

	/// <summary>
	/// Sets the velocity for the player. 
	/// No actual input is performed with this. Just give characters some velocity information, they will automatically follow that velocity
	/// </summary>
	/// <param name="xVelocity">X velocity.</param>
	/// <param name="yVelocity">Y velocity.</param>
    public void SetVelocity(float xVelocity, float yVelocity)
    {
        velocity.x = xVelocity;
        velocity.y = yVelocity;
        // Counts as a jump for the flag copied in UpdateState.
        hasJumpedThisFrame = true;
    }

    public void TransformBackFromDog()
    {
        isTransformedToDog = false;
    }

    void uLink_OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
    }

    public void UntiePlayer()
    {
        isCharacterTiedUp = false;
    }


    protected Vector3 originalDisplacement;

    //
    // EVENT FUNCTIONS
    // =========================================================================
    //


    void Update() {
      
    }

    void UpdateState(Vector2 position, Vector2 velocity, double timestamp, bool isJump) {
        if (isInitialized) {
            // A fail-safe incase this got accidently initialized on another host
            if (lastServerMessageTime == -1) {
                // The first message becomes the baseline, so it is never treated as stale.
                lastServerMessageTime = timestamp;
            }

            // Check if this message is out of date. Should only be old if the nextwork messages get resent.
            if (timestamp >= lastServerMessageTime) {
                // Equal timestamps pass, so a repeat of the latest message is applied again.
                lastServerMessageTime = timestamp;

                // Give the character a change to get to its respawn location before correcting the position again.
                if (characterState != CharacterState.finishedRace && characterState != CharacterState.respawning && characterState != CharacterState.mountedRespawning) {
                    // This function will force position to sync between host and nonhost
                    // No movements will occur from the host char to nonhost char
                    // Any functions that might change position should be explicity called in each class.
                    var moveToPos = new Vector3(position.x, position.y, 0.0f);

                    // sync position
                    var serverdeltaX = 0.0f; 
					var safeDeltaMove = 0.5f;

                    // With serverdeltaX fixed at 0, this branch is always taken.
                    if (serverdeltaX <= safeDeltaMove)
                    {
                        float slopeAngle = 0f;
                        RaycastHit hit;
                        var tempPos = transform.position;
                        // The character is moved to the synced point only for the raycast and then
                        // restored from tempPos, so its current position is unchanged.
                        transform.position = moveToPos;
                        syncedMoveFromPosition = moveToPos;
                        // The mask has every layer bit set except bit 9, so that layer is skipped.
                        var mask = 1 << 9;
                        mask = ~mask;
                        var ray = new Ray(characterController.transform.position, Vector3.down);
                        // Casts at most 5 units down, and with no hit slopeAngle stays 0.
                        Physics.Raycast(ray, out hit, 5f, mask);
                        if (hit.collider != null)
                        {
                            var surfaceNormal = hit.normal;
                            var surfaceAngle = Vector3.Angle(Vector3.up, surfaceNormal);
                            //if behind the player then flip to negative. sort of nessecary because angle is returning unsigned value
                            if (Vector3.Angle(Vector3.right, surfaceNormal) <= 90)
                            {
                                surfaceAngle = surfaceAngle * -1;
                            }
                            slopeAngle = surfaceAngle;
                        }
                        transform.position = tempPos;
                        
                        receivedSyncThisFrame = true;
                        // The velocity parameter hides the field, so this stores the received
                        // velocity, not the character's own.
                        syncedVelocity = velocity;

                        // Snapshots the jump flags as they are when the sync arrives.
                        syncbool1 = hasJumpedThisFrame;
                        syncbool2 = hasDoubleJumped;
                    }
                }
            }
        }
    }
}
