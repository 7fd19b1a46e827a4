/*
 * Runs a scripted tutorial as a numbered state machine that pauses and resumes the game, shows
 * guide dialogs, and walks the player through jumping, skills, mines, revival, the big skill and
 * mounts. Start builds the overlay from a Resources prefab, caches its children, and picks the
 * first state from GlobalData.gameModeType and the level. SetTeachingState dispatches each number
 * to one StateX method, and several inputs move it on: trigger hits in OnTriggerEnter, timed
 * coroutines, frame-counted click gates in Update, and the public GetSkill, ReleaseSkill and
 * WaitToGoNextState callbacks. These share `state`, which is the state being shown. They also
 * share `stateId`, the target of the next accepted click, which never decreases, along with
 * clickEnable and the jump flags.
 */
using UnityEngine;

public class NovicePractise : MonoBehaviour
{
    private const int State_1 = 1;
    private const int State_2 = 2;
    private const int State_3 = 3;
    private const int State_4 = 4;
    private const int State_5 = 5;
    private const int State_6 = 6;
    private const int State_7 = 7;
    private const int State_8 = 8;
    private const int State_9 = 9;
    private const int State_10 = 10;
    private const int State_11 = 11;
    private const int State_12 = 12;
    private const int State_13 = 13;
    private const int State_14 = 14;
    private const int State_15 = 15;
    private const int State_16 = 16;
    private const int State_17 = 17;
    private const int State_18 = 18;
    private const int State_19 = 19;
    private const int State_20 = 20;
    private const int State_21 = 21;
    private const int State_22 = 22;
    private const int State_23 = 23;
    private const int State_24 = 24;
    private const int State_25 = 25;
    private const int State_26 = 26;
    private const int State_27 = 27;
    private const int State_28 = 28;
    private const int State_29 = 29;
    private const int State_30 = 30;
    private const int State_31 = 31;
    private const int State_32 = 32;
    private const int State_33 = 33;
    private const int State_34 = 34;
    private const int State_35 = 35;
    private const int State_36 = 36;
    private const int State_37 = 37;
    private const int State_38 = 38;
    /// <summary>
    /// Delegate type; the SetState field below holds one but no shown code invokes it.
    /// </summary>
    private delegate void GuideEvent();

    /// <summary>
    /// Static handle set in Awake so other scripts can call GetSkill, ReleaseSkill and the other
    /// public methods.
    /// </summary>
    public static NovicePractise intance;

    private Character mainCharacter;
    private GameObject mainPlayer;
    private GameObject blackboard;
    private GameObject finger;
    private GameObject player;
    private GameObject guider;
    private GameObject word_guider;
    private GameObject word_player;
    private tk2dSprite sprite_guider;
    private TextMesh guider_word;
    private tk2dSprite sprite_player;
    private TextMesh player_word;
    private GameObject jumpBtn;
    private GameObject skillBtn;
    private tk2dUIItem petBtn;
    private GameObject lucencyMask;
    private GameObject barrage;
    /// <summary>
    /// Number of the state whose StateX method last ran; SetTeachingState ignores a request for
    /// this same number, and WaitForAlive zeroes it to force a re-entry.
    /// </summary>
    private int state;
    /// <summary>
    /// Backing field for stateId, the state a click in Update advances to; only ever written
    /// through the setter.
    /// </summary>
    private int _stateId;
    private bool isHaveFristLanding;
    private float screenWidth;
    /// <summary>
    /// Assigned nowhere in the shown code.
    /// </summary>
    private GuideEvent SetState;
    /// <summary>
    /// Frame-counting gate started by TimeKeep: while isTiming is set, Update increments timeSpeed
    /// each frame and sets clickEnable once it reaches timingLength.
    /// </summary>
    private bool isTiming;
    private int timingLength;
    private int timeSpeed;
    /// <summary>
    /// When set, the next accepted click first makes the character jump with jumpId before the
    /// state advances.
    /// </summary>
    private bool isJumpEvent;
    private int jumpId;
    private int count;
    /// <summary>
    /// Direction flag for the finger pulse in Update: true while the finger shrinks, false while it
    /// grows.
    /// </summary>
    private bool isLose;
    /// <summary>
    /// Gates the tap handling in Update; each accepted tap clears it again, so a tap advances at
    /// most one state.
    /// </summary>
    private bool clickEnable;

    private void Awake()
    {
        intance = this;
    }

    /// <summary>
    /// Monotonic setter: a value lower than the current one is replaced by the current one. For
    /// example, with stateId 9, assigning 5 leaves it at 9, so a late or stale assignment cannot
    /// send the tutorial backwards.
    /// </summary>
    private int stateId {
        set
        {
            if (value < _stateId)
            {
                value = _stateId;
            }
            _stateId = value;
        }

        get
        {
            return _stateId;
        }
    }

