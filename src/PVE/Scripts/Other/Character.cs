/*
 * Runs one racer that moves along x at a fixed depth using Unity's CharacterController. Each
 * frame, Update steps the current speed toward a target speed, applies gravity, moves the body and
 * runs a StateMachine<Character>. That machine switches state on landing, leaving the ground,
 * jumping and death. Trigger callbacks and ActEvent apply hazards in three ways: StartDecelerate
 * slows the racer, a hurt style stuns it, and DeathEvent kills it unless a mount absorbs the hit
 * or protection or a shield blocks it. In GameMode and PVPLadder, deaths, hurts, landings and
 * reborns are sent through KBEMgr by the local player, or by a non-player racer with negative dbid
 * on the master client; OnDeath, ActEvent and OnReBorn are the receiving entries. After a death,
 * DeathBegin and DeathTimeWait lead to ReBorn at positionOfBron, which begins a timed protection
 * period.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// 角色类
/// 1.人物状态
/// 2.人物动力和速度
/// </summary>
public class Character : BaseGameEntity
{
    /// <summary>
    /// 角色FSM
    /// </summary>
    private StateMachine<Character> m_pStateMachine;
    public CharacterController characterController;
    public CharacterAnimation characterAnimation;
    /// <summary>
    /// Prefab component whose pool InitPool creates; RagdollTurn spawns a dressed copy from it for
    /// each death that uses a ragdoll.
    /// </summary>
    public CharacterRagdoll characterRagdoll;
    /// <summary>
    /// Animation strategy object, replaced whenever the body mode changes (normal, impact, skate,
    /// tied, pet); GetCharacterAnim returns the current one, so fetch it again after any swap.
    /// </summary>
    private CharacterAnim characterAnim;
    private CharacterAttribute characterAttribute;
    public ParticleSystem exhaust;
    /// <summary>
    /// Read from the exhaust's costume data in Initial. When false, the exhaust is stopped and
    /// moved to local z -15 while airborne; when true, it keeps playing through jumps.
    /// </summary>
    bool exhaustJumpAppear;
    private MOUNTID mountID;
    private MountBean mountBean;

    private TomatoTools tomatoTools;
    private float characterVelocity;//人物当前速度
    public float characterConstantVelocity;//人物常速
    private float addAccelerateVelocity; //人物加速速度
    private float decAccelerateVelocity; //人物减速速度
    /// <summary>
    /// Speed that Update steers characterVelocity toward, clamped to maxVelocity on every racing
    /// frame. StartDecelerate can only lower it, and while isDecelerate is set the acceleration
    /// calls leave it alone.
    /// </summary>
    private float targetVelocity; //人物目标速度
    private float maxVelocity; //人物最大速度
    /// <summary>
    /// Speed to return to once a slowdown ends. Boosts accumulate here, and EndDecelerate copies
    /// this value into targetVelocity, raised to at least characterConstantVelocity.
    /// </summary>
    private float maybeVelocity;
    

    /// <summary>
    /// Scratch value for the per-frame speed step in Update; it is reset from characterVelocity at
    /// the start of each racing frame, so other writes to it are overwritten there.
    /// </summary>
    private float transitionVelocity;

    //跳跃速度
    private float jumpOnceSpeed;
    private float jumpTwiceSpeed;

    /// <summary>
    /// Belt strengths: the accelerate value is added through StartAccelerate on entry and taken off
    /// by EndAccelerate on exit; the decelerate value is an absolute target for StartDecelerate.
    /// </summary>
    private float accelerateBeltVelocity;
    private float decelerateBeltVelocity;
    

    //重力
    private float gravity;
    /// <summary>
    /// Per-second movement handed to CharacterController.Move: x comes from EarthChecking, and y
    /// carries jump speed and gravity.
    /// </summary>
    private Vector3 moveDirection;

    /// <summary>
    /// Controller velocity from the previous live frame; Update compares it with the current one to
    /// start and stop the RunFast particles and the exhaust.
    /// </summary>
    protected Vector3 velocityLastFrame;
    /// <summary>
    /// Paired with the current isGrounded value to detect landing and leaving the ground; only
    /// updated on live frames.
    /// </summary>
    private bool groundedLastFrame;
    public StateName currentState;
    public StateStyle stateStyle;
    public HeartStyle heartStyle;

    /// <summary>
    /// Respawn point. TestEarth, the Transform overload of DeathEvent (from revive or nail objects)
    /// and OnDeath set it; DeathTimeWait and ReBorn read it.
    /// </summary>
    private Vector3 positionOfBron;

    private float protectedTime;
    private float deathTime;

    /// <summary>
    /// Percentage of a slow zone's speed loss that the racer avoids; -1 from the attributes becomes
    /// 0. In the blend formula, 0 gives the zone's full slowdown and 100 keeps
    /// characterConstantVelocity.
    /// </summary>
    private float decAvoidVelocityPlus;


    /// <summary>
    /// 相机最深处坐标
    /// </summary>
    private float deepCharacter;

    /// <summary>
    /// Value returned by CharacterAnimation.UpdateRunSpeed on each racing frame.
    /// </summary>
    public float animPlaySpeed;
    /// <summary>
    /// 比赛状态
    /// </summary>
    private bool isRacing;
    /// <summary>
    /// 保护状态
    /// </summary>
    private bool isProtected;
    /// <summary>
    /// 减速状态
    /// </summary>
    private bool isDecelerate;
    /// <summary>
    /// 结束游戏状态
    /// </summary>
    public bool isEndRace;
    /// <summary>
    /// 过关状态,就是到重点后
    /// </summary>
    public bool isCompleteGame;
    /// <summary>
    /// 骑乘状态
    /// </summary>
    public bool isMount;
    /// <summary>
    /// 滑动道具状态
    /// </summary>
    private bool isBelt;
    /// <summary>
    /// 透明状态
    /// </summary>
    private bool isInvisible;
    private bool isOpeningShield;
    /// <summary>
    /// 是否打开重力持续
    /// </summary>
    private bool isOpenGravity;
    /// <summary>
    /// 是否能调整人物位置
    /// </summary>
    private bool isMoveEnable;
    /// <summary>
    /// 结束小游戏是否站在台子上。
    /// </summary>
    public bool isfinal;
    /// <summary>
    /// 即将调整人物的位置动画持续帧
    /// </summary>
    private int moveFrame;
    /// <summary>
    /// 即将调整人物的位置动画速度
    /// </summary>
    private Vector3 moveSpeed;
    /// <summary>
    /// Finishing place; values 1 to 4 choose the podium routine, and UnReachDeal uses it for
    /// spacing. Set by GetRank, by GetRankMessage, or in OnTriggerStay by CharacterMessage.GetRank.
    /// </summary>
    public int rank;
    /// <summary>
    /// Pooled prefab component; DeathTimeWait spawns one for the tracked racer and tweens it to the
    /// respawn point while the camera follows it.
    /// </summary>
    private Reborn soul;
    /// <summary>
    /// Mount prefab component pooled in Initial; mountCurrent is the one spawned instance, parented
    /// under this racer and reused for every mounting.
    /// </summary>
    private MountTools mount;
    Transform mainPlayer;

    /// <summary>
    /// When set, hazards and the Transform overload of DeathEvent skip this racer while it is more
    /// than 8 units left of the main camera; that overload still applies kills released by the main
    /// player.
    /// </summary>
    public bool isAIEffect;
    public bool isPlayer;

    /// <summary>
    /// 是否发动过骑宠攻击
    /// </summary>
    public bool isMountAttack;

    /// <summary>
    /// buff控制
    /// </summary>
    public BuffMgr mBuffMgr;

    /// <summary>
    /// 护盾进行减速的委托
    /// </summary>
    public Action ShieldEvent;

    /// <summary>
    /// Parameterless callback type shared by all of the racer's notifications below, not only
    /// death.
    /// </summary>
    public delegate void DeathAfter();
    /// <summary>
    /// Refresh, CheckState and ThisPlayerGameEnd fire DestoryEvent, HeartEvent and CharacterDeath
    /// together. MountCheck fires whenever the mount takes a hit in the rider's place, and
    /// MountDeath fires on dismount.
    /// </summary>
    public event DeathAfter DestoryEvent;
    public event DeathAfter ReviveEvent;
    public event DeathAfter JumpEvent;
    public event DeathAfter FallDownEvent;
    public event DeathAfter RunEvent;
    public event DeathAfter MountCheck;
    public event DeathAfter MountDeath;
    public event DeathAfter CharacterDeath;
    public event DeathAfter HeartEvent;

    /// <summary>
    /// Flat bonus added to characterConstantVelocity before the SubBuffSpeed multiplier is applied;
    /// see ApplyBuffSpeedChange.
    /// </summary>
    private float addBuffSpeed;
    /// <summary>
    /// buff增减速度
    /// </summary>
    public float AddBuffSpeed
    {
        get
        {
            return addBuffSpeed;
        }
        set
        {
            addBuffSpeed = value;
            // Recomputed on every assignment, so this overwrites any boost or slowdown held in
            // maybeVelocity and targetVelocity.
            ApplyBuffSpeedChange();
        }
    }
    /// <summary>
    /// Multiplier on the buffed speed; it starts at 1, so with no buffs the speed stays at
    /// characterConstantVelocity.
    /// </summary>
    private float subBuffSpeed = 1;
    public float SubBuffSpeed
    {
        get
        {
            return subBuffSpeed;
        }
        set
        {
            subBuffSpeed = value;
            ApplyBuffSpeedChange();
        }
    }
    /// <summary>
    /// Sets both the return speed and the current target straight from the buff values, ignoring
    /// isDecelerate. Example: constant 6, AddBuffSpeed 2 and SubBuffSpeed 0.5 give (6 + 2) * 0.5 =
    /// 4. Any belt or skill boost stored in maybeVelocity is dropped.
    /// </summary>
    public void ApplyBuffSpeedChange()
    {
        maybeVelocity = (characterConstantVelocity + addBuffSpeed) * subBuffSpeed;
        targetVelocity = maybeVelocity;
    }
    /// <summary>
    /// Writing this field directly bypasses the setter, so ShieldEvent does not fire and
    /// isProtected is not recomputed; the code here writes it through ShieldNum.
    /// </summary>
    public int shieldNum;
    /// <summary>
    /// 护盾值
    /// </summary>
    public int ShieldNum
    {
        get
        {
            return shieldNum;
        }
        set
        {
            // ShieldEvent fires only when the count drops by exactly one: 2 to 1 fires it, 2 to 0
            // or 0 to 0 does not. It runs before the new value is stored, so handlers still see
            // the old count.
            if (value == shieldNum - 1)
            {
                if (ShieldEvent != null)
                {
                    ShieldEvent();
                }
            }
            shieldNum = value;
            // Negative counts are floored at 0, so decrementing an empty shield leaves it at 0.
            if (shieldNum < 0)
            {
                shieldNum = 0;
            }
            ApplyBuffShieldChange();
        }
    }
    /// <summary>
    /// Protection follows the shield count alone, so writing ShieldNum while it is zero also clears
    /// protection that ProtectedTimeWait or Refresh granted.
    /// </summary>
    public void ApplyBuffShieldChange()
    {
        if (shieldNum > 0)
        {
            isProtected = true;
        }
        else
        {
            isProtected = false;
        }
    }
    /// <summary>
    /// Input locks set by ApplyBuffOperateChange: false blocks JumpTwice, JumpOnce, or skill button
    /// 1 or 2 in ReleaseSkill. Initial re-enables all four.
    /// </summary>
    bool jumpTwoFlag = true;
    bool jumpOneFlag = true;
    bool skillTwoFlag = true;
    bool skillOneFlag = true;

    private System.Diagnostics.Stopwatch sw;
    private MountTools mountCurrent;
    private float heartTick;
    /// <summary>
    /// Set on every OnTriggerStay step inside a glue, shit or decemagic zone; WaitGlueLevel clears
    /// it and checks it again 0.2 s later to tell whether the racer is still in a slow zone.
    /// </summary>
    private bool isTriggerGlue;
    /// <summary>
    /// Delay that the animation deaths pass to WaitDeath. DeathEvent updates it only when given a
    /// non-zero waitTime, so a later call without one reuses the last value.
    /// </summary>
    private float waitTimeDeath;
    /// <summary>
    /// 1 after a normal or short jump, 3 after HighJump, 2 after the second jump; JumpTwice reads
    /// it to hold back the second jump after a high jump.
    /// </summary>
    private int jumpStyle;
    public Transform woolReleaser;

    /// <summary>
    /// Called with false to apply a lock and true to lift it; operate types not listed are ignored.
    /// </summary>
    public void ApplyBuffOperateChange(OperateType operateType, bool value)
    {
        switch (operateType)
        {
            case OperateType.JUMPTWO:
                jumpTwoFlag = value;
                break;
            case OperateType.JUMPONE:
                jumpOneFlag = value;
                break;
            case OperateType.SKILLONE:
                skillOneFlag = value;
                break;
            case OperateType.SKILLTWO:
                skillTwoFlag = value;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        // A BuffMgr assigned before Start is kept; otherwise one is created and bound to this
        // racer.
        if (mBuffMgr == null)
        {
            mBuffMgr = new BuffMgr(this);
        }
        moveDirection = Vector3.zero;
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();
        characterAnim = new CharacterNormalAnim();
        characterAnimation = GetComponent<CharacterAnimation>();
        // Resets the run animation speed before any racing frame calls UpdateRunSpeed.
        characterAnimation.UpdateRunSpeed(1, 1f);
        sw = new System.Diagnostics.Stopwatch();
        // InitPool and Initial read characterAttribute, so they run after the component lookups.
        // The state machine is built next and registration comes last, so messages routed through
        // EntityManager always find a machine.
        InitPool();
        Initial();
        SetID(characterAttribute.characterID);

        m_pStateMachine = new StateMachine<Character>(this);
        // The racer waits in the ready state until GameManager's StartRun event calls StartRun.
        m_pStateMachine.SetCurrentState(Character_ReadyState.Instance());
        m_pStateMachine.SetGlobalStateState(Character_GloballState.Instance());
        EntityManager.Instance().RegisterEntity(this);
    }

    /// <summary>
    /// Loads the ragdoll prefab named after roleID (or after npc when roleID is Null), creates its
    /// pool and spawns one dressed copy at x -20. It then does the same for the soul prefab, which
    /// DeathTimeWait spawns from later.
    /// </summary>
    void InitPool()
    {
        GameObject obj = new GameObject();

        if (characterAttribute.roleID != BaseCharacterID.Null) obj = Resources.Load("Ragdoll/Body/" + characterAttribute.roleID) as GameObject;
        else if (characterAttribute.npc != NPCID.Null) obj = Resources.Load("Ragdoll/Body/" + characterAttribute.npc) as GameObject;

        characterRagdoll = obj.GetComponent<CharacterRagdoll>();
        characterRagdoll.CreatePool();
        CharacterRagdoll _ragdoll = characterRagdoll.Spawn(new Vector3(-20, 0, 0));
        _ragdoll.clothID = characterAttribute.clothID;
        _ragdoll.faceAccessoryID = characterAttribute.faceAccessoryID;
        _ragdoll.headAccessoryID = characterAttribute.headAccessoryID;
        _ragdoll.Initialize();

        GameObject bron = Resources.Load("Soul") as GameObject;
        soul = bron.GetComponent<Reborn>();
        soul.CreatePool();
        soul.Spawn(new Vector3(-20, 0, 0));

        // Formats positions as strings for the network payloads.
        tomatoTools = KBEMgr.Instance.tomato;
    }

    /// <summary>
    /// Subscribes to GameManager, copies tuning values from CharacterMessage and
    /// characterAttribute, and resets every flag and speed to a standing start. It also spawns the
    /// mount and any exhaust, and clears shields and input locks.
    /// </summary>
    private void Initial()
    {
        /// <summary>
        /// 绑定数据
        /// </summary>

        GameManager.intance.StartRun += StartRun;
        // KillMyself receives area kills broadcast by GameManager and filters them by distance and
        // releaser.
        GameManager.intance.DeathSelf += KillMyself;


        stateStyle = StateStyle.Normal;
        heartStyle = HeartStyle.Null;

        jumpOnceSpeed = CharacterMessage.intance.jumpOnceSpeed;
        jumpTwiceSpeed = CharacterMessage.intance.jumpTwiceSpeed;

        gravity = CharacterMessage.intance.gravity;

        mountBean = characterAttribute.mountBean;

        characterConstantVelocity = characterAttribute.velocity;
        maxVelocity = characterAttribute.maxVelocity;
        addAccelerateVelocity = characterAttribute.addAccelerateVelocity;
        decAccelerateVelocity = characterAttribute.decAccelerateVelocity;
        protectedTime = characterAttribute.invincibleTime;
        deathTime = characterAttribute.deathTime;

        accelerateBeltVelocity = characterAttribute.accelerateBeltVelocity;
        decelerateBeltVelocity = characterAttribute.decelerateBeltVelocity;

        mountID = characterAttribute.mountID;

        decAvoidVelocityPlus = characterAttribute.decAvoidVelocityPlus;
        // -1 is mapped to 0, which makes the glue and egg formulas apply the zone's full slowdown.
        if (decAvoidVelocityPlus == -1)
        {
            decAvoidVelocityPlus = 0;
        }

        characterVelocity = 0;
        maybeVelocity = 0;
        targetVelocity = 0;

        transitionVelocity = characterVelocity;
        maybeVelocity = characterVelocity;

        // The starting z is kept as the racer's fixed depth; Update and the finish code force the
        // position back to it.
        deepCharacter = CacheTransform.position.z;
        positionOfBron = Vector3.zero;

        velocityLastFrame = Vector3.zero;
        isRacing = false;
        isProtected = false;
        isDecelerate = false;
        isEndRace = false;
        isCompleteGame = false;
        isMount = false;
        isBelt = false;
        // Starts true so the first DeathBegin runs Refresh and hides the body; the animation
        // deaths set it false because they have already run Refresh themselves.
        isInvisible = true;

        isOpenGravity = false;

        isMoveEnable = false;

        isfinal = false;

        moveFrame = 0;
        moveSpeed = Vector3.zero;


        isAIEffect = false;
        isMountAttack = false;

        mainPlayer = CharacterAttributeOfMainPlayer.instance.mainPlayer;


        // The mount prefab is loaded by the MOUNTID name and pooled; one instance is spawned and
        // parented under this racer, and ReleaseMount only calls Initial on it.
        GameObject mo = Resources.Load("Mount/" + mountID.ToString()) as GameObject;
        mount = mo.GetComponent<MountTools>();
        mount.CreatePool();
        mountCurrent = mount.Spawn(new Vector3(-20, 0, 0));
        mountCurrent.transform.parent = CacheTransform;
        mountCurrent.mountData = mountBean;
        mountCurrent.skillLevel = characterAttribute.mountSkillLevel;

        // With no exhaust accessory, exhaust stays unset; every later tail branch checks GetTail()
        // != null first.
        if (characterAttribute.exhaustAccessoryID != ExhaustAccessoryID.Null)
        {
            exhaust = Instantiate(ResourceLoading.GetInstance().Exhausts[characterAttribute.exhaustAccessoryID]) as ParticleSystem;
            exhaust.transform.parent = CacheTransform.FindChild("RunSmoke");
            exhaust.transform.localPosition = Singleton<LoadingResources>.Instance.costumeExhaustData[characterAttribute.exhaustAccessoryID].inital_pos;
            exhaust.transform.localScale = new Vector3(1, 1, 1);
            exhaustJumpAppear = Singleton<LoadingResources>.Instance.costumeExhaustData[characterAttribute.exhaustAccessoryID].appear;
            // Sets the starting look: moved to local z -15 and stopped, or activated at local z
            // 0.2 and playing.
            if (!exhaustJumpAppear)
            {
                GetTail().transform.SetLocalZ(-15);
                GetTail().Stop();
            }
            else
            {
                GetTail().gameObject.SetActive(true);
                GetTail().transform.SetLocalZ(0.2f);
                GetTail().Play();
            }
        }

        characterController.enabled = true;

        // Goes through the setter so that isProtected is recomputed, which clears it.
        ShieldNum = 0;


        jumpTwoFlag = true;
        jumpOneFlag = true;
        skillTwoFlag = true;
        skillOneFlag = true;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    void Update()
    {
        // Read before this frame's Move, so both values describe the previous move; the live
        // branch stores them as last-frame values at its end.
        Vector3 velocity = characterController.velocity;
        bool currentGrounded = characterController.isGrounded;
        // Dead racers skip steering, gravity, the state machine and the depth correction, but the
        // isOpenGravity and isMoveEnable blocks below still run; that is what lets Slip move a
        // stunned racer.
        if (currentState != StateName.DeathState)
        {
            if (isRacing)
            {
                ///减速速度
                if (targetVelocity > maxVelocity)
                {
                    targetVelocity = maxVelocity;
                }
                // Steps from the current speed toward the target. Going up, it rises by
                // addAccelerateVelocity per second; going down, by decAccelerateVelocity during a
                // slowdown, otherwise at 0.3 of the acceleration rate. Example: speed 4, target 6,
                // rate 5 and a 0.02 s frame give 4.1.
                transitionVelocity = characterVelocity;
                ///加速
                if (characterVelocity < targetVelocity)
                {
                    transitionVelocity += addAccelerateVelocity * Time.deltaTime;
                    if (isDecelerate)
                    {
                        // During a slowdown a rise is not eased: a target above the current speed,
                        // such as after a stun, is reached in one frame.
                        transitionVelocity = targetVelocity;
                    }
                }
                else if (characterVelocity > targetVelocity)
                {
                    if (isDecelerate)
                    {
                        transitionVelocity -= decAccelerateVelocity * Time.deltaTime;
                    }
                    else
                    {
                        // Easing down from a boost is gentler: with rate 5 and a 0.02 s frame,
                        // speed falls 0.03 per frame. The step is not clamped, so it can pass the
                        // target by one step; the opposite branch then moves it back the next
                        // frame.
                        transitionVelocity -= 0.3f * addAccelerateVelocity * Time.deltaTime;
                    }
                }
                characterVelocity = transitionVelocity;

                // EarthChecking scales the speed by the slope under the racer; the whole vector,
                // vertical speed included, is then passed through the racer's TransformDirection.
                moveDirection.x = EarthChecking();
                moveDirection = CacheTransform.TransformDirection(moveDirection);
                // The run animation follows the speed until it is 3 above constant; anything
                // faster plays as constant + 4. With constant 6, speed 8 passes 8, and speed 9.5
                // passes 10.
                if (characterVelocity - characterConstantVelocity < 3)
                {
                    animPlaySpeed = characterAnimation.UpdateRunSpeed(characterVelocity, characterConstantVelocity - 1);//人物跑步速度
                }
                else
                {
                    animPlaySpeed = characterAnimation.UpdateRunSpeed(characterConstantVelocity + 4, characterConstantVelocity - 1);
                }
            }
            
            ///重力系统
            if (!isfinal)
            {
                // Gravity stops once a podium routine sets isfinal. On the ground, y is held near
                // -5 to keep the controller pressed down; in the air, it keeps falling until it
                // passes -20, which acts as terminal speed.
                if (currentGrounded)
                {
                    if (moveDirection.y >= -5)
                    {
                        moveDirection.y -= gravity * Time.deltaTime;
                    }
                    else
                    {
                        moveDirection.y = -5;
                    }
                }
                else
                {
                    if (moveDirection.y >= -20)
                    {
                        moveDirection.y -= gravity * Time.deltaTime;
                    }
                }
                characterController.Move(moveDirection * Time.deltaTime);
            }
            ///状态机

            if (!isCompleteGame && isRacing)
            {
                ///人物动作判断，从跳跃到着地状态;
                if (!groundedLastFrame)
                {
                    // Landing is airborne last frame, grounded now and moving down. The exhaust
                    // restarts and the run state begins. A RUN event with the position is sent for
                    // the local player, or for a non-player racer with negative dbid on the master
                    // client.
                    if (currentGrounded)
                    {
                        if (moveDirection.y < 0)
                        {
                            if(GlobalData.isOpenTX && GetTail() != null)
                            {
                                if(characterAttribute.exhaustAccessoryID == ExhaustAccessoryID.TW1){
                                    GetTail().gameObject.SetActive(true);
                                }
                                GetTail().transform.SetLocalZ(0.2f);
                                GetTail().Play();
                            }
                            m_pStateMachine.SetCurrentState(Character_RunState.Instance());
                            if (RunEvent != null)
                            {
                                RunEvent();
                            }

                            if (isPlayer)
                            {
                                KBEMgr.Instance.reqTriggerEvent((int)TriggerType.RUN, (int)characterAttribute.dbid, 1, tomatoTools.PosToString(CacheTransform.position));
                            }
                            else
                            {
                                if (characterAttribute.dbid < 0)
                                {
                                    if (KBEMgr.Instance.PVPSystem.IsMaster())
                                    {
                                        KBEMgr.Instance.reqTriggerEvent((int)TriggerType.RUN, (int)characterAttribute.dbid, 1, tomatoTools.PosToString(CacheTransform.position));
                                    }
                                }
                            }
                        }
                    }
                }

                else
                {
                    ///人物动作判断，从着地逃出的跳跃状态;
                    if (groundedLastFrame && !currentGrounded)
                    {
                        // On leaving the ground, the exhaust is stopped unless it is set to show
                        // in the air. Leaving with y below 0 means going off an edge, since jumps
                        // set a positive y; this enters the down state and resets y to 0 so the
                        // fall starts from rest.
                        if(GlobalData.isOpenTX && GetTail() != null){
                            if(!exhaustJumpAppear){
                                GetTail().transform.SetLocalZ(-15);
                                GetTail().Stop();
                                if(characterAttribute.exhaustAccessoryID == ExhaustAccessoryID.TW1){
                                    GetTail().gameObject.SetActive(false);
                                }
                            }
                            
                        }

                        if (moveDirection.y < 0)
                        {
                            m_pStateMachine.SetCurrentState(Character_DownState.Instance());
                            if (FallDownEvent != null)
                            {
                                FallDownEvent();
                            }
                            moveDirection.y = 0;
                        }
                    }
                }

                ///人物跳跃时尾气Particle System关闭
                if (velocity.x == 0 && velocityLastFrame.x > 0)
                {
                    // When horizontal speed drops to exactly 0 from forward motion, and the racer
                    // was grounded last frame, the exhaust stops.
                    if (groundedLastFrame)
                    {
                        if (GlobalData.isOpenTX && GetTail() != null)
                        {
                            if (!exhaustJumpAppear)
                            {
                                GetTail().transform.SetLocalZ(-15);
                                GetTail().Stop();
                            }
                        }
                    }
                }
            }
            ///粒子系统
            if (velocityLastFrame.x < 6.5f && velocity.x >= 6.5f)
            {
                // RunFast starts on the frame the controller's x speed crosses up through 6.5 and
                // stops when it crosses back down, so it is not restarted every frame.
                CacheTransform.FindChild("RunFast").GetComponent<ParticleSystem>().Play();
            }
            if (velocity.x < 6.5f && velocityLastFrame.x >= 6.5f)
            {
                CacheTransform.FindChild("RunFast").GetComponent<ParticleSystem>().Stop();
            }

            // The state machine runs after this frame's Move.
            m_pStateMachine.SMUpdate();

            ///修正主角Z坐标位置
            CacheTransform.position = new Vector3(CacheTransform.position.x, CacheTransform.position.y, deepCharacter);
            // Only stored on live frames, so the first live frame after a death compares against
            // values from before it.
            velocityLastFrame = velocity;
            groundedLastFrame = currentGrounded;

            if (Input.GetKeyDown(KeyCode.S) && characterAttribute.characterID == 1)
            {
                ReleaseSkill(6);
            }
        }
        // Extra gravity pass switched on by a grounded bad egg; it runs even while the racer is
        // marked dead, and it switches itself off after the first Move that ends grounded.
        if (isOpenGravity)
        {
            if (currentGrounded)
            {
                if (moveDirection.y >= -5)
                {
                    moveDirection.y -= gravity * Time.deltaTime;
                }
                else
                {
                    moveDirection.y = -5;
                }
            }
            else
            {
                if (moveDirection.y >= -20)
                {
                    moveDirection.y -= gravity * Time.deltaTime;
                }
            }
            characterController.Move(moveDirection * Time.deltaTime);
            if (characterController.isGrounded)
            {
                isOpenGravity = false;
            }
        }
        // Scripted move for Slip: moveSpeed, scaled by each frame's deltaTime, is applied for
        // moveFrame frames (25 from Slip), and the flag clears itself when the count runs out.
        if (isMoveEnable)
        {
            if (moveFrame > 0)
            {
                moveFrame--;
                characterController.Move(moveSpeed * Time.deltaTime);
            }
            else
            {
                isMoveEnable = false;
            }
        }

        if (Input.GetKeyDown(KeyCode.X) && characterAttribute.characterID == 1)
        {
            moveDirection.x += 2.5f;
            characterVelocity += 2.5f;
            EndAccelerate(2.5f);
            JumpOnce(16);
        }

        if (characterAttribute.characterID == 1)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                ReleaseSkill(1);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                ReleaseSkill(2);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                ReleaseSkill(3);
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                ReleaseSkill(4);
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                ReleaseSkill(5);
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                ReleaseSkill(6);
            }
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                mBuffMgr.AddBuff(null, BuffID.ADDSPEED, 5, "2");
            }
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                mBuffMgr.AddBuff(null, BuffID.SUBSPEED, 5, "0.1");
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                mBuffMgr.AddBuff(null, BuffID.SHIELD, 5, "2");
            }
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
               //操作封锁
                mBuffMgr.AddBuff(this, BuffID.DISABLEJUMPTWO, 3, OperateType.JUMPTWO.ToString());
                mBuffMgr.AddBuff(this, BuffID.DISABLEJUMPONE, 3, OperateType.JUMPONE.ToString());
                mBuffMgr.AddBuff(this, BuffID.DISABLESKILLTWO, 3, OperateType.SKILLTWO.ToString());
                mBuffMgr.AddBuff(this, BuffID.DISABLESKILLONE, 3, OperateType.SKILLONE.ToString());
               
            }
         
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            Heart();
            CacheTransform.position = new Vector3(5 + 4 * characterAttribute.characterID, -1.5f, -1.2f);
        }

        
        // Buff timers are ticked last, on dead frames too.
        mBuffMgr.Update();
    }



    /// <summary>
    /// 和网络同步，当角色掉线后，将角色进行悬空
    /// </summary>
    public void OnDisableConnect()
    {
        // Zeroes every speed, cancels every coroutine on this racer (pending recoveries,
        // protection blink, podium moves) and sets isProtected; nothing here schedules its reset.
        Heart();
        StopAllCoroutines();
        isProtected = true;
        
    }

    /// <summary>
    /// 加速
    /// </summary>
    /// <param name="IncreasingSpeed">速度值</param>
    public void StartAccelerate(float IncreasingSpeed)
    {
        // Boosts stack in maybeVelocity. During a slowdown only the stored value grows, and the
        // boost appears when EndDecelerate copies it into the target. Example: maybe 6 plus a belt
        // of 2 gives a target of 8.
        maybeVelocity += IncreasingSpeed;
        if (!isDecelerate)
        {
            targetVelocity = maybeVelocity;
        }

    }
    /// <summary>
    /// 加速至常速
    /// </summary>
    private void StartAccelerate()
    {
        // Goes back to plain constant speed, dropping stacked boosts; does nothing during a
        // slowdown.
        if (!isDecelerate)
        {
            maybeVelocity = characterConstantVelocity;
            targetVelocity = maybeVelocity;
        }
    }
    /// <summary>
    /// 结束加速
    /// </summary>
    /// <param name="IncreasingSpeed">速度值</param>
    public void EndAccelerate(float IncreasingSpeed)
    {
        // Takes a boost back off without going below constant speed. Example: maybe 10, constant 6
        // and boost 2.5 give 7.5; maybe 7 with the same boost gives 6.
        if (maybeVelocity - characterConstantVelocity >= IncreasingSpeed)
        {
            maybeVelocity -= IncreasingSpeed;
        }
        else
        {
            maybeVelocity = characterConstantVelocity;
        }
        if (!isDecelerate)
        {
            targetVelocity = maybeVelocity;
        }
    }

    /// <summary>
    /// 减速
    /// </summary>
    /// <param name="target">目标速度值</param>
    public void StartDecelerate(float target)
    {
        // Only ever lowers the target, so a gentler slowdown arriving during a harsher one is
        // ignored. The return speed in maybeVelocity is not changed.
        if (target < targetVelocity)
        {
            targetVelocity = target;
            transitionVelocity = characterVelocity;
            isDecelerate = true;
        }

    }
    /// <summary>
    /// 减速更改
    /// </summary>
    /// <param name="value"></param>
    public void StartDecelerateRate(float value)
    {
        // The rate is a fraction of the current target: target 10 with value 0.3 asks for 7, which
        // StartDecelerate accepts because it is lower.
        float target = targetVelocity * (1 - value);
        StartDecelerate(target);
    }

    /// <summary>
    /// 结束减速
    /// </summary>
    public void EndDecelerate()
    {
        // Restores the stored speed, never below constant: maybe 4 with constant 6 gives a target
        // of 6. Any boost stored during the slowdown takes effect here.
        if (maybeVelocity < characterConstantVelocity)
        {
            maybeVelocity = characterConstantVelocity;
        }
        targetVelocity = maybeVelocity;
        isDecelerate = false;
    }

    /// <summary>
    /// Stops the racer by zeroing every speed value, including the stored return speed.
    /// </summary>
    public void Heart()
    {
        targetVelocity = 0;
        maybeVelocity = 0;
        transitionVelocity = 0;
        characterVelocity = 0;
    }

    /// <summary>
    /// Restarts at speed 2 and adds the constant speed to maybeVelocity. After Heart this gives a
    /// target of exactly the constant speed; without Heart it adds on top of what was stored.
    /// During a slowdown the target stays at 2.
    /// </summary>
    public void RetrunHeart()
    {
        characterVelocity = 2;
        transitionVelocity = 2;
        targetVelocity = 2;
        StartAccelerate(characterConstantVelocity);
    }

    #region BindingUnityEvent



    /// <summary>
    /// Removes the GameManager subscriptions added in Initial before the entity bookkeeping is
    /// cleared.
    /// </summary>
    void OnDestroy()
    {
        GameManager.intance.StartRun -= StartRun;
        GameManager.intance.DeathSelf -= KillMyself;
        IDCancle();
        EntityManager.Instance().RemoveAllEntity();
    }

    /// <summary>
    /// Null when the racer has no exhaust accessory.
    /// </summary>
    ParticleSystem GetTail()
    {
        return exhaust;
    }
    #region Event Trigger
    /// <summary>
    /// Replaces the vertical speed with -1, cancelling any upward speed so the racer starts down on
    /// the next frame.
    /// </summary>
    public void HeadDeal()
    {
        moveDirection.y = -1;
    }
    /// <summary>
    /// Contact hazards only affect a racer that is racing, alive and not finished. Without
    /// protection they kill or slow it; with protection, each nail, nut or bad-egg contact uses up
    /// one shield if there is one. Belts, the finish line and revive zones are handled here as
    /// well.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        if (isRacing)
        {
            ///基础死亡
            if (currentState != StateName.DeathState && !isEndRace)
            {
                if (!isProtected)
                {
                    // An AI-effect racer more than 8 units left of the camera ignores these
                    // hazards. With the camera at x 30, a racer at x 21.5 is skipped and one at x
                    // 22 is hit.
                    if (!isAIEffect || !(CacheTransform.position.x < Camera.main.transform.position.x - 8))
                    {
                        if (collision.CompareTag("nail"))
                        {
                            // Goes through the Transform overload of DeathEvent, which reads the
                            // revive point from the nail and picks NailBack or NailFont by which
                            // side the racer is on.
                            DeathEvent(DeathStyle.Nail, null, SkillName.Null, collision.transform);
                        }

                        if (collision.CompareTag("badEgg"))
                        {
                            BadEgg bad = collision.transform.parent.GetComponent<BadEgg>();
                            // An airborne egg slows the racer toward a blended target and restores
                            // speed after the egg's DecelerateTime. A grounded egg, only while
                            // running, enables extra gravity and sends a Slid hurt lasting 1 s
                            // through the network path.
                            if (bad.Check(this.CacheTransform))
                            {
                                if (!bad.IsGround)
                                {
                                    // Blends between the egg's speed and constant speed: decAvoid
                                    // 20, constant 6 and egg speed 2 give 0.2 * 4 + 2 = 2.8.
                                    float target = (decAvoidVelocityPlus / 100) * (characterConstantVelocity - bad.DecelerateSpeed) + bad.DecelerateSpeed;
                                    StartDecelerate(target);
                                    heartStyle = HeartStyle.Glue;
                                    bad.HitCharacter(CacheTransform);
                                    // The timed restore also sets heartStyle back to Null; a
                                    // Refresh before then cancels it along with every other
                                    // coroutine.
                                    StartCoroutine(WaitForEndDecelerate(bad.DecelerateTime));


                                }
                                else
                                {
                                    if (currentState == StateName.RunState)
                                    {
                                        isOpenGravity = true;
                                        Heart_NetWorkDone(HeartStyle.Slid, 1);
                                    }
                                }
                            }
                        }
                        if (collision.CompareTag("nut"))
                        {
                            LadyBugNut obj = collision.gameObject.GetComponent<LadyBugNut>();
                            // Electric stun lasting the nut's time, sent through
                            // Heart_NetWorkDone.
                            Heart_NetWorkDone(HeartStyle.Electric, obj.GetTime);
                        }
                    }
                }
                /// 基础防御
                else
                {
                    if ((collision.CompareTag("nut") || collision.CompareTag("nail") || collision.CompareTag("badEgg")) && shieldNum > 0)
                    {
                        // Decrements through the property so ShieldEvent fires and protection
                        // drops when the last shield goes.
                        ShieldNum--;
                    }

                }
                /// 道具实现
                if (collision.CompareTag("decelerateBlet") && !isBelt)
                {
                    // isBelt allows one belt effect at a time; OnTriggerExit, CheckState or
                    // SetNormalFromMount undoes it. Belts act whether or not the racer is
                    // protected.
                    StartDecelerate(decelerateBeltVelocity);
                    isBelt = true;
                }
                if (collision.CompareTag("accelerateBlet") && !isBelt)
                {
                    StartAccelerate(accelerateBeltVelocity);
                    isBelt = true;
                }
            }
            // Handled for any racer still racing, even a dead or protected one. Racing stops,
            // depth is fixed and the exhaust is put away. Ranks 1 to 3 jump to the matching child
            // marker of the finish trigger, rank 4 stays in place, and other ranks do nothing
            // here.
            if (collision.CompareTag("FinishJump"))
            {
                CacheTransform.position = new Vector3(CacheTransform.position.x, CacheTransform.position.y, deepCharacter);
                isRacing = false;
                if(GlobalData.isOpenTX && GetTail() != null)
                {
                    GetTail().transform.SetLocalZ(-15);
                    GetTail().Stop();
                    if(characterAttribute.exhaustAccessoryID == ExhaustAccessoryID.TW1)
                    {
                        GetTail().gameObject.SetActive(false);
                    }
                }


                // Setting this makes OnTriggerStay ignore later finish contacts, and isfinal stays
                // false until the podium routines set it, so gravity keeps acting on their arc.
                isCompleteGame = true;
                switch (rank)
                {
                    case 1:
                        // Started by method name, with the marker's world position as the landing
                        // point.
                        StartCoroutine("FristRank", collision.transform.FindChild("1").position);
                        break;
                    case 2:
                        StartCoroutine("SecondRank", collision.transform.FindChild("2").position);
                        break;
                    case 3:
                        StartCoroutine("ThirdRank", collision.transform.FindChild("3").position);
                        break;
                    case 4:
                        ForthRank();
                        break;
                    default:
                        break;
                }
            }
        }
        // Checked even when not racing, but the Transform overload of DeathEvent returns at once
        // unless the racer is racing, alive and not finished.
        if (collision.CompareTag("revive"))
        {
            DeathEvent(DeathStyle.FallDown, null, SkillName.Null, collision.transform);
        }


    }
    /// <summary>
    /// OnTriggerStay
    /// </summary>
    /// <param name="collision"></param>
    void OnTriggerStay(Collider collision)
    {

        // Slow zones are reapplied on every physics step inside them. Each step sets isTriggerGlue
        // and asks StartDecelerate for the blended target, which only takes effect if it is lower
        // than the current target.
        if (isRacing)
        {
            if (currentState != StateName.DeathState && !isEndRace)
            {
                if (!isProtected)
                {
                    if (!isAIEffect || !(CacheTransform.position.x < Camera.main.transform.position.x - 8))
                    {
                        /// Glue
                        if (collision.CompareTag("glue"))
                        {
                            Glue glue = collision.transform.GetComponent<Glue>();
                            if (glue.Check(CacheTransform))
                            {
                                isTriggerGlue = true;
                                heartStyle = HeartStyle.Glue;
                                if (currentState == StateName.RunState)
                                {

                                    // The hurt animation plays only from the run state; other
                                    // states keep their own animation while the slowdown applies.
                                    GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, heartStyle);
                                }
                                float target = ((decAvoidVelocityPlus / 100) * (characterConstantVelocity - glue.GetSpeed) + glue.GetSpeed);
                                StartDecelerate(target);
                            }
                        }
                        if (collision.CompareTag("shit"))
                        {
                            CaterpillarShit shit = collision.transform.parent.GetComponent<CaterpillarShit>();
                            if (shit.check(CacheTransform))
                            {
                                isTriggerGlue = true;
                                if (currentState == StateName.RunState)
                                {
                                    GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, heartStyle);
                                }
                                heartStyle = HeartStyle.Glue;
                                float target = ((decAvoidVelocityPlus / 100) * (characterConstantVelocity - shit.GetSpeed) + shit.GetSpeed);
                                StartDecelerate(target);
                            }
                        }
                    }
                }
                else
                {
                    if (collision.CompareTag("shit"))
                    {
                        CaterpillarShit shit = collision.transform.parent.GetComponent<CaterpillarShit>();
                        if (shit.check(CacheTransform))
                        {
                        }
                    }
                }

                // Decemagic also reaches protected racers. Instead of a direct slowdown it adds a
                // 10-second DECEMAGIC buff carrying the zone's subSpeed, which is removed again on
                // exit.
                if (!isAIEffect || !(CacheTransform.position.x < Camera.main.transform.position.x - 8))
                {
                    if (collision.CompareTag("decemagic"))
                    {
                        Decemagic dec = collision.transform.GetComponent<Decemagic>();
                        if (dec.Check(CacheTransform))
                        {
                            isTriggerGlue = true;
                            heartStyle = HeartStyle.Glue;
                            if (currentState == StateName.RunState)
                            {
                                GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, heartStyle);
                            }
                            mBuffMgr.AddBuff(dec.CacheCharacter, BuffID.DECEMAGIC, 10, dec.subSpeed);
                        }
                    }
                }
            }
            /// Finish
            if (collision.CompareTag("FinishJump"))
            {

                // Guarded so the finish runs once; when rank is not 1 to 4, CharacterMessage is
                // asked for it by position.
                if (!isCompleteGame)
                {
                    CacheTransform.position = new Vector3(CacheTransform.position.x, CacheTransform.position.y, deepCharacter);
                    isRacing = false;
                    isCompleteGame = true;
                    if (rank == 1)
                    {
                        StartCoroutine("FristRank");
                    }
                    else if (rank == 2)
                    {
                        StartCoroutine("SecondRank");
                    }
                    else if (rank == 3)
                    {
                        StartCoroutine("ThirdRank");
                    }
                    else if (rank == 4)
                    {
                        ForthRank();
                    }
                    else
                    {
                        rank = CharacterMessage.intance.GetRank(CacheTransform);
                        if (rank == 1)
                        {
                            StartCoroutine("FristRank");
                        }
                        else if (rank == 2)
                        {
                            StartCoroutine("SecondRank");
                        }
                        else if (rank == 3)
                        {
                            StartCoroutine("ThirdRank");
                        }
                        else if (rank == 4)
                        {
                            ForthRank();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// OnTriggerExit
    /// </summary>
    /// <param name="collision"></param>
    void OnTriggerExit(Collider collision)
    {
        // Leaving a slow zone does not restore speed at once; WaitGlueLevel waits 0.2 s, so
        // passing between overlapping zones keeps the slowdown.
        if (isRacing)
        {
            if (currentState != StateName.DeathState && !isEndRace)
            {
                if (!isProtected)
                {
                    if (!isAIEffect || !(CacheTransform.position.x < Camera.main.transform.position.x - 8))
                    {
                        if (collision.CompareTag("glue") && collision.transform.GetComponent<Glue>().Check(CacheTransform))
                        {
                            StartCoroutine("WaitGlueLevel");
                        }
                        if (collision.CompareTag("shit"))
                        {
                            StartCoroutine("WaitGlueLevel");
                        }
                    }
                }
                if (collision.CompareTag("decemagic"))
                {
                    StartCoroutine("WaitGlueLevel");
                    // The decemagic buff is removed whether or not the racer is protected,
                    // matching the way it was added.
                    mBuffMgr.RemoveBuffID(BuffID.DECEMAGIC);
                }
                // Belt exits are handled for protected racers too. The decelerate belt restores
                // speed through IsReviewSpeed, so a tied racer stays slow.
                if (isBelt)
                {
                    if (collision.CompareTag("decelerateBlet"))
                    {
                        IsReviewSpeed();
                        isBelt = false;
                    }
                    if (collision.CompareTag("accelerateBlet"))
                    {
                        EndAccelerate(accelerateBeltVelocity);
                        isBelt = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Clears isTriggerGlue and waits 0.2 s. If an OnTriggerStay in another slow zone sets it
    /// again, nothing is restored; otherwise the run animation, a Null heartStyle and the
    /// pre-slowdown speed come back. Each exit starts its own copy, and all copies check the same
    /// flag.
    /// </summary>
    IEnumerator WaitGlueLevel()
    {
        isTriggerGlue = false;
        yield return new WaitForSeconds(0.2f);
        if (!isTriggerGlue)
        {
            if (currentState == StateName.RunState)
            {
                GetCharacterAnim().SetToRunAnimation(CacheGameObject, true, false);
            }

            heartStyle = HeartStyle.Null;

            /// 修正删除速度
            IsReviewSpeed();
        }
        heartTick = 0;
    }

    #endregion

    #region Getter
    /// <summary>
    /// 没中险，没死亡
    /// </summary>
    /// <returns></returns>
    public bool GetIsNormal()
    {
        // True for any racer that is racing, alive and not finished, protected or not; the two
        // helpers below split that by protection.
        if (GetIsNormalNoProtected() || GetIsNormalProtected())
            return true;
        else
            return false;
    }

    public bool GetIsNormalProtected()
    {
        if (isRacing && currentState != StateName.DeathState && !isEndRace && isProtected)
            return true;
        else
            return false;
    }

    public bool GetIsNormalNoProtected()
    {
        if (isRacing && currentState != StateName.DeathState && !isEndRace && !isProtected)
            return true;
        else
            return false;
    }

    /// <summary>
    /// A tied racer keeps its wool slowdown; SetNormalFromTied ends that instead.
    /// </summary>
    private void IsReviewSpeed()
    {
        if (stateStyle != StateStyle.Tied)
        {
            EndDecelerate();
        }
    }
    /// <summary>
    /// 获取人物状态机
    /// </summary>
    /// <returns></returns>
    public StateMachine<Character> GetFSM() { return m_pStateMachine; }

    /// <summary>
    /// Telegrams go to the current state of the machine created in Start.
    /// </summary>
    public override bool HandleMessage(Telegram telegram)
    {
        return m_pStateMachine.HandleMessage(telegram);
    }
    /// <summary>
    /// 获取人物动画播放
    /// </summary>
    /// <returns></returns>
    public CharacterAnim GetCharacterAnim() { return characterAnim; }
    /// <summary>
    /// 获取人物上一帧速度
    /// </summary>
    /// <returns></returns>
    public Vector3 GetVelocityLastFrame() { return velocityLastFrame; }
    /// <summary>
    /// 获取角色当前速度
    /// </summary>
    /// <returns></returns>
    public float GetVelocityCurrentFrame() { return characterVelocity; }

    /// <summary>
    /// 改变状态
    /// </summary>
    /// <param name="stateName"></param>
    public void ChangeState(StateName stateName)
    {
        // Only records the state enum. The machine's own state is switched separately through
        // SetCurrentState or GetFSM().ChangeState, and the death and stun code also writes
        // currentState directly.
        currentState = stateName;
    }
    #endregion

    #endregion
    #region Event

    /// <summary>
    /// 开始跑步
    /// </summary>
    private void StartRun()
    {
        // Starts at half the constant speed with the constant speed as target. maybeVelocity is 0
        // from Initial, so adding the constant makes it exactly constant; with constant 6 that is
        // speed 3 and target 6.
        m_pStateMachine.SetCurrentState(Character_RunState.Instance());
        characterVelocity = characterConstantVelocity / 2f;
        StartAccelerate(characterConstantVelocity);
        isRacing = true;
        if(GlobalData.isOpenTX && GetTail() != null){
            GetTail().gameObject.SetActive(true);
            GetTail().transform.SetLocalZ(0.2f);
            GetTail().Play();
        }
    }

    /// <summary>
    /// 瞬间出现
    /// </summary>
    private void Revive()
    {
        // Reappears at half speed: maybe is set to half and half is added again, giving a target
        // of the full constant speed unless a slowdown is active.
        m_pStateMachine.SetCurrentState(Character_RunState.Instance());
        characterVelocity = characterConstantVelocity * 0.5f;
        maybeVelocity = characterConstantVelocity * 0.5f;
        moveDirection = new Vector3(characterConstantVelocity * 0.5f, 0, 0);
        StartAccelerate(characterConstantVelocity * 0.5f);
        isRacing = true;
    }


    /// <summary>
    /// 传递角色的排名
    /// </summary>
    /// <param name="dbid"></param>
    public void SetRankMessage(int dbid)
    {
        // Reports the finish as a FINISH room event whose payload is dbid, position, controller
        // velocity and time spent, joined with commas in that order.
        KBEMgr.Instance.reqTriggerRoomEvent((int)TriggerType.FINISH, dbid, 0, "" + dbid + "," + KBEMgr.Instance.tomato.PosToString(CacheTransform.position)
            + "," + KBEMgr.Instance.tomato.PosToString(characterController.velocity)
            + "," + CharacterAttributeOfMainPlayer.instance.GetSpendTime(), -2);
    }
    /// <summary>
    /// 得到角色传入的排名
    /// </summary>
    /// <param name="value"></param>
    public void GetRankMessage(int value, Vector3 pos, Vector3 vec)
    {
        // Applies the synced finish position and reuses the reported velocity as moveDirection,
        // then ends the race for this racer. For the local player it also stores the rank and
        // tells GameManager the race is over.
        CacheTransform.position = pos;
        moveDirection = vec;

        ThisPlayerGameEnd();
        rank = value;
        if (isPlayer)
        {
            CharacterAttributeOfMainPlayer.instance.rank = rank;
            GameManager.intance.OnEnd();
        }
    }
    /// <summary>
    /// 得到角色的排名
    /// </summary>
    /// <param name="value"></param>
    public void GetRank(int value)
    {
        // Stores the rank and notifies CharacterMessage before ending the race for this racer.
        rank = value;
        CharacterMessage.intance.OnArrival();
        ThisPlayerGameEnd();
    }
    public void UnReachDeal()
    {
        // For a racer that never reached the finish: ends its race and places it past the finish,
        // spaced by rank as 22 - 2 * rank. Rank 3 lands 16 units right of the finish and 1.4 below
        // it.
        if (!isEndRace)
        {
            ThisPlayerGameEnd();
            // Find returns null when no object has this path, and reading .transform would then
            // throw.
            Transform final = GameObject.Find("Map/stage/Finish(Clone)").transform;
            CacheTransform.position = new Vector3(final.position.x + (22 - rank * 2), final.position.y - 1.4f, CacheTransform.position.z);

            if (isPlayer)
            {
                CameraMove_zh.Instance.ForceToEnd();
            }
        }
    }
    /// <summary>
    /// Makes the racer finished and protected with no timer to lift it, and fires the same three
    /// notifications as Refresh. It also drops a mount, resets the body mode, hides the name and
    /// sets the target back to constant speed.
    /// </summary>
    private void ThisPlayerGameEnd()
    {
        isProtected = true;
        isEndRace = true;
        if (DestoryEvent != null)
        {
            DestoryEvent();
        }
        if (HeartEvent != null)
        {
            HeartEvent();
        }
        if (CharacterDeath != null)
        {
            CharacterDeath();
        }


        if (isMount)
        {
            // SetNormalFromMount does nothing once isCompleteGame is set; MountDeath is fired here
            // in either case.
            SetNormalFromMount();
            if (MountDeath != null)
            {
                MountDeath();
            }
        }
        SetNormalState();
        CacheTransform.FindChild("People").FindChild("DisplayName").gameObject.SetActive(false);

        targetVelocity = characterConstantVelocity;

        ShowRoleRankInGame.instance.RoleArriveFinish();
    }
    /// <summary>
    /// 地面检测
    /// </summary>
    /// <returns></returns>
    public float EarthChecking()
    {
        // Casts 1 unit down against layer 9 only. On ground tagged earth, the speed is adjusted by
        // the collider's z rotation: from 0 to 180 degrees it is multiplied by the cosine (30
        // degrees gives 0.866 times the speed); above 180 it is divided by it (330 degrees gives
        // about 1.155 times). No hit, or another tag, keeps the speed.
        Ray ray = new Ray(CacheTransform.position, Vector3.down);
        RaycastHit hit;
        LayerMask layer = 1 << 9;
        if (Physics.Raycast(ray, out hit, 1f, layer))
        {
            if (hit.collider.CompareTag("earth"))
            {
                float getZ = hit.collider.transform.eulerAngles.z;
                if (getZ >= 0 && getZ <= 180)
                {
                    return characterVelocity * Mathf.Cos((getZ) * Mathf.PI / 180);
                }
                else if (getZ > 180 && getZ < 360)
                {
                    return characterVelocity / Mathf.Cos((getZ) * Mathf.PI / 180);
                }
            }
        }
        return characterVelocity;
    }

    /// <summary>
    /// 死亡的基础方法
    /// </summary>
    /// <param name="deathstyle">通过网络传来的死亡方法</param>
    public void OnDeath(Vector3 postion, int deathstyle, Vector3 rebornPos, int onlyID, int releaser, int skillName)
    {
        // Network entry for a death. Applies the reported respawn point and position and finds the
        // releaser by characterID among CharacterMessage's racers (the last match wins, null if
        // none). It then runs the death locally without reporting it again.
        positionOfBron = rebornPos;
        CacheTransform.position = postion;
        Transform release = null;
        for (int i = 0; i < CharacterMessage.intance.character.Count; i++)
        {
            if (CharacterMessage.intance.character[i].GetComponent<CharacterAttribute>().characterID == releaser)
            {
                release = CharacterMessage.intance.character[i];
            }
        }
        DoDeath((DeathStyle)deathstyle, onlyID, release, (SkillName)skillName);
    }
    /// <summary>
    /// Sends each DeathStyle to its handler. Nail has no branch; the Transform overload of
    /// DeathEvent turns nails into NailBack or NailFont first. Mine, Boom, Hit, CrashedBlood and
    /// LaunchBack do nothing when onlyID is missing from skillLibrary or its entry is null.
    /// </summary>
    private void DoDeath(DeathStyle deathStyle, int OnlyID = 0, Transform releaser = null, SkillName skillName = SkillName.Null)
    {
        if (deathStyle == DeathStyle.NailBack)
        {
            NailBackDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.NailFont)
        {
            NailFrontDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Fire)
        {
            FireDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Catch)
        {
            CatchDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Sheel)
        {
            SheelDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Quake)
        {
            QuakeDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Mine)
        {
            MineDie(OnlyID, releaser, skillName);
        }
        if (deathStyle == DeathStyle.Boom)
        {
            BoomDie(OnlyID, releaser, skillName);
        }
        if (deathStyle == DeathStyle.Physical)
        {
            PhysicalDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Through)
        {
            ThroughDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Blowfly)
        {
            BlowflyDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Hit)
        {
            HitDie(OnlyID, releaser, skillName);
        }
        if (deathStyle == DeathStyle.CrashedBlood)
        {
            CrashedBlood(OnlyID, releaser, skillName);
        }
        if (deathStyle == DeathStyle.OutScreen)
        {
            OutScreenDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.Smashed)
        {
            SmashedDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.FallDown)
        {
            FallDownDie(releaser, skillName);
        }
        if (deathStyle == DeathStyle.LaunchBack)
        {
            LaunchBackDie(releaser, skillName, OnlyID);
        }
        if (deathStyle == DeathStyle.Kaqiu)
        {
            KaqiuDie(releaser, skillName);
        }
    }
    /// <summary>
    /// 服务器对角色死亡的方法
    /// </summary>
    public void ReceiveServerDeath(DeathStyle deathStyle, Transform releaser, SkillName skillName, int only = 0)
    {
        // cha is the releaser's characterID, or -1 without a releaser. In GameMode and PVPLadder,
        // the local player, or a non-player racer with negative dbid on the master client, sends a
        // DEAD event (position, style, respawn point, onlyID, skill, releaser) and then dies
        // locally; any other racer returns without dying. Other modes die locally at once.
        int cha = -1;
        if (releaser != null)
        {
            cha = releaser.GetComponent<CharacterAttribute>().characterID;
        }
        if (GlobalData.gameModeType == GameModeType.GameMode || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            if (isPlayer)
            {

                KBEMgr.Instance.reqTriggerEvent((int)TriggerType.DEAD, (int)characterAttribute.dbid, 1, tomatoTools.PosToString(CacheTransform.position)
                    + "," + ((int)deathStyle).ToString() + "," + tomatoTools.PosToString(positionOfBron) + "," + only.ToString() + "," + ((int)skillName).ToString()
                    + "," + cha.ToString());
            }
            else
            {
                if (characterAttribute.dbid < 0)
                {
                    if (KBEMgr.Instance.PVPSystem.IsMaster())
                    {
                        KBEMgr.Instance.reqTriggerEvent((int)TriggerType.DEAD, (int)characterAttribute.dbid, 1, tomatoTools.PosToString(CacheTransform.position)
                    + "," + ((int)deathStyle).ToString() + "," + tomatoTools.PosToString(positionOfBron) + "," + only.ToString() + "," + ((int)skillName).ToString()
                    + "," + cha.ToString());
                    }
                    else
                    {
                        return;
                    }

                }
                else
                {
                    return;
                }
            }
        }
        DoDeath(deathStyle, only, releaser, skillName);

    }


    /// <summary>
    /// Plays the bomb effect parented to the racer and despawns it when its animation completes;
    /// after 0.3 s the racer dies as Through.
    /// </summary>
    private void KaqiuDie(Transform releaser, SkillName skillName)
    {
        Transform boomTrans = AssembleModel.Instance.Spawner("KaqiuBombEffect", CacheTransform.position + new Vector3(-0.2f, 0.2f, 0), Quaternion.identity, string.Empty, "prefabs");
        tk2dSpriteAnimator boomEffect = boomTrans.GetComponent<tk2dSpriteAnimator>();
        boomTrans.parent = CacheTransform;
        // The handler clears itself first, so the pooled animator carries no handler when it is
        // reused.
        boomEffect.AnimationCompleted = delegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip animationClip)
        {
            boomEffect.AnimationCompleted = null;
            AssembleModel.Instance.Despawn(boomTrans, "prefabs");
        };
        StartCoroutine(WaitThroughDie(releaser, skillName));
    }
    IEnumerator WaitThroughDie(Transform releaser, SkillName skillName)
    {
        yield return new WaitForSeconds(0.3f);
        ThroughDie(releaser, skillName);
    }

    /// <summary>
    /// The ragdoll deaths share one pattern: a hit sound, a dressed ragdoll spawned at the racer's
    /// position and given a motion, a kill report with releaser and skill, then the death state.
    /// Only the sound, motion vectors and blood names differ between styles.
    /// </summary>
    private void BlowflyDie(Transform releaser, SkillName skillName)
    {
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Hit_5"], CacheTransform.position, 1);
        CharacterRagdoll rag = RagdollTurn();
        rag.FlipInAir(new Vector2(4, 1));


        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }

    private void ThroughDie(Transform releaser, SkillName skillName)
    {
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Hit_1"], CacheTransform.position, 1);
        CharacterRagdoll rag = RagdollTurn();
        rag.ExplodeRagdollWithVelocity("Blood2", 5, new Vector2(1, 4), 1, new Vector3(0, 0, -0.1f));

        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }
    private void PhysicalDie(Transform releaser, SkillName skillName)
    {
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Hit_1"], CacheTransform.position, 1);
        CharacterRagdoll rag = RagdollTurn();
        rag.ExplodeRagdollWithVelocity("Blood2", 5, new Vector2(3, 0), 1, new Vector3(0, 0, -0.1f));

        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }
    private void BoomDie(int OnlyID, Transform releaser, SkillName skillName)
    {
        // The skill object is told it caused damage before the ragdoll bursts with a horizontal
        // push drawn by GetFloatRandom(1, 4).
        if (CharacterMessage.intance.skillLibrary.ContainsKey(OnlyID))
        {
            if (CharacterMessage.intance.skillLibrary[OnlyID] != null)
            {
                CharacterMessage.intance.skillLibrary[OnlyID].GetComponent<SkillManager>().CauseDamage();

                CharacterRagdoll rag = RagdollTurn();
                rag.ExplodeRagdollWithVelocity("Blood2", 10, new Vector2(tomatoTools.GetFloatRandom(1, 4), 4), 1, new Vector3(0, 0, -0.1f));

                CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

                m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
            }
        }
    }

    private void MineDie(int OnlyID, Transform releaser, SkillName skillName)
    {
        if (CharacterMessage.intance.skillLibrary.ContainsKey(OnlyID))
        {
            if (CharacterMessage.intance.skillLibrary[OnlyID] != null)
            {
                CharacterMessage.intance.skillLibrary[OnlyID].GetComponent<SkillManager>().CauseDamage();
                CharacterRagdoll rag = RagdollTurn();
                rag.ExplodeRagdollWithVelocity("Blood3", 4, new Vector2(tomatoTools.GetFloatRandom(-2, 2), tomatoTools.GetFloatRandom(3, 8)), 1, new Vector3(0.1f, 0.72f, -0.1f));
                CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

                m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
            }
        }
    }

    private void QuakeDie(Transform releaser, SkillName skillName)
    {
        CharacterRagdoll rag = RagdollTurn();
        rag.TrippedUp(new Vector2(0, 0.01f));
        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }

    private void SheelDie(Transform releaser, SkillName skillName)
    {
        CharacterRagdoll rag = RagdollTurn();
        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }

    private void CatchDie(Transform releaser, SkillName skillName)
    {
        CharacterRagdoll rag = RagdollTurn();
        rag.Repelled(new Vector2(0, 0));

        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }

    private void FireDie(Transform releaser, SkillName skillName)
    {
        CharacterRagdoll rag = RagdollTurn();
        rag.ReEnqueueHelper();

        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);
        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }
    private void NailFrontDie(Transform releaser, SkillName skillName)
    {
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Hit_5"], CacheTransform.position, 1);
        CharacterRagdoll rag = RagdollTurn();
        rag.Repelled(new Vector2(-2, 2));

        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);
        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }

    private void NailBackDie(Transform releaser, SkillName skillName)
    {
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Hit_5"], CacheTransform.position, 1);
        CharacterRagdoll rag = RagdollTurn();
        rag.Repelled(new Vector2(2, 2));

        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }

    /// <summary>
    /// A fall into a revive zone also kills a mounted racer, because the Transform overload of
    /// DeathEvent handles FallDown before its mount check; MountCheck then lets the mount react.
    /// </summary>
    private void FallDownDie(Transform releaser, SkillName skillName)
    {
        CharacterRagdoll rag = RagdollTurn();
        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

        if (isMount)
        {
            if (MountCheck != null)
            {
                MountCheck();
            }
        }
    }

    private void HitDie(int OnlyID, Transform releaser, SkillName skillName)
    {
        if (CharacterMessage.intance.skillLibrary.ContainsKey(OnlyID))
        {
            if (CharacterMessage.intance.skillLibrary[OnlyID] != null)
            {
                SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Hit_1"], CacheTransform.position, 1);
                CharacterMessage.intance.skillLibrary[OnlyID].GetComponent<SkillManager>().CauseDamage();
                CharacterRagdoll rag = RagdollTurn();
                // The skill object and a blood mark are reparented under the ragdoll's Head so
                // they move with the falling body; the local offsets place them on it.
                CharacterMessage.intance.skillLibrary[OnlyID].transform.parent = rag.transform.FindChild("Head").transform;
                Transform injury = AssembleModel.Instance.Spawner("Blood4", CacheTransform.position + new Vector3(1f, 0, -0.1f), Quaternion.identity, string.Empty, "prefabs");
                injury.parent = rag.transform.FindChild("Head").transform;
                injury.localPosition = new Vector3(-5f, 1, -0.1f);
                Transform flash = AssembleModel.Instance.Spawner("Flash_Hit75", injury.position + new Vector3(1.451f, 0, -1), Quaternion.identity, string.Empty, "prefabs");
                flash.parent = CharacterMessage.intance.skillLibrary[OnlyID].transform;
                flash.localPosition = new Vector3(0.7f, -0.19f, -1f);
                CharacterMessage.intance.skillLibrary[OnlyID].transform.localPosition = new Vector3(-0.87f, 0.96f, -1.2f);

                CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);
                m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
            }
        }
    }

    /// <summary>
    /// Not a ragdoll death. It runs Refresh, marks the racer dead and tells the skill object it
    /// hit. The People body then shrinks to zero while the racer slides to the skill object over
    /// 0.5 s, and WaitFree restores it 2 s later.
    /// </summary>
    private void CrashedBlood(int OnlyID, Transform releaser, SkillName skillName)
    {
        if (CharacterMessage.intance.skillLibrary.ContainsKey(OnlyID))
        {
            if (CharacterMessage.intance.skillLibrary[OnlyID] != null)
            {
                Refresh();
                currentState = StateName.DeathState;
                CharacterMessage.intance.skillLibrary[OnlyID].GetComponent<SkillManager>().CauseDamage();
                iTween.ScaleTo(CacheTransform.FindChild("People").gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.5f, "easetype", iTween.EaseType.linear));
                iTween.MoveTo(CacheGameObject, iTween.Hash("position", CharacterMessage.intance.skillLibrary[OnlyID].transform.position, "time", 0.5f, "easetype", iTween.EaseType.linear));


                CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);

                StartCoroutine("WaitFree", 2f);
            }
        }
    }

    /// <summary>
    /// Animation deaths run Refresh, mark the racer dead directly and play the death animation.
    /// They set isInvisible false so the next DeathBegin skips a second Refresh, report the kill,
    /// and leave WaitDeath to finish after waitTimeDeath.
    /// </summary>
    private void OutScreenDie(Transform releaser, SkillName skillName)
    {
        Refresh();
        currentState = StateName.DeathState;
        GetCharacterAnim().SetAnimationDeath(CacheGameObject, DeathStyle.OutScreen);
        isInvisible = false;
        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);
        StartCoroutine("WaitDeath", waitTimeDeath);

    }

    private void SmashedDie(Transform releaser, SkillName skillName)
    {
        Refresh();
        currentState = StateName.DeathState;
        GetCharacterAnim().SetAnimationDeath(CacheGameObject, DeathStyle.Smashed);
        isInvisible = false;
        CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);
        StartCoroutine("WaitDeath", waitTimeDeath);
    }

    /// <summary>
    /// Same as the other animation deaths, but it first needs the skill object and also lifts the
    /// racer 1.5 units over 1 s.
    /// </summary>
    private void LaunchBackDie(Transform releaser, SkillName skillName, int onlyID)
    {
        if (CharacterMessage.intance.skillLibrary.ContainsKey(onlyID))
        {
            if (CharacterMessage.intance.skillLibrary[onlyID] != null)
            {
                CharacterMessage.intance.skillLibrary[onlyID].GetComponent<SkillManager>().CauseDamage();
                Refresh();
                iTween.MoveAdd(CacheGameObject, iTween.Hash("y", 1.5f, "time", 1, "easetype", iTween.EaseType.linear));
                currentState = StateName.DeathState;
                GetCharacterAnim().SetAnimationDeath(CacheGameObject, DeathStyle.LaunchBack);
                isInvisible = false;
                CharacterAttributeOfMainPlayer.instance.ReceiveKillEventData(releaser, CacheTransform, skillName);
                StartCoroutine("WaitDeath", waitTimeDeath);
            }
        }
    }
    #endregion

    #region other

    /// <summary>
    /// 通常死亡
    /// </summary>
    /// <param name="deathStyle"></param>
    /// <param name="releaser"></param>
    /// <param name="skillName"></param>
    /// <returns></returns>
    public bool DeathEvent(DeathStyle deathStyle, Transform releaser, SkillName skillName, float waitTime = 0, int onlyID = 0)
    {
        // Ordinary kill request. A mount takes the hit and fires MountCheck, returning true. A
        // protected racer uses up one shield instead. Otherwise a respawn point is found and the
        // death is reported and applied. In the absorbed cases, the skill object named by onlyID
        // is told it hit. Every path except the mount case returns false.
        if (isRacing && !isEndRace && currentState != StateName.DeathState)
        {
            ///处于坐骑状态下，玩家所有受到的死亡伤害将抵消
            if (isMount)
            {

                if (MountCheck != null)
                {
                    MountCheck();
                }

                if (onlyID != 0)
                {
                    if (CharacterMessage.intance.skillLibrary.ContainsKey(onlyID))
                    {
                        if (CharacterMessage.intance.skillLibrary[onlyID] != null)
                        {
                            CharacterMessage.intance.skillLibrary[onlyID].GetComponent<SkillManager>().CauseDamage();
                        }
                    }
                }
                return true;
            }

            ///基础死亡
            if (!isProtected)
            {
                ///等待时间
                if (waitTime == 0)
                {
                    // CrashedBlood with no wait keeps the respawn point already set; every other
                    // death first looks for one under the racer.
                    if (deathStyle != DeathStyle.CrashedBlood)
                    {
                        TestEarth();
                    }
                }
                else
                {
                    TestEarth();
                    // The only place waitTimeDeath is set; OutScreen, Smashed and LaunchBack pass
                    // it to WaitDeath.
                    waitTimeDeath = waitTime;
                }
                ReceiveServerDeath(deathStyle, releaser, skillName, onlyID);
            }
            ///基础防御
            else
            {
                if (shieldNum > 0)
                {
                    ShieldNum--;
                }
                if (onlyID != 0)
                {
                    if (CharacterMessage.intance.skillLibrary.ContainsKey(onlyID))
                    {
                        if (CharacterMessage.intance.skillLibrary[onlyID] != null)
                        {
                            CharacterMessage.intance.skillLibrary[onlyID].GetComponent<SkillManager>().CauseDamage();
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Casts 20 units down on layer 9. A nail or revive collider that has GetRevivePosition
    /// supplies its marked point. Earth within 1 unit gives the hit point raised by 1.2. Anything
    /// else, or no hit, uses the current position raised by 0.3.
    /// </summary>
    private void TestEarth()
    {
        Ray ray = new Ray(CacheTransform.position, Vector3.down);
        RaycastHit hit;
        LayerMask layer = 1 << 9;
        if (Physics.Raycast(ray, out hit, 20f, layer))
        {

            if (hit.collider.CompareTag("nail"))
            {
                if (hit.collider.GetComponent<GetRevivePosition>())
                {
                    positionOfBron = hit.collider.GetComponent<GetRevivePosition>().getPosition.transform.position;
                    return;
                }
            }
            if (hit.collider.CompareTag("revive"))
            {
                if (hit.collider.GetComponent<GetRevivePosition>())
                {
                    positionOfBron = hit.collider.GetComponent<GetRevivePosition>().getPosition.transform.position;
                    return;
                }
            }
            if (hit.collider.CompareTag("earth"))
            {
                if (hit.distance < 1)
                {
                    positionOfBron = hit.point + new Vector3(0, 1.2f, 0);
                    return;
                }
            }
        }
        positionOfBron = CacheTransform.position + new Vector3(0, 0.3f, 0);
    }


    /// <summary>
    /// Area kill from GameManager.DeathSelf. The releaser itself and finished racers are skipped,
    /// and x must be within range of the centre. Sheel also needs y within 1; Fire needs the racer
    /// from just under 1 below to range above the centre. With range 3 and centre (10, 2), a racer
    /// at (12, 4) is hit by Fire but not by Sheel.
    /// </summary>
    void KillMyself(Transform value, Vector3 distance, float range, DeathStyle deathStyle, SkillName skillName)
    {
        if (CacheTransform != value)
        {
            if (!isCompleteGame)
            {
                if (distance.x - CacheTransform.position.x <= range)
                {
                    if (distance.x - CacheTransform.position.x >= -range)
                    {
                        if (deathStyle == DeathStyle.Sheel)
                        {
                            if (distance.y - CacheTransform.position.y <= 1)
                            {
                                if (distance.y - CacheTransform.position.y >= -1)
                                {
                                    DeathEvent(deathStyle, value, skillName);
                                }
                            }
                        }
                        else if (deathStyle == DeathStyle.Fire)
                        {
                            if (CacheTransform.position.y - distance.y <= range)
                            {
                                if (CacheTransform.position.y - distance.y > -1)
                                {
                                    DeathEvent(deathStyle, value, skillName);
                                }
                            }
                        }
                        else
                        {
                            DeathEvent(deathStyle, value, skillName);
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// 开启布娃娃
    /// </summary>
    /// <returns></returns>
    private CharacterRagdoll RagdollTurn()
    {
        // Spawns from the pool created in InitPool and copies the racer's clothing IDs onto it
        // before calling Initialize.
        CharacterRagdoll _ragdoll = characterRagdoll.Spawn(CacheTransform.position);
        _ragdoll.clothID = characterAttribute.clothID;
        _ragdoll.faceAccessoryID = characterAttribute.faceAccessoryID;
        _ragdoll.headAccessoryID = characterAttribute.headAccessoryID;
        _ragdoll.Initialize();
        return _ragdoll;
    }
    /// <summary>
    /// 即死
    /// </summary>
    /// <param name="deathStyle"></param>
    /// <param name="releaser"></param>
    /// <param name="skillName"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool DeathEvent(DeathStyle deathStyle, Transform releaser, SkillName skillName, Transform value)
    {
        // Instant kill from a contact object. FallDown takes the zone's revive point and skips the
        // mount and protection checks. Other styles are absorbed by a mount, which also destroys
        // the object unless it is a nail. Unprotected nails report NailBack when the racer is left
        // of the nail, NailFont otherwise. Returns false when protected, skipped as off-screen AI
        // or not racing; other unprotected styles return true without acting.
        if (!isEndRace && currentState != StateName.DeathState && isRacing)
        {
            if (deathStyle == DeathStyle.FallDown)
            {
                // Requires a GetRevivePosition on the zone object; TestEarth is not consulted
                // here.
                positionOfBron = value.GetComponent<GetRevivePosition>().getPosition.transform.position;
                ReceiveServerDeath(DeathStyle.FallDown, releaser, skillName);
                return true;
            }

            if (isMount)
            {
                if (MountCheck != null)
                {
                    MountCheck();
                }
                if (deathStyle != DeathStyle.Nail)
                {
                    Destroy(value.gameObject);
                }

                return true;
            }

            if (!isProtected)
            {
                if(isAIEffect)
                {
                    if(releaser != mainPlayer)
                    {
                        // Off-screen here means more than 8 units left of the main camera.
                        if(transform.position.x < (Camera.main.transform.position.x - 8)){
                            return false;
                        }
                    }
                }
                
                switch (deathStyle)
                {
                    case DeathStyle.Nail:

                        positionOfBron = value.GetComponent<GetRevivePosition>().getPosition.transform.position;
                        if (transform.position.x < value.position.x)
                        {
                            ReceiveServerDeath(DeathStyle.NailBack, releaser, skillName);
                        }
                        else
                        {
                            ReceiveServerDeath(DeathStyle.NailFont, releaser, skillName);
                        }
                        break;
                    default:
                        break;
                }
                return true;
            }

        }
        return false;
    }






    #region courtine

    /// <summary>
    /// 等待刷新
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitFree(float time)
    {
        // Runs after CrashedBlood. It restores the People scale, restarts at half speed heading
        // for constant speed and fires ReviveEvent. Protection drops at once with no blink period,
        // and the down state begins wherever the tween left the racer.
        yield return new WaitForSeconds(time);
        CacheTransform.FindChild("People").localScale = new Vector3(1, 1, 1);
        isDecelerate = false;
        moveDirection.y = 0;
        characterVelocity = characterConstantVelocity / 2f;
        targetVelocity = 0;
        maybeVelocity = 0;
        transitionVelocity = 0;
        StartAccelerate(characterConstantVelocity);
        if (ReviveEvent != null)
        {
            ReviveEvent();
        }
        isProtected = false;
        m_pStateMachine.SetCurrentState(Character_DownState.Instance());

    }

    /// <summary>
    /// 执行基础
    /// </summary>
    public void DeathBegin()
    {
        // Refresh and hiding run only if no animation death has already done them; isInvisible is
        // then reset for the next death, and the respawn timer starts.
        if (isInvisible == true)
        {

            Refresh();
            GetComponent<CharacterAnimation>().SetCharacterOpacity(0);            
        }

        isInvisible = true;
        StartCoroutine(DeathTimeWait());
    }



    private void Refresh()
    {
        // Common reset at death. It puts the exhaust away, fires DestoryEvent, HeartEvent and
        // CharacterDeath, and cancels every coroutine on this racer. It then zeroes the target
        // speeds and status, leaves the racer protected and makes the name text fully transparent;
        // characterVelocity is not changed.
        if(GlobalData.isOpenTX && GetTail() != null){
           GetTail().transform.SetLocalZ(-15);
           GetTail().Stop();
            if(characterAttribute.exhaustAccessoryID == ExhaustAccessoryID.TW1){
                GetTail().gameObject.SetActive(false);
            }
        }

        if (DestoryEvent != null)
        {
            DestoryEvent();
        }
        if (HeartEvent != null)
        {
            HeartEvent();
        }
        if (CharacterDeath != null)
        {
            CharacterDeath();
        }

        // Any timer a caller needs has to be started after this point, as CrashedBlood and the
        // animation deaths do.
        StopAllCoroutines();
        characterController.Move(Vector3.zero);
        targetVelocity = 0;
        maybeVelocity = 0;
        transitionVelocity = 0;
        isDecelerate = false;
        isProtected = true;
        isTriggerGlue = false;
        heartStyle = HeartStyle.Null;
        stateStyle = StateStyle.Normal;
        characterAnim = new CharacterNormalAnim();
        CacheTransform.FindChild("People").FindChild("DisplayName").GetComponent<TextMesh>().color = new Color(1, 0, 0, 0);
    }

    private void HurteEvent(int value)
    {
        characterAnim = new CharacterNormalAnim();
    }
    /// <summary>
    /// 光蛋动画,服务器专门调动
    /// </summary>
    public void ReBorn()
    {
        // Respawns at positionOfBron on the fixed depth with all speeds cleared. It heads for
        // constant speed under protectedTime seconds of protection, fires ReviveEvent, restarts
        // the exhaust and enters the down state. Reached from DeathTimeWait outside the networked
        // modes, and from OnReBorn.
        characterAnim = new CharacterNormalAnim();
        Debug.Log("ReBorn");
        GetCharacterAnim().SetToRunAnimation(CacheGameObject, false, true);
        GetComponent<CharacterAnimation>().SetCharacterOpacity(1);
        CacheTransform.position = new Vector3(positionOfBron.x, positionOfBron.y, deepCharacter);
        moveDirection.y = 0;
        characterVelocity = 0;
        targetVelocity = 0;
        maybeVelocity = 0;
        transitionVelocity = 0;
        isDecelerate = false;
        StartCoroutine("ProtectedTimeWait", protectedTime);
        StartAccelerate(characterConstantVelocity);
        if (ReviveEvent != null)
        {
            ReviveEvent();
        }
        if(GlobalData.isOpenTX && GetTail() != null){
            GetTail().transform.SetLocalZ(0.2f);
            GetTail().Play();
            if(characterAttribute.exhaustAccessoryID == ExhaustAccessoryID.TW1)
            {
                GetTail().gameObject.SetActive(true);
            }
        }
        m_pStateMachine.SetCurrentState(Character_DownState.Instance());

    }

    /// <summary>
    /// Adds a 2.5 burst to both the move vector and the current speed, then lowers the stored speed
    /// by 2.5 so Update eases the burst away. With speed 6, maybe 6 and constant 6, the result is
    /// speed 8.5 and target 6. jumpStyle is set after JumpOnce, which sets it to 1, and the burst
    /// is applied even when the jump is locked.
    /// </summary>
    public void HighJump()
    {
        moveDirection.x += 2.5f;
        characterVelocity += 2.5f;
        EndAccelerate(2.5f);
        JumpOnce(16);
        jumpStyle = 3;
    }

    /// <summary>
    /// Same pattern with a burst of 1 and jump speed 13; jumpStyle is left at 1 by JumpOnce.
    /// </summary>
    public void ShortJump()
    {
        moveDirection.x += 1;
        characterVelocity += 1;
        EndAccelerate(1);
        JumpOnce(13);
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    public void JumpOnce(float jumpSpeed = 0)
    {
        // A locked jump returns before anything else, and 0 means use the configured
        // jumpOnceSpeed. Dead racers are ignored, and mounted racers fire JumpEvent.
        if(!jumpOneFlag)
            return ;
        if(jumpSpeed==0)
            jumpSpeed = jumpOnceSpeed;
        if (currentState != StateName.DeathState)
        {
            m_pStateMachine.SetCurrentState(Character_JumpOneState.Instance());
            moveDirection.y = jumpSpeed;
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["CharacterJump"], CacheTransform.position, 1);

            if (isMount)
            {
                if (JumpEvent != null)
                {
                    JumpEvent();
                }
            }
            jumpStyle = 1;
        }
    }

    public void JumpTwice()
    {

        // Blocked while already in the second-jump state or dead. After a high jump, it waits
        // until the controller's upward speed is 6 or less, so the second jump can only start once
        // the climb has slowed.
        if(!jumpTwoFlag)
            return ;
        {
            if (currentState != StateName.JumpTwiceState && currentState != StateName.DeathState)
            {
                if (jumpStyle == 3)
                {
                    if (characterController.velocity.y <= 6)
                    {
                        Jump_2();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    Jump_2();
                }
            }
        }
    }

    /// <summary>
    /// Mounted racers fire JumpEvent; unmounted ones spawn the JumpAnim effect just below and
    /// behind the racer.
    /// </summary>
    private void Jump_2()
    {
        m_pStateMachine.SetCurrentState(Character_JumpTwoState.Instance());
        moveDirection.y = jumpTwiceSpeed;
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["CharacterJump"], CacheTransform.position, 1);
        if (isMount)
        {
            if (JumpEvent != null)
            {
                JumpEvent();
            }
        }
        else
        {
            AssembleModel.Instance.Spawner("JumpAnim", CacheTransform.position - new Vector3(0.3f, 0.3f, 0), Quaternion.identity, string.Empty, "prefabs");
        }
        jumpStyle = 2;
    }

    #region SkillRelease
    /// <summary>
    /// Slows the racer toward 1 if that is below the current target, with the glue hurt animation
    /// while running; the End method restores speed unless the racer is tied.
    /// </summary>
    public void SkillBtnDecelerationStart()
    {
        if (isRacing && currentState != StateName.DeathState && !isEndRace)
        {
            StartDecelerate(1);
            heartStyle = HeartStyle.Glue;
            if (currentState == StateName.RunState)
            {

                GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, heartStyle);
            }
        }
    }
    public void SkillBtnDecelerationEnd()
    {
        if (isRacing && currentState != StateName.DeathState && !isEndRace)
        {

            if (currentState == StateName.RunState)
            {
                GetCharacterAnim().SetToRunAnimation(CacheGameObject, true, false);
            }
            heartStyle = HeartStyle.Null;

            IsReviewSpeed();
        }
    }

    public bool ReleaseSkill(int skillID, int buttonID = 1)
    {
        Debug.Log("SkillRelease4");
        // && binds tighter than ||: button 1 is blocked by skillOneFlag, button 2 by skillTwoFlag,
        // and any other button by neither.
        if (buttonID == 1 && !skillOneFlag || buttonID == 2 && !skillTwoFlag)
        {
                Debug.Log("SkillRelease7");
                return false;
        }
        if (currentState != StateName.DeathState)
        {
            Debug.Log("SkillRelease8");

            // No skill while any hurt is active, and the sprite helper must allow skills unless
            // the racer is mounted.
            if (heartStyle == HeartStyle.Null)
            {
                Debug.Log("SkillRelease9");
                if (GetComponent<CharacterSpriteAnimationHelperLWF>().GetSkillEnable() || isMount)
                {
                    Debug.Log("SkillRelease10");
                    // Dispatches by roleID and then by npc, for each one that is not Null; either
                    // way the result is true.
                    if (characterAttribute.roleID != BaseCharacterID.Null)
                    {
                        Debug.Log("SkillRelease11");
                        CharacterMessage.intance.SkillManager(characterAttribute.roleID, skillID, CacheTransform);
                    }
                    if (characterAttribute.npc != NPCID.Null)
                    {
                        Debug.Log("SkillRelease12");
                        CharacterMessage.intance.SkillManager(characterAttribute.npc, skillID, CacheTransform);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Chainsaw and Glove switch to the impact body and Skateboard to the skate body; Charge and
    /// Electric change nothing, and every other skill plays the tools animation with the spear
    /// sound.
    /// </summary>
    public void AnimOfReleseSkill(SkillName currentSkill)
    {
        if (currentSkill == SkillName.Chainsaw)
        {
            EnterToolsState();
        }
        else if (currentSkill == SkillName.Skateboard)
        {
            EnterSkateState();
        }
        else if (currentSkill == SkillName.Charge || currentSkill == SkillName.Electric)
        {

        }
        else if (currentSkill == SkillName.Glove)
        {
            EnterToolsState();
        }
        else
        {
            GetCharacterAnim().SetToToolsAnimation(CacheGameObject);
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Spear"], CacheTransform.position, 1);
        }
    }

    /// <summary>
    /// When mounted, only stateStyle changes, so SetNormalFromMount later picks the impact
    /// animation. When unmounted, a tied racer is freed first and HeartEvent fires, then the impact
    /// animation takes over.
    /// </summary>
    private void EnterToolsState()
    {
        if (!isMount)
        {
            if (stateStyle == StateStyle.Tied)
            {
                ///筐状态退出
                SetNormalFromTied();
                if (HeartEvent != null)
                {
                    HeartEvent();
                }
            }
            characterAnim = new CharacterImpactAnim();
            GetCharacterAnim().SetToRunAnimation(CacheGameObject);
        }
        stateStyle = StateStyle.Impact;
    }

    private void EnterSkateState()
    {
        if (!isMount)
        {
            if (stateStyle == StateStyle.Tied)
            {
                ///筐状态退出
                SetNormalFromTied();
                if (HeartEvent != null)
                {
                    HeartEvent();
                }
            }
            characterAnim = new CharacterSkateAnim();
            GetCharacterAnim().SetToRunAnimation(CacheGameObject);
        }
        stateStyle = StateStyle.Skate;
    }
    #endregion
    /// <summary>
    /// 网络连接的人物统一动作方法
    /// </summary>
    /// <param name="HS"></param>
    /// <param name="num"></param>
    /// <param name="num_Copy"></param>
    /// <param name="onlyID"></param>
    public void Heart_NetWorkDone(HeartStyle HS, float num, float num_Copy = 0, int onlyID = 0, long id = 0)
    {
        // In GameMode and PVPLadder the hurt is only sent, as a HEART room event, by the local
        // player or by a non-player racer with negative dbid on the master client; nothing is
        // applied here. The payload is position, style, num, num_Copy and id, with onlyID passed
        // separately. Other modes apply it at once through ActEvent.
        if (GlobalData.gameModeType == GameModeType.GameMode || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            if (isPlayer)
            {
                KBEMgr.Instance.reqTriggerRoomEvent((int)TriggerType.HEART, (int)characterAttribute.dbid, 0, tomatoTools.PosToString(CacheTransform.position)
                  + "," + ((int)HS).ToString() + "," + num.ToString() + "," + num_Copy.ToString() + "," + id.ToString(), onlyID);
            }
            else
            {
                if (characterAttribute.dbid < 0)
                {
                    if (KBEMgr.Instance.PVPSystem.IsMaster())
                    {
                        KBEMgr.Instance.reqTriggerRoomEvent((int)TriggerType.HEART, (int)characterAttribute.dbid, 0, tomatoTools.PosToString(CacheTransform.position)
                        + "," + ((int)HS).ToString() + "," + num.ToString() + "," + num_Copy.ToString() + "," + id.ToString(), onlyID);
                    }
                }
            }
        }
        else
        {
            ActEvent(CacheTransform.position, (int)HS, num, num_Copy, onlyID);
        }
    }
    public void ActEvent(Vector3 pos, int hs, float num, float num_Copy, int onlyID, long id = 0)
    {
        // Applies a hurt: moves the racer to the reported position, records heartStyle, then
        // dispatches. num means time for Electric, Slid and Leafattack, target speed for Wool, x
        // for GoBack, duration for Bubble and level for Silentmagic. num_Copy is y for GoBack and
        // the slow value for Leafattack. Null does nothing, not even the move.
        HeartStyle style = (HeartStyle)hs;
        if (style != HeartStyle.Null)
        {
            ///人物瞬间移动
            CacheTransform.position = pos;
            ///调节效果
            heartStyle = style;
            switch (style)
            {
                case HeartStyle.Electric:
                    Electric(num);
                    break;
                case HeartStyle.Wool:
                    EnterTiedState(num, onlyID, id);
                    break;
                case HeartStyle.Slid:
                    Slip(num);
                    break;
                case HeartStyle.GoBack:
                    Hooked(num, num_Copy, onlyID);
                    break;
                case HeartStyle.Bubble:
                    Bubble(num, onlyID, id);
                    break;
                case HeartStyle.Leafattack:
                    Leafattack(num, num_Copy, id);
                    break;
                case HeartStyle.Silentmagic:
                    SilentAttack(num, id);
                    break;
                default:
                    break;
            }
        }
    }

    void SilentAttack(float level, long id)
    {
        // The level picks a row of skill data: 0 or below counts as 1, and fractions are
        // truncated, so 2.7 reads row 1. The row's first three entries parse as silence, jump-lock
        // and skill-lock times.
        if (level <= 0)
        {
            ///避免level为负数或者为0
            level = 1;
        }
        List<string> str = Singleton<LoadingResources>.Instance.skillData[SkillName.Silentmagic].skilldata[(int)level - 1].skillAttribute;
        float silentTime = float.Parse(str[0]);
        float jumpTime = float.Parse(str[1]);
        float skillTime = float.Parse(str[2]);
        // In Level mode the effect shows on this racer; elsewhere GetTarget looks up the racer by
        // dbid, which finds nothing outside the PVP modes, and then no lock is applied.
        Transform release = GetTarget(id);
        if (GlobalData.gameModeType == GameModeType.Level)
        {
            release = CacheTransform;
        }
        if (release != null)
        {
        	Transform transform = AssembleModel.Instance.Spawner("SilentmagicEffect", release.position + new Vector3(0,0.2f,0), Quaternion.identity, string.Empty, "prefabs");
        	transform.parent = release;
        	// The effect lasts as long as the longest of the three times. The second-jump lock is
        	// applied whenever a target is found; the other two only with a positive time.
        	transform.GetComponent<SilentmagicEffect>().Play(Mathf.Max(new float[]{silentTime,jumpTime,skillTime}));
	        mBuffMgr.AddBuff(null, BuffID.DISABLEJUMPTWO, silentTime, OperateType.JUMPTWO.ToString());
	        if (jumpTime > 0)
	        	mBuffMgr.AddBuff(null, BuffID.DISABLEJUMPONE, jumpTime, OperateType.JUMPONE.ToString());
	        if (skillTime > 0)
	        	mBuffMgr.AddBuff(null, BuffID.DISABLESKILLONE, skillTime, OperateType.SKILLONE.ToString());

	        heartStyle = HeartStyle.Null;
        }
    }

    IEnumerator ReturnNullHeartStyle(float time)
    {
        yield return new WaitForSeconds(time);
        heartStyle = HeartStyle.Null;
    }

    void Leafattack(float skillTime, float skillValue, long id)
    {
        Debug.Log("Leafattack : " + skillTime + ", skillValue : " + skillValue + ", id : " + id);
        // A mounted racer loses the mount instead. Otherwise a SUBSPEED buff with the given value
        // runs for skillTime, shown on the target found the same way as in SilentAttack.
        if (isMount)
        {
            if (MountCheck != null)
            {
                MountCheck();
            }
        }
        else
        {
            Transform release = GetTarget(id);
            if (GlobalData.gameModeType == GameModeType.Level)
            {
                release = CacheTransform;
            } 
            if(release != null){
	            Transform transform = AssembleModel.Instance.Spawner("LeafEffect", release.position + new Vector3(0,0.3f,0), Quaternion.identity, string.Empty, "prefabs");
	            transform.parent = release;
	            transform.GetComponent<Leafeffect>().Play(skillTime);
	            mBuffMgr.AddBuff(null, BuffID.SUBSPEED, skillTime, "" + skillValue);
	            heartStyle = HeartStyle.Null;
            }
        }
    }

    void Electric(float time)
    {
        // When mounted, the mount takes the hit and 1 s of protection follows. Otherwise the racer
        // is marked dead so Update stops steering it, lifted 0.3 in 0.06 s and given the
        // electrocution animation and sound for time seconds; ReturnHeart then revives it.
        if (isMount)
        {
            if (MountCheck != null)
            {
                MountCheck();
            }
            StartCoroutine("ProtectedTimeWait", 1f);
        }
        else
        {
            CheckState();
            characterAnim = new CharacterNormalAnim();
            currentState = StateName.DeathState;

            iTween.MoveAdd(CacheGameObject, iTween.Hash("y", 0.3f, "time", 0.06f, "easetype", iTween.EaseType.linear));
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Electrocution"], CacheTransform.position, 1, true, time);
            GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, HeartStyle.Electric);
            StartCoroutine("ReturnHeart", time);
        }
    }

    void EnterTiedState(float v, int onlyID, long id)
    {
        // Needs the skill object in skillLibrary; without it nothing happens. Wool is told whom it
        // hit: the racer with dbid id, or this one when id is 0.
        if (CharacterMessage.intance.skillLibrary.ContainsKey(onlyID) && CharacterMessage.intance.skillLibrary[onlyID] != null)
        {
            if (CharacterMessage.intance.skillLibrary[onlyID].GetComponent<Wool>())
            {
                if (id != 0)
                {
                    CharacterMessage.intance.skillLibrary[onlyID].GetComponent<Wool>().CauseDamage(GetTarget(id));
                }
                else
                {
                    CharacterMessage.intance.skillLibrary[onlyID].GetComponent<Wool>().CauseDamage(CacheTransform);
                }
            }
            if (isMount)
            {
                if (MountCheck != null)
                {
                    MountCheck();
                }
                StartCoroutine("ProtectedTimeWait", 1f);
                if (HeartEvent != null)
                {
                    HeartEvent();
                }
            }
            else
            {
                if (DestoryEvent != null)
                {
                    DestoryEvent();
                }
                characterAnim = new CharacterTiedAnim();
                GetCharacterAnim().SetToRunAnimation(CacheGameObject);
            
                // Jump speeds drop to 4 until SetNormalFromTied reloads them from
                // CharacterMessage, and the racer slows toward v.
                jumpOnceSpeed = 4f;
                jumpTwiceSpeed = 4f;


                StartDecelerate(v);

                heartStyle = HeartStyle.Wool;
                stateStyle = StateStyle.Tied;
            }
        }
    }

    /// <summary>
    /// Stunned slide: the racer is marked dead and its speed zeroed, and Update's isMoveEnable
    /// block moves it by (2.4, -5) per second for 25 frames. ReturnSlip restores running after
    /// time.
    /// </summary>
    void Slip(float time)
    {
        if (isMount)
        {
            if (MountCheck != null)
            {
                MountCheck();
            }
        }
        else
        {
            CheckState();
            characterAnim = new CharacterNormalAnim();
            currentState = StateName.DeathState;

            isMoveEnable = true;
            moveFrame = 25;
            characterVelocity = 0;

            moveSpeed = new Vector3(2.4f, -5, 0);
            GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, HeartStyle.Slid);
            StartCoroutine("ReturnSlip", time);
        }
    }

    void Hooked(float x, float y, int onlyID)
    {
        if (CharacterMessage.intance.skillLibrary.ContainsKey(onlyID) && CharacterMessage.intance.skillLibrary[onlyID] != null)
        {
            CharacterMessage.intance.skillLibrary[onlyID].GetComponent<SkillManager>().CauseDamage();
            if (isMount)
            {
                if (MountCheck != null)
                {
                    MountCheck();
                }
            }
            else
            {

                CheckState();
                currentState = StateName.DeathState;

                // The pull time scales with distance at 40 units per second: pulled from x 50 back
                // to x 30 takes 0.5 s, and ReturnHooked waits the same time.
                float speed = (CacheTransform.position.x - x) / 40;
                iTween.MoveTo(CacheGameObject, iTween.Hash("x", x, "y", y, "time", speed, "easetype", iTween.EaseType.linear));
                StartCoroutine("ReturnHooked", speed);
            }
        }
    }
    public void Bubble(float t, int onlyID, long id)
    {
        // A mounted racer loses the mount and the bubble object is destroyed. Otherwise the racer
        // is stopped, marked dead and floated 0.8 up over t with easing, and ReturnBubble drops it
        // into the fall state afterwards.
        if (CharacterMessage.intance.skillLibrary.ContainsKey(onlyID) && CharacterMessage.intance.skillLibrary[onlyID] != null)
        {
            if (CharacterMessage.intance.skillLibrary[onlyID].GetComponent<Bubble>())
            {
                CharacterMessage.intance.skillLibrary[onlyID].GetComponent<Bubble>().CauseDamage(GetTarget(id));
            }
            if (isMount)
            {
                if (MountCheck != null)
                {
                    MountCheck();
                }
                Destroy(CharacterMessage.intance.skillLibrary[onlyID]);

            }
            else
            {
                CheckState();
                characterController.Move(Vector3.zero);
                currentState = StateName.DeathState;

                characterAnim = new CharacterNormalAnim();
                iTween.MoveAdd(CacheGameObject, iTween.Hash("y", 0.8f, "time", t, "easetype", iTween.EaseType.easeOutQuad));
                GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, HeartStyle.Bubble);
                StartCoroutine("ReturnBubble", t);
            }
        }
    }
    /// <summary>
    /// 得到主角，这个方法只能用于pvp比赛，还有就是遍历方法，无法得到主角太多。
    /// </summary>
    /// <returns></returns>
    private Transform GetTarget(long id)
    {
        // Searches only in GameMode and PVPLadder; returns the last racer whose dbid equals id, or
        // null.
        Transform transform = null;
        if (GlobalData.gameModeType == GameModeType.GameMode || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            for (int i = 0; i < CharacterMessage.intance.character.Count; i++)
            {
                if (CharacterMessage.intance.character[i].GetComponent<CharacterAttribute>().dbid == id)
                {
                    transform = CharacterMessage.intance.character[i];
                }
            }
        }
        return transform;
    }
    /// <summary>
    /// Runs before a stun: fires the three hurt notifications and undoes an active belt, both the
    /// slowdown and the boost, since which belt it was is not stored.
    /// </summary>
    private void CheckState()
    {
        if (DestoryEvent != null)
        {
            DestoryEvent();
        }
        if (HeartEvent != null)
        {
            HeartEvent();
        }
        if (CharacterDeath != null)
        {
            CharacterDeath();
        }
        if (isBelt)
        {
            EndDecelerate();
            EndAccelerate(accelerateBeltVelocity);
            isBelt = false;
        }
    }

    /// <summary>
    /// Shared stun recovery: restarts at half constant speed with constant speed as the target
    /// (constant 6 gives speed 3 and target 6) and plays the run animation. Callers then set
    /// heartStyle and currentState.
    /// </summary>
    private void InitState()
    {
        if (ReviveEvent != null)
        {
            ReviveEvent();
        }
        isDecelerate = false;
        moveDirection.y = 0;
        characterVelocity = characterConstantVelocity / 2f;
        targetVelocity = 0;
        maybeVelocity = 0;
        transitionVelocity = 0;
        StartAccelerate(characterConstantVelocity);
        GetCharacterAnim().SetToRunAnimation(CacheGameObject);
    }

    IEnumerator ReturnBubble(float t)
    {
        yield return new WaitForSeconds(t);
        InitState();
        heartStyle = HeartStyle.Null;
        currentState = StateName.FallState;
        GetCharacterAnim().SetToFallAnimation(CacheGameObject);
    }

    IEnumerator ReturnHooked(float time)
    {
        yield return new WaitForSeconds(time);
        InitState();
        heartStyle = HeartStyle.Null;
        currentState = StateName.RunState;
    }

    IEnumerator ReturnSlip(float time)
    {
        yield return new WaitForSeconds(time);
        InitState();
        heartStyle = HeartStyle.Null;
        currentState = StateName.RunState;
    }
    /// <summary>
    /// 释放坐骑
    /// </summary>
    /// <returns></returns>
    public bool ReleaseMount(out bool attackFlag)
    {
        // The first press mounts while running or falling and returns true. A press while mounted
        // triggers the mount's attack once, reports it through attackFlag and returns false. Only
        // SetNormalFromMount clears isMountAttack.
        attackFlag = false;
        if (!isMount)
        {
            if (currentState == StateName.RunState || currentState == StateName.FallState)
            {
                if (stateStyle == StateStyle.Tied)
                {
                    ///筐状态退出
                    SetNormalFromTied();
                    if (HeartEvent != null)
                    {
                        HeartEvent();
                    }
                }
                isMount = true;
                CacheTransform.position += new Vector3(0, 0.3f, 0);
                // The rider offset and 0.8 scale seat People on the mount; SetNormalFromMount
                // resets both.
                CacheTransform.FindChild("People").localPosition = new Vector3(-0.4665259f, 3.175909f, 0);
                CacheTransform.FindChild("People").localScale = new Vector3(0.8f, 0.8f, 1);
                mountCurrent.Initial();
                characterAnim = new CharacterPetAnim();
                GetCharacterAnim().SetToRunAnimation(CacheGameObject);
                return true;
            }
        }
        else
        {
            if (isMount && !isMountAttack)
            {
                isMountAttack = true;
                mountCurrent.Attack();
                attackFlag = true;
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// The same one-shot attack as a press while mounted, with success reported through the return
    /// value.
    /// </summary>
    public bool ReleaseMountAttack()
    {
        if (isMount && !isMountAttack)
        {
            isMountAttack = true;
            mountCurrent.Attack();
            return true;
        }
        return false;
    }

    public void SetNormalFromMount()
    {
        // Skipped once the game is complete. Resets the rider and bounces it up 1 unit, then picks
        // the animation for the stored body mode (a tied racer gets the normal one and fires
        // HeartEvent). Fires MountDeath, undoes a belt, enters the down state, clears hurt and
        // mode, and gives 1 s of protection.
        if (!isCompleteGame)
        {
            isMount = false;
            isMountAttack = false;
            CacheTransform.FindChild("People").localPosition = new Vector3(0, 0, 0);
            CacheTransform.FindChild("People").localScale = new Vector3(1, 1, 1);
            iTween.MoveAdd(CacheGameObject, iTween.Hash("y", 1f, "time", 0.04f, "easetype", iTween.EaseType.linear));
            switch (stateStyle)
            {
                case StateStyle.Normal:
                    characterAnim = new CharacterNormalAnim();
                    break;
                case StateStyle.Impact:
                    characterAnim = new CharacterImpactAnim();
                    break;
                case StateStyle.Skate:
                    characterAnim = new CharacterSkateAnim();
                    break;
                case StateStyle.Tied:
                    characterAnim = new CharacterNormalAnim();
                    ///防止崩溃，多次调用
                    if (HeartEvent != null)
                    {
                        HeartEvent();
                    }
                    break;
            }
            Debug.Log("MountDeath");
            if (MountDeath != null)
            {
                MountDeath();
            }
            if (isBelt)
            {
                EndDecelerate();
                EndAccelerate(accelerateBeltVelocity);
                isBelt = false;
            }
             GetFSM().ChangeState(Character_DownState.Instance());
            heartStyle = HeartStyle.Null;
            stateStyle = StateStyle.Normal;
             
            StartCoroutine("ProtectedTimeWait", 1f);
        }
    }

    /// <summary>
    /// Returns to the normal body unless mounted or finished; stateStyle is set to Normal in every
    /// case, mounted included.
    /// </summary>
    public void SetNormalState()
    {
        if (!isMount && !isCompleteGame)
        {
            characterAnim = new CharacterNormalAnim();
            if (currentState == StateName.RunState)
            {

                GetCharacterAnim().SetToRunAnimation(CacheGameObject, true, false);
            }
            else
            {
                if (stateStyle != StateStyle.Normal && heartStyle != HeartStyle.Null)
                {
                    ///解决当角色状态等于heart、skate、impact状态不自动下落的问题
                    CacheTransform.position += new Vector3(0, 0.2f, 0);
                    GetFSM().ChangeState(Character_DownState.Instance());
                }
            }
            if (stateStyle == StateStyle.Tied)
            {
                SetNormalFromTied();
            }
        }
        stateStyle = StateStyle.Normal;
    }

    /// <summary>
    /// Reloads the jump speeds, then sets maybeVelocity to constant and ends the slowdown, so any
    /// stacked boost is dropped. An active glue hurt keeps its animation; a wool hurt is cleared.
    /// </summary>
    public void SetNormalFromTied()
    {

        jumpOnceSpeed = CharacterMessage.intance.jumpOnceSpeed;
        jumpTwiceSpeed = CharacterMessage.intance.jumpTwiceSpeed;
        if (!isMount)
        {
            characterAnim = new CharacterNormalAnim();
        }
        GetCharacterAnim().SetToRunAnimation(CacheGameObject);
        maybeVelocity = characterConstantVelocity;
        EndDecelerate();
        if (heartStyle == HeartStyle.Glue)
        {
            GetCharacterAnim().SetToHeartedAnimation(CacheGameObject, heartStyle);
        }
        else if (heartStyle == HeartStyle.Wool)
        {
            heartStyle = HeartStyle.Null;
        }
        stateStyle = StateStyle.Normal;
    }

    /// <summary>
    /// Sets protection, blinks the body through OpacityChange and polls every 0.04 s until more
    /// than t seconds have passed; t = 1 ends after about 1.0 to 1.04 s. Opacity then returns to 1
    /// and protection ends, even while shields remain.
    /// </summary>
    IEnumerator ProtectedTimeWait(float t)
    {
        isProtected = true;
        if (isTriggerGlue)
        {
            ///压制当在保护状态，吸取黏液振动速度不为保护状态速度的问题
            EndDecelerate();
        }
        float time = Time.time;
        float jTime = Time.time - time;
        StartCoroutine("OpacityChange");
        while (t >= jTime)
        {
            yield return new WaitForSeconds(0.04f);
            jTime = Time.time - time;
        }
        StopCoroutine("OpacityChange");
        characterAnimation.SetCharacterOpacity(1);
        isProtected = false;
    }


    /// <summary>
    /// 1秒两次透明度改变
    /// </summary>
    /// <returns></returns>
    IEnumerator OpacityChange()
    {
        // Alternates between half and full opacity every 0.2 s. It restarts itself by name, so
        // StopCoroutine with the same name ends the chain.
        characterAnimation.SetCharacterOpacity(0.5f);
        yield return new WaitForSeconds(0.2f);
        characterAnimation.SetCharacterOpacity(1);
        yield return new WaitForSeconds(0.2f);
        StartCoroutine("OpacityChange");
    }

    /// <summary>
    /// After 0.5 s, the tracked racer (the local player, or character 1 in Level mode) gets a soul,
    /// which tweens to the respawn point over deathTime alongside the body while the camera follows
    /// it for 1 s. Networked modes then request REBORN for the local player or a master-side racer
    /// with negative dbid; other modes call ReBorn directly, 1.5 s after this started.
    /// </summary>
    IEnumerator DeathTimeWait()
    {
        yield return new WaitForSeconds(0.5f);

        if (isPlayer || (GlobalData.gameModeType == GameModeType.Level && characterAttribute.characterID == 1))
        {
            Reborn bron = soul.Spawn(CacheTransform.position);
            // The soul's timer leaves out the 0.5 s already waited, so deathTime 3 gives 2.5.
            bron.RebornTime = deathTime - 0.5f;
            CameraMove_zh.Instance.character = bron.transform;
            iTween.MoveTo(bron.gameObject, iTween.Hash("x", positionOfBron.x, "y", positionOfBron.y, "time", deathTime, "easetype", iTween.EaseType.easeOutQuad));
            iTween.MoveTo(CacheGameObject, iTween.Hash("x", positionOfBron.x, "y", positionOfBron.y, "time", deathTime, "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(1f);
            CameraMove_zh.Instance.character = CacheTransform;
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }

        if (GlobalData.gameModeType == GameModeType.GameMode || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            if (isPlayer)
            {
                KBEMgr.Instance.reqTriggerEvent((int)TriggerType.REBORN, (int)characterAttribute.dbid, 0, string.Empty);
            }
            else
            {
                if (characterAttribute.dbid < 0)
                {
                    if (KBEMgr.Instance.PVPSystem.IsMaster())
                    {
                        KBEMgr.Instance.reqTriggerEvent((int)TriggerType.REBORN, (int)characterAttribute.dbid, 0, string.Empty);
                    }
                }
            }


        }
        else
        {
            ReBorn();
        }


    }


    public void OnReBorn()
    {
        ReBorn();
    }

    #endregion

    #region Ending of racing
    /// <summary>
    /// Podium jump with 3.5 more upward speed than a normal jump; x is tweened to the marker over
    /// 0.6 s and the mini camera is shown. Just after the tween, isfinal stops gravity, the racer
    /// snaps to the marker in 0.06 s and loops the place animation for its rank.
    /// </summary>
    IEnumerator FristRank(Vector3 finalPosition)
    {
        GetCharacterAnim().SetToJumpAnimation(CacheGameObject, false);
        moveDirection.y = jumpOnceSpeed + 3.5f;
        moveDirection.x = 0;
        iTween.MoveAdd(CacheGameObject, iTween.Hash("x", finalPosition.x - CacheTransform.position.x, "time", 0.6f, "easetype", iTween.EaseType.linear));
        MinCamera_zh.Instance.ShowMinCamera(CacheTransform);
        yield return new WaitForSeconds(0.61f);
        isfinal = true;
        iTween.MoveTo(CacheGameObject, iTween.Hash("position", finalPosition, "time", 0.06f, "easetype", iTween.EaseType.linear));
        GetCharacterAnim().SetAnimationPlaceLoop(CacheGameObject, rank);
    }
    /// <summary>
    /// Same as first place with +2.5 upward speed and a 0.5 s tween, and no mini camera.
    /// </summary>
    IEnumerator SecondRank(Vector3 finalPosition)
    {
        GetCharacterAnim().SetToJumpAnimation(CacheGameObject, false);
        moveDirection.y = jumpOnceSpeed + 2.5f;
        moveDirection.x = 0;
        iTween.MoveAdd(CacheGameObject, iTween.Hash("x", finalPosition.x - CacheTransform.position.x, "time", 0.5f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.51f);
        isfinal = true;
        iTween.MoveTo(CacheGameObject, iTween.Hash("position", finalPosition, "time", 0.06f, "easetype", iTween.EaseType.linear));
        GetCharacterAnim().SetAnimationPlaceLoop(CacheGameObject, rank);
    }
    /// <summary>
    /// Highest arc: +5 upward speed over 0.7 s, with the jump animation's flag set to true.
    /// </summary>
    IEnumerator ThirdRank(Vector3 finalPosition)
    {
        GetCharacterAnim().SetToJumpAnimation(CacheGameObject, true);
        moveDirection.y = jumpOnceSpeed + 5f;
        moveDirection.x = 0;
        iTween.MoveAdd(CacheGameObject, iTween.Hash("x", finalPosition.x - CacheTransform.position.x, "time", 0.7f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.71f);
        isfinal = true;
        iTween.MoveTo(CacheGameObject, iTween.Hash("position", finalPosition, "time", 0.06f, "easetype", iTween.EaseType.linear));
        GetCharacterAnim().SetAnimationPlaceLoop(CacheGameObject, rank);
    }

    /// <summary>
    /// No podium jump; forward motion stops where the racer stands.
    /// </summary>
    void ForthRank()
    {
        moveDirection.x = 0;
        GetCharacterAnim().SetAnimationPlaceLoop(CacheGameObject, rank);
    }
    #endregion

    #region Client And Networking
    /// <summary>
    /// 等待固定属性
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public IEnumerator WaitForEndDecelerate(float time)
    {
        // Timed end of a bad-egg slowdown: clears heartStyle and calls EndDecelerate directly, so
        // unlike IsReviewSpeed it also restores the speed of a tied racer.
        yield return new WaitForSeconds(time);
        heartStyle = HeartStyle.Null;
        EndDecelerate();
    }

    IEnumerator ReturnHeart(float time)
    {
        // End of the electric stun: fires ReviveEvent, resets speed to 0 with constant speed as
        // the target, and sets the fall animation and state with 1 s of protection.
        yield return new WaitForSeconds(time);
        if (ReviveEvent != null)
        {
            ReviveEvent();
        }
        isDecelerate = false;
        moveDirection.y = 0;

        characterVelocity = 0;

        GetCharacterAnim().SetToFallAnimation(CacheGameObject);
        heartStyle = HeartStyle.Null;
        currentState = StateName.FallState;
        StartAccelerate();
        StartCoroutine("ProtectedTimeWait", 1f);
    }
    IEnumerator WaitDeath(float time)
    {
        // Hides the body after 0.8 s and restores the People scale, then enters the death state
        // after the rest of time; time 2 gives 0.8 s and then 1.2 s.
        yield return new WaitForSeconds(0.8f);
        GetComponent<CharacterAnimation>().SetCharacterOpacity(0);
        CacheTransform.FindChild("People").localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(time - 0.8f);
        m_pStateMachine.SetCurrentState(Character_DeathState.Instance());
    }
    #endregion

    #endregion
}