    /// <summary>
    /// Must run after the main-player input UI and the pet energy UI exist, because it reads their
    /// singletons to find the jump, skill and pet buttons the overlay will point at.
    /// </summary>
    private void Start()
    {
        blackboard = Instantiate(Resources.Load("NoviceTutorial/NoviceTutorial")) as GameObject;
        // Parenting under the UI's MiddleCenter anchor keeps the overlay and its children in UI
        // space.
        blackboard.transform.parent = CharacterMainPlayrtInputAndOutput.intance.MiddleCenter.transform;
        jumpBtn = CharacterMainPlayrtInputAndOutput.intance.JumpBtnSprite.gameObject;
        skillBtn = CharacterMainPlayrtInputAndOutput.intance.skillBtn.gameObject;
        petBtn = UIPetEnergyProgress.instance.petBtn;
        player = blackboard.transform.FindChild("player").gameObject;
        guider = blackboard.transform.FindChild("guider").gameObject;
        finger = blackboard.transform.FindChild("finger").gameObject;
        word_guider = guider.transform.FindChild("sprite").gameObject;
        word_player = player.transform.FindChild("sprite").gameObject;
        sprite_guider = word_guider.transform.FindChild("sprite").GetComponent<tk2dSprite>();
        guider_word = word_guider.transform.FindChild("word").GetComponent<TextMesh>();
        sprite_player = word_player.transform.FindChild("sprite").GetComponent<tk2dSprite>();
        player_word = word_player.transform.FindChild("word").GetComponent<TextMesh>();
        player.SetActive(false);
        finger.SetActive(false);
        guider.SetActive(false);
        state = 0;
        isHaveFristLanding = false;
        clickEnable = false;
        isTiming = false;
        isJumpEvent = false;
        isLose = true;
        // Screen width divided by 100 and then by 16 gives a horizontal offset; a 1280-pixel
        // screen gives 12.8, so the player portrait sits 0.8 units right of the skill button and
        // the guider 0.8 units left of the jump button.
        screenWidth = Screen.width / 100f;
        player.transform.localPosition = new Vector3(skillBtn.transform.position.x + screenWidth / 16, -0.1f, -0.1f);
        guider.transform.localPosition = new Vector3(jumpBtn.transform.position.x - screenWidth / 16, 0, -0.1f);
        // Alpha 0 makes the dimming board invisible; states darken it with alpha 0.7 when they
        // pause the game and reset it to zero when they resume.
        blackboard.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        lucencyMask = blackboard.transform.FindChild("lucencyMask").gameObject;
        // Standalone tutorial mode: mainPlayer and barrage are assigned only on this branch, so
        // the states that use them rely on this mode.
        if (GlobalData.gameModeType == GameModeType.None)
        {
            mainPlayer = transform.parent.gameObject;
            mainCharacter = mainPlayer.GetComponent<Character>();
            barrage = blackboard.transform.FindChild("barrage").gameObject;
            

            // Fixed camera and drop position for the opening fall; isfinal stays set until
            // StateOne clears it.
            Camera.main.transform.position = new Vector3(8, 0, -10);
            mainPlayer.transform.position = new Vector3(4, 6, -1.22f);
            mainCharacter.isfinal = true;
            StartCoroutine(waitToGoNextState(1, State_1));
        }
        else if (GlobalData.gameModeType == GameModeType.Level)
        {
            // Level mode: the guided states that run depend on the stored star count of the
            // current level and on its index.
            mainCharacter = CharacterControlOfMianPlayer.instance.GetComponent<Character>();
            blackboard.GetComponent<BoxCollider>().enabled = false;
            // A star count of 0 starts a level-specific sequence: index 0 starts the mount lesson
            // at 24, and index 2 and index 5 start the dialogs at 28 and 31. Any other index, or a
            // nonzero star count, goes straight to the idle state 27 and starts the level through
            // TaskShowManager.
            if (LoadingSaveData.GetInstance().checkPointDynamicData[GlobalData.levelDifficulty][GlobalData.levelIndex].star == 0)
            {
                if (GlobalData.levelIndex == 0)
                {
                    StartCoroutine(waitToGoNextState(1, State_24));
                }
                else if (GlobalData.levelIndex == 2)
                {
                    StartCoroutine(waitToGoNextState(1, State_28));
                }
                else if (GlobalData.levelIndex == 5)
                {
                    StartCoroutine(waitToGoNextState(1, State_31));
                }
                else
                {
                    blackboard.GetComponent<BoxCollider>().enabled = false;
                    SetTeachingState(State_27);
                    TaskShowManager.instance.ClickStart();
                }
            }
            else
            {
                SetTeachingState(State_27);
                TaskShowManager.instance.ClickStart();
            }
        }
    }

    /// <summary>
    /// Update keeps running while Time.timeScale is 0, so the click gate and the finger pulse work
    /// during the paused tutorial frames.
    /// </summary>
    private void Update()
    {
        // Counts frames, not seconds. After TimeKeep(20, n), timeSpeed goes 0, 1, … and the check
        // passes on the Update where it equals 20. That is the 21st call, and a tap in that same
        // frame is already accepted.
        if (isTiming)
        {
            if (timeSpeed >= timingLength)
            {
                isTiming = false;
                clickEnable = true;
            }
            timeSpeed++;
        }

        // A tap first performs any pending tutorial jump and then moves to stateId; clickEnable is
        // cleared so one tap cannot advance twice.
        if (clickEnable && Input.GetMouseButtonDown(0))
        {
            if (isJumpEvent)
            {
                Jump();
            }
            SetTeachingState(stateId);
            clickEnable = false;
        }
        // Pulses the finger between scale 1 and 0.7 at 0.015 per frame, so each half of the pulse
        // takes 20 frames regardless of time scale.
        if (finger.activeSelf)
        {
            if (isLose)
            {
                finger.transform.localScale -= new Vector3(0.015f, 0.015f, 0);
                if (finger.transform.localScale.x <= 0.7f)
                {
                    isLose = false;
                    finger.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                }
            }
            else
            {
                finger.transform.localScale += new Vector3(0.015f, 0.015f, 0);
                if (finger.transform.localScale.x >= 1)
                {
                    isLose = true;
                    finger.transform.localScale = new Vector3(1f, 1f, 1);
                }
            }
        }

        // Pressing F ends the tutorial at once: it re-enables the JumpBtn sibling, destroys the
        // overlay, deactivates this object and restores normal time.
        if (Input.GetKeyDown(KeyCode.F))
        {
            blackboard.transform.parent.FindChild("JumpBtn").gameObject.SetActive(true);
            Destroy(blackboard);
            gameObject.SetActive(false);
            Time.timeScale = 1.0f;
        }
        
    }
    /// <summary>
    /// Trigger-driven transitions apply only in standalone tutorial mode; in Level mode these
    /// collisions do nothing here.
    /// </summary>
    private void OnTriggerEnter(Collider collision)
    {
        if (GlobalData.gameModeType == GameModeType.None)
        {
            // Only the first ground contact counts. It spawns a dust effect, shakes the camera,
            // sets the idle animation 0.1 s later and moves to state 2 after 1.5 s.
            if (collision.CompareTag("earth") && !isHaveFristLanding)
            {
                Instantiate(Resources.Load("Effect/AshExplode"), transform.position + new Vector3(0.2f, -0.5f, -3), Quaternion.identity);
                CameraMove_zh.Instance.ShakeCamera(0.06f, 0.0005f);
                isHaveFristLanding = true;
                Invoke("SetMainPlayIdleAnim", 0.1f);
                StartCoroutine(waitToGoNextState(1.5f, 2));
            }
            // Colliders tagged AIJump_0 are identified by name: Jump, Prop, Mine and Say start the
            // jump, pickup, mine and mount lessons at states 4, 11, 16 and 22. Touching the same
            // marker again while already in that state is ignored by SetTeachingState.
            if (collision.CompareTag("AIJump_0")&&collision.name=="Jump")
            {
                SetTeachingState(4);
            }
            if (collision.CompareTag("AIJump_0") && collision.name == "Prop")
            {
                SetTeachingState(11);
            }
            if (collision.CompareTag("AIJump_0") && collision.name == "Mine")
            {
                SetTeachingState(16);
            }
            if (collision.CompareTag("AIJump_0") && collision.name == "Say")
            {
                SetTeachingState(22);
            }
        }
    }

    /// <summary>
    /// With isJumpEvent set, consumes the flag and calls OnJump with jumpId; in the tutorial,
    /// jumpId 1 is used for the first jump and 2 for the follow-up in StateNine. Otherwise falls
    /// back to the controller's plain Jump.
    /// </summary>
    private void Jump()
    {
        if (isJumpEvent)
        {
            isJumpEvent = false;
            mainPlayer.GetComponent<CharacterControlOfMianPlayer>().OnJump(jumpId);
        }
        else
        {
            mainPlayer.GetComponent<CharacterControlOfMianPlayer>().Jump();
        }
    }
    /// <summary>
    /// Single entry point for state changes. Repeating the current number is a no-op, and a number
    /// outside 1 to 38 still overwrites state but runs nothing.
    /// </summary>
    private void SetTeachingState(int newState)
    {
        Debug.Log("SetTeachingState:    " + newState);
        if (state == newState) return;
        state = newState;
        switch (newState)
        {
            case State_1://一    段    剧    情
                StateOne();
                break;
           case State_2://镜    头    切    换
                StateTwo();
                break;
            case State_3:
                StateThree();
                break;
            case State_4://开    始    教    学    跳    跃
                StateFour();
                break;
            case State_5:
                StateFive();
                break;
            case State_6:
                StateSix();
                break;
            case State_7://二    连    跳    教    学
                StateSeven();
                break;
            case State_8:
                StateEight();
                break;
            case State_9:
                StateNine();
                break;
            case State_10:
                StateTen();
                break;
            case State_11://技    能    拾    取
                StateEleven(); 
                break;
            case State_12:
                StateTwelve(); 
                break;
            case State_13://技    能    释    放
                StateThirteen();
                break;
            case State_14:
                StateFourteen();
                break;
            case State_15:
                StateFifteen();
                break;
            case State_16://击    杀    教    学
                StateSixteen();
                break;
            case State_17:
                StateSeventeen();
                break;
            case State_18://死    亡    复    活
                StateEighteen();
                break;
            case State_19:
                StateNineteen();
                break;
            case State_20://大    招    教    学
                StateTwenty();
                break;
            case State_21:
                StateTwentyOne();
                break;
            case State_22:
                StateTwentyTwo();
                break;
            case State_23:
                StateTwentyThree();
                break;
            case State_24:
                StateTwentyFour();
                break;
            case State_25:
                StateTwentyFive();
                break;
            case State_26:
                StateTwentySix();
                break;
            case State_27:
                StateTwentySeven();
                break;
            case State_28:
                StateTwentyEight();
                break;
            case State_29:
                StateTwentyNight();
                break;
            case State_30:
                StateThirty();
                break;
            case State_31:
                StateThirtyOne();
                break;
            case State_32:
                StateThirtyTwo();
                break;
            case State_33:
                StateThirtyThree();
                break;
            case State_34:
                StateThirtyFour();
                break;
            case State_35:
                StateThirtyFive();
                break;
            case State_36:
                StateThirtySix();
                break;
            case State_37:
                StateThirtySeven();
                break;
            case State_38:
                StateThirtyEight();
                break;
        }
    }

    /// <summary>
    /// Arms the frame gate in Update and records the target state; the target only moves forward
    /// because stateId clamps. For example, TimeKeep(20, 3) lets the 21st frame's tap move on to
    /// state 3.
    /// </summary>
    private void TimeKeep(int a,int nextState)
    {
        timeSpeed = 0;
        timingLength = a;
        isTiming = true;
        stateId = nextState;
    }

    private void StateOne()
    {
        // Unpauses time and starts the game with the forest theme; clearing isfinal lets the
        // character fall, and the fall animation is applied 0.1 s later.
        Time.timeScale = 1;
        GlobalData.stageID = MapTheme.Forest;
        GameManager.intance.GameStart();
        mainCharacter.isfinal = false;
        Invoke("SetMainPlayDownAnim", 0.1f);
    }

    private void SetMainPlayDownAnim()
    {
        mainCharacter.GetCharacterAnim().SetToFallAnimation(mainPlayer);
    }

    private void SetMainPlayIdleAnim()
    {
        mainCharacter.GetCharacterAnim().SetAnimationToIdle(mainPlayer);
        mainCharacter.Heart();
    }
	
    /// <summary>
    /// Switches the character into its run state, then pauses the world behind a 0.7-alpha dimmer
    /// while the guider's welcome text shows. The tap gate opens after 20 frames and leads to state
    /// 3.
    /// </summary>
    private void StateTwo()
    {
        mainCharacter.GetFSM().SetCurrentState(Character_RunState.Instance());
        mainCharacter.RetrunHeart();
        CameraMove_zh.Instance.IsStart = true;
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        word_player.SetActive(false);
        guider.SetActive(true);
        guider_word.text = "欢迎来到酷跑世界，我将\n一步步把你培养成酷跑大师";
        sprite_guider.SetSprite("17");
        TimeKeep(20, 3);
    }
	
    /// <summary>
    /// Resumes play with the overlay cleared and the arrow under the player's People child shown.
    /// Disabling the blackboard collider stops the full-screen board from taking input while play
    /// continues.
    /// </summary>
    private void StateThree()
    {
        mainPlayer.transform.FindChild("People").FindChild("jiantou").gameObject.SetActive(true);
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        guider.SetActive(false);
        Time.timeScale = 1;
        blackboard.collider.enabled = false;
    }
	
    /// <summary>
    /// Pauses and enables the tap gate immediately with no frame delay. The tap makes Update call
    /// Jump with jumpId 1 and then move to state 5.
    /// </summary>
    private void StateFour()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        player.SetActive(true);
        word_player.SetActive(true);
        // Moves the player portrait 0.2 along negative z each time this runs; StateSeven does the
        // same, so the offsets add up.
        player.transform.position -= Vector3.forward * 0.2f;
        sprite_player.SetSprite("15");
        player.GetComponent<tk2dSprite>().SetSprite("guider");
        player.transform.FindChild("bg").FindChild("name").GetComponent<tk2dSprite>().SetSprite("巴赛岛居民");
        player_word.text = "遇到障碍物了，点击屏幕\n任意位置进行跳跃，跳！";
        isJumpEvent = true;
        jumpId = 1;
        clickEnable = true;
        stateId = 5;
    }
    /// <summary>
    /// Resumes and hides the prompt, finger and mask, then after 0.3 s of scaled time goes to state
    /// 9 for the second-jump prompt.
    /// </summary>
    private void StateFive()
    {
        Time.timeScale = 1f;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        StartCoroutine(waitToGoNextState(0.3f, 9));
    }
    private void StateSix()
    {
        mainPlayer.transform.FindChild("People").FindChild("jiantou").gameObject.SetActive(true);
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        guider.SetActive(false);
        Time.timeScale = 1;
        blackboard.collider.enabled = false;
    }
    /// <summary>
    /// Same shape as StateFour, with the double-jump text, the jump button shown, and state 8 as
    /// the tap target.
    /// </summary>
    private void StateSeven()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        player.SetActive(true);
        word_player.SetActive(true);
        player.transform.position -= Vector3.forward * 0.2f;
        sprite_player.SetSprite("15");
        player.GetComponent<tk2dSprite>().SetSprite("guider");
        player.transform.FindChild("bg").FindChild("name").GetComponent<tk2dSprite>().SetSprite("巴赛岛居民");
        player_word.text = "还不够！再次点击进行二连跳！";
        jumpBtn.SetActive(true);
        isJumpEvent = true;
        jumpId = 1;
        clickEnable = true;
        stateId =8;
    }
    private void StateEight()
    {
        Time.timeScale = 1f;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        StartCoroutine(waitToGoNextState(0.3f, 9));
    }
    /// <summary>
    /// Second step of the double jump: the tap issues OnJump with jumpId 2 and then goes to state
    /// 10.
    /// </summary>
    private void StateNine()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        player.SetActive(true);
        sprite_player.SetSprite("14");
        player_word.text = "还不够！再次点击进行二连跳！";
        isJumpEvent = true;
        jumpId = 2;
        clickEnable = true;
        stateId =State_10;
    }
    /// <summary>
    /// Resumes and plays the praise banner: InsertWord slides the barrage in and back out. Started
    /// by name, it can also be stopped by name.
    /// </summary>
    private void StateTen()
    {
        Time.timeScale = 1f;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        barrage.transform.FindChild("wordText").GetComponent<TextMesh>().text = "干的漂亮！";
        StartCoroutine("InsertWord");
    }
    /// <summary>
    /// Pauses on the pickup hint; the frame gate then lets a tap move to state 12.
    /// </summary>
    private void StateEleven()
    {
        
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        player.SetActive(true);
        sprite_player.SetSprite("13");
        player_word.text = "吃掉前面那个彩色球，\n你会随机获得一个技能";
        TimeKeep(20, State_12);
    }
    private void StateTwelve()
    {
        Time.timeScale = 1f;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        // The skill button's collider stays off from here until StateFourteen, so the skill cannot
        // be fired early; GetSkill turns it off again as well.
        skillBtn.collider.enabled = false;
    }
    /// <summary>
    /// Highlights the skill button by placing the lucency mask at its x and y with z -7.4, then
    /// gates a tap to state 14.
    /// </summary>
    private void StateThirteen()
    {
        Time.timeScale = 0;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        guider.SetActive(true);
        lucencyMask.SetActive(true);
        skillBtn.SetActive(true);
        lucencyMask.transform.position = new Vector3(skillBtn.transform.position.x, skillBtn.transform.position.y, -7.4f);
        sprite_guider.SetSprite("12");
        guider_word.text = "哇哦，是滑板技能";
        TimeKeep(20, State_14);
    }
    /// <summary>
    /// Has no timer or tap target of its own; ReleaseSkill is what moves it on, from 14 to 15, once
    /// the re-enabled skill button is used. The finger is offset 0.47 right and 0.55 down from the
    /// button.
    /// </summary>
    private void StateFourteen()
    {
        finger.SetActive(true);
        skillBtn.collider.enabled = true;
        finger.transform.position = new Vector3(skillBtn.transform.position.x + 0.47f, skillBtn.transform.position.y - 0.55f, -8);
        sprite_guider.SetSprite("11");
        guider_word.text = "滑板能够让你加速一段时间，\n点击技能图标使用技能";
    }
    private void StateFifteen()
    {       
        Time.timeScale = 1f;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
    }
    /// <summary>
    /// Same entry pattern as states 20, 22 and 24: if the character is dead, any previous
    /// WaitForAlive is stopped and a new one re-enters this state after revival. Otherwise the
    /// lesson runs.
    /// </summary>
    private void StateSixteen()
    {
        if (mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", State_16);
        }
        else
        {
            Time.timeScale = 0;
            // Spawns a mine 1.5 units ahead of the player at a fixed height. Its conjure field is
            // set to null and its collider's size is reassigned before the jump prompt is shown.
            Transform m_EffectTransform = MonoSingleton <AssembleModel>.Instance.Spawner("Mine", new Vector3(mainPlayer.transform.position.x + 1.5f, -1.66f, -1.1f), Quaternion.identity).transform;
            Debug.Log(mainPlayer.transform.position.x);
            Debug.Log(m_EffectTransform.transform.position.x);
            m_EffectTransform.GetComponent<Mine>().conjure = null;
            m_EffectTransform.FindChild("Collider").GetComponent<BoxCollider>().size = new Vector3(0.61f, 1.5f, 1f);
            m_EffectTransform.FindChild("Collider").GetComponent<BoxCollider>().size = new Vector3(0f, 0.7f, 0f);
            blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
            player.SetActive(true);
            sprite_player.SetSprite("10");
            player_word.text = "这是敌人释放的地雷技能，\n尝试着通过跳跃躲避他们！";
            // A tap after the 20-frame gate jumps with jumpId 1 and then moves to state 17.
            isJumpEvent = true;
            jumpId = 1;
            TimeKeep(20, State_17);
        }
    }
    private void StateSeventeen()
    {
        Time.timeScale = 1;
        finger.SetActive(false);
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        player.SetActive(false);
        isJumpEvent = false;
    }
    /// <summary>
    /// Pause after death. The tap is enabled immediately and goes to state 19, and ReleaseSkill
    /// also maps state 18 to 19.
    /// </summary>
    private void StateEighteen()
    {
        Debug.Log("StateEighteen");
        Time.timeScale = 0;
        isJumpEvent = false;
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        guider.SetActive(true);
        guider_word.text = "你被敌人击杀了，\n不过别着急，我们还有机会";
        clickEnable = true;
        stateId = State_19;
        sprite_guider.SetSprite("9");
    }

    private void StateNineteen()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
    }

    /// <summary>
    /// Points at the skill button for the big skill; stateId becomes 21, but clickEnable is not set
    /// here. ReleaseSkill is the shown path from 20 to 21.
    /// </summary>
    private void StateTwenty()
    {
        if (mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", State_20);
        }
        else
        {
            Time.timeScale = 0;
            
            blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
            finger.SetActive(true);
            skillBtn.collider.enabled = true;
            lucencyMask.SetActive(true);
            lucencyMask.transform.position = new Vector3(skillBtn.transform.position.x, skillBtn.transform.position.y, -7.4f);
            finger.transform.position = new Vector3(skillBtn.transform.position.x + 0.47f, skillBtn.transform.position.y - 0.55f, -8);
            guider.SetActive(true);
            guider_word.text = "使用你的大招精灵冲击\n一举击杀前方所有敌人吧";
            sprite_guider.SetSprite("3");
            stateId = State_21;
        }
    }
    /// <summary>
    /// Shows the pet button with its tk2dUIItem disabled, so it cannot be pressed yet. At z -7.5 it
    /// lies between the mask's -7.4 and the finger's -8.
    /// </summary>
    private void StateTwentyOne()
    {
        
        petBtn.gameObject.SetActive(true);
        petBtn.enabled = false;
        petBtn.transform.position = new Vector3(petBtn.transform.position.x, petBtn.transform.position.y, -7.5f);
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        isJumpEvent = false;
    }
    /// <summary>
    /// Mount prompt: a tap moves to state 23 once the character is alive.
    /// </summary>
    private void StateTwentyTwo()
    {
        if (mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", State_22);
        }
        else
        {
            Time.timeScale = 0;
            blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
            guider.SetActive(true);
            guider_word.text = "他们竟然使用坐骑，不过无需\n担心，快召唤出你的坐骑吧，当星\n星能量收集满就可以召唤坐骑了";
            clickEnable = true;
            stateId = State_23;
        }
    }

    /// <summary>
    /// Polls once per frame while the character is dead. Afterwards it zeroes state, because state
    /// already equals the stage that started the wait, and SetTeachingState would otherwise ignore
    /// the re-entry.
    /// </summary>
    private System.Collections.IEnumerator WaitForAlive(int stage)
    {
        while (mainCharacter.currentState == StateName.DeathState)
        {
            yield return 1;
        }
        state = 0;
        SetTeachingState(stage);
    }
    private void StateTwentyThree()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        guider.SetActive(false);
    }
    /// <summary>
    /// Enables the pet button and points finger and mask at it; ReleaseSkill moves state 24 on to
    /// 25.
    /// </summary>
    private void StateTwentyFour()
    {
        if (mainCharacter.currentState == StateName.DeathState)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", State_24);
        }
        else
        {
            Time.timeScale = 0;
            petBtn.enabled = true;
            blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
            finger.SetActive(true);
            finger.transform.position = new Vector3(petBtn.transform.position.x + 0.47f, petBtn.transform.position.y - 0.55f, -8);
            lucencyMask.SetActive(true);
            lucencyMask.transform.position = new Vector3(petBtn.transform.position.x, petBtn.transform.position.y, -7.4f);
            guider.SetActive(true);
            guider_word.text = "坐骑能量已集满，点击坐骑图标\n召唤坐骑";
        }
    }
    private void StateTwentyFive()
    {
        Time.timeScale = 1;
        petBtn.enabled = false;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        guider.SetActive(false);
        // Uses the public guard, so state 26 is scheduled only if stateId is still below 26, one
        // second later in scaled time.
        WaitToGoNextState(1, State_26);
    }
    /// <summary>
    /// If the character is dead or not mounted, waits for revival and then goes to state 27 instead
    /// of showing the mount-skill prompt. From the prompt, ReleaseSkill moves 26 to 27.
    /// </summary>
    private void StateTwentySix()
    {
        if (mainCharacter.currentState == StateName.DeathState || !mainCharacter.isMount)
        {
            StopCoroutine("WaitForAlive");
            StartCoroutine("WaitForAlive", State_27);
        }
        else
        {
            Time.timeScale = 0;
            petBtn.enabled = true;
            blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
            finger.SetActive(true);
            finger.transform.position = new Vector3(petBtn.transform.position.x + 0.47f, petBtn.transform.position.y - 0.55f, -8);
            lucencyMask.SetActive(true);
            lucencyMask.transform.position = new Vector3(petBtn.transform.position.x, petBtn.transform.position.y, -7.4f);
            guider.SetActive(true);
            guider_word.text = "再次点击坐骑可以释放坐骑\n技能哦，快试试吧！";
        }
    }
    /// <summary>
    /// Resting state: clears the dimmer, finger, mask and guider and leaves time running; Start
    /// also jumps here when a level needs no lesson.
    /// </summary>
    private void StateTwentySeven()
    {
        Time.timeScale = 1;
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        finger.SetActive(false);
        lucencyMask.SetActive(false);
        guider.SetActive(false);
    }
    /// <summary>
    /// Level dialogs run through the 20-frame tap gate: 28 to 29 to 30 and then 34. The guider here
    /// uses the sprite and name-plate sprite set on its own lines.
    /// </summary>
    private void StateTwentyEight()
    {
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        guider.SetActive(true);
        guider.GetComponent<tk2dSprite>().SetSprite("_guider");
        guider.transform.FindChild("bg").FindChild("name").GetComponent<tk2dSprite>().SetSprite("巴赛长老");
        sprite_guider.SetSprite("26");
        TimeKeep(20, 29);
    }
    private void StateTwentyNight()
    {
        // The two portraits shift z by 0.2 in opposite directions between lines, swapping their
        // depth as the speaker changes; only the speaker's bubble stays active.
        guider.transform.position -= Vector3.forward * 0.2f;
        player.SetActive(true);
        sprite_player.SetSprite("27");
        word_guider.SetActive(false);
        TimeKeep(20, 30);
    }
    private void StateThirty()
    {
        player.transform.position -= Vector3.forward * 0.2f;
        guider.transform.position += Vector3.forward * 0.2f;
        sprite_guider.SetSprite("28");
        word_player.SetActive(false);
        word_guider.SetActive(true);
        TimeKeep(20, 34);
    }
    /// <summary>
    /// Second dialog chain for level index 5: 31 to 32 to 33 and then 34, with the guider switched
    /// to the boss sprite.
    /// </summary>
    private void StateThirtyOne()
    {
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        guider.SetActive(true);
        guider.GetComponent<tk2dSprite>().SetSprite("boss");
        guider.transform.FindChild("bg").FindChild("name").GetComponent<tk2dSprite>().SetSprite("奇怪的巫医");
        sprite_guider.SetSprite("28");
        TimeKeep(20, 32);
    }
    private void StateThirtyTwo()
    {
        guider.transform.position -= Vector3.forward * 0.2f;
        player.SetActive(true);
        sprite_player.SetSprite("30");
        word_guider.SetActive(false);
        TimeKeep(20, 33);
    }
    private void StateThirtyThree()
    {
        player.transform.position -= Vector3.forward * 0.2f;
        guider.transform.position += Vector3.forward * 0.2f;
        sprite_guider.SetSprite("31");
        word_player.SetActive(false);
        word_guider.SetActive(true);
        TimeKeep(20, State_34);
    }
    /// <summary>
    /// Closes any dialog. Only on level index 2 it parents an extra BG/shouling instance under
    /// AnyClickToStart. It then starts the level and turns off the blackboard collider so play gets
    /// input.
    /// </summary>
    private void StateThirtyFour()
    {
        if (GlobalData.levelIndex == 2)
        {
            GameObject a = Instantiate(Resources.Load("BG/shouling"), new Vector3(0, 0.03f, 0), Quaternion.identity) as GameObject;
            a.transform.parent = TaskShowManager.instance.AnyClickToStart.transform;
            a.transform.localPosition = new Vector3(0, 0, -0.5f);
        }
        TaskShowManager.instance.ClickStart();
        blackboard.GetComponent<tk2dSprite>().color = Vector4.zero;
        blackboard.collider.enabled = false;
        guider.SetActive(false);
        player.SetActive(false);
    }
    /// <summary>
    /// Closing dialog chain 35 to 36 to 37 to 38, advanced by taps after the 20-frame gates; no
    /// shown code in this class enters 35.
    /// </summary>
    private void StateThirtyFive()
    {
        blackboard.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0.7f);
        guider.SetActive(true);
        word_guider.SetActive(true);
        sprite_guider.SetSprite("32");
        TimeKeep(20, 36);
    }
    private void StateThirtySix()
    {
        guider.transform.position -= Vector3.forward * 0.2f;
        player.SetActive(true);
        sprite_player.SetSprite("33");
        word_guider.SetActive(false);
        word_player.SetActive(true);
        TimeKeep(20, 37);
    }
    private void StateThirtySeven()
    {
        player.transform.position -= Vector3.forward * 0.2f;
        guider.transform.position += Vector3.forward * 0.2f;
        sprite_guider.SetSprite("34");
        word_player.SetActive(false);
        word_guider.SetActive(true);
        TimeKeep(20, 38);
    }
    /// <summary>
    /// Ends the tutorial: shows the level-end buttons and destroys the overlay and this object,
    /// which also stops its coroutines.
    /// </summary>
    private void StateThirtyEight()
    {
        LevelEndStat.instance.OpenButton();
        Destroy(blackboard);
        Destroy(gameObject);
    }
    /// <summary>
    /// Called when a skill is picked up. Ignored if this object is inactive. Otherwise it locks the
    /// skill button, applies the skill through the player controller, and moves to nextState after
    /// 0.5 s of scaled time.
    /// </summary>
    public void GetSkill(int skillId,int nextState)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        skillBtn.collider.enabled = false;
        CharacterControlOfMianPlayer.instance.SkillChoose(skillId);
        StartCoroutine(waitToGoNextState(0.5f, nextState));
    }

    /// <summary>
    /// Called when a skill or pet is used. Only the waiting states advance, 14, 18, 20, 24 and 26,
    /// each to the next number; in any other state the call does nothing.
    /// </summary>
    public void ReleaseSkill()
    {
        if(!gameObject.activeSelf)
        {
            return;
        }

        if(state==State_14)
        {
            SetTeachingState(State_15);
        }else if (state == 18)
        {
            SetTeachingState(State_19);
        }else if (state == 20)
        {
            SetTeachingState(21);
        }else if (state == 24)
        {
            SetTeachingState(25);
        }else if (state == 26)
        {
            SetTeachingState(27);
        }
    }
    /// <summary>
    /// Clears the account's new-player practise flag to 0 and runs SomeDataDeal; the state machine
    /// is not touched.
    /// </summary>
    public void GetEndEvent(int nextState)
    {
        Debug.Log("GetEndEvent");
        AccountInformation.GetInstance()._isNewPlayer_practise = 0;
        AccountInformation.GetInstance().SomeDataDeal();
    }

    /// <summary>
    /// Swaps the banner's word sprite and replays the slide-in animation.
    /// </summary>
    private void KillEvent()
    {
        barrage.transform.FindChild("word").GetComponent<tk2dSprite>().SetSprite("16");
        StartCoroutine("InsertWord");
    }
    /// <summary>
    /// Schedules nextState after t seconds only if it is ahead of stateId. Raising stateId first
    /// means a second call for the same or an earlier state is dropped. For example, with stateId
    /// 24, a call for 26 schedules it and a repeat call does nothing.
    /// </summary>
    public void  WaitToGoNextState(float t,int nextState)
    {
        if (stateId < nextState)
        {
            stateId = nextState;
            StartCoroutine(waitToGoNextState(t, nextState));
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a wait started while Time.timeScale is 0 does not finish
    /// until time resumes.
    /// </summary>
    private System.Collections.IEnumerator waitToGoNextState(float t,int nextState)
    {
        yield return new WaitForSeconds(t);
        SetTeachingState(nextState);
    }

    /// <summary>
    /// Slides the barrage to 0.5 left of the guider in 0.2 s, holds for 1 s of scaled time, then
    /// moves it back to x 8 in 0.3 s.
    /// </summary>
    private System.Collections.IEnumerator InsertWord()
    {
        yield return new WaitForSeconds(0.3f);
        iTween.MoveTo(barrage, iTween.Hash(new object[]
        {
            "x",guider.transform.position.x-0.5f,
            "time",0.2f,
            "easetype",iTween.EaseType.linear
        }));
        yield return new WaitForSeconds(1.0f);
        iTween.MoveTo(barrage, iTween.Hash(new object[]
        {
            "x",8,
            "time",0.3f,
            "easetype",iTween.EaseType.linear
        }));
    }
}
