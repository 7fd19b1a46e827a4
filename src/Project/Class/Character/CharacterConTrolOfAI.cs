/*
 * Drives a computer-controlled racer: each frame Update steers its constant speed toward a target
 * distance and picks skill, jump and aim levels, while forward and downward raycasts find tagged
 * obstacles and start coroutines that jump once the obstacle is within a random distance. Start
 * subscribes to game, death and main-player events, and the race logic only runs after the
 * StartRun event sets isStartRun. The Silent/Null aiState flag is shared between the raycasts and
 * Update, which uses it to stop the idle jumping loop. Mount and skill release are retried every
 * 0.1 s by coroutines until the Character accepts them, and touching the Finish trigger stops
 * every coroutine and reports the rank.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CharacterConTrolOfAI : MonoBehaviour
{
    #region 变量
    private Character character;
    private CharacterAttribute characterAttribute;
    private TomatoTools tomatoTools;

    /// <summary>
    /// Skill passed to ReleaseSkill; stays 0 until Update picks one from the distance to the main
    /// player.
    /// </summary>
    private int skillID;
    private int rank;
    /// <summary>
    /// Star count period for releasing the mount, drawn once in Start from AISkillLevel.
    /// </summary>
    private int starNeed;

    public int AISkillLevel;
    public int JumpLevel;
    public int actionLevel;
    public float estimatedTime = 90f;

    private bool isHaveSkill;
    private bool groundedLastFrame;
    private bool isStartRun;
    private bool isFinish;
    private bool isMountReady;

    /// <summary>
    /// Silent is set by Start and by every obstacle hit; Update turns it to Null after stopping
    /// IdleCheck.
    /// </summary>
    private AIState aiState;

    private CharacterController characterController;

    private Vector3 positionLastFrame;

    private float stayTime;

    /// <summary>
    /// Last obstacle the forward ray reacted to, so the same collider does not re-trigger a jump
    /// roll every frame.
    /// </summary>
    private Transform rightTarget;

    /// <summary>
    /// Same role as rightTarget for the downward ray.
    /// </summary>
    private Transform downTarget;

    private Transform mainCharacter;

    public AIKinds aiKind;

    private float initialVelocity;

    private float initialTime;

    /// <summary>
    /// World x at race start, used by the Difficult mode to measure distance covered.
    /// </summary>
    private float initialPosition;

    /// <summary>
    /// Map length plus 50, the distance the Difficult mode expects to cover in estimatedTime
    /// seconds.
    /// </summary>
    private float mapLenth;

    private int AIKind_1;
    #endregion

    void Start()
    {
        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();
        tomatoTools = new TomatoTools();
        character.CharacterDeath += new Character.DeathAfter(DeathEvent);
        character.ReviveEvent += new Character.DeathAfter(ReviveEvent);
        GameManager.intance.StartRun += new GameManager.GameEvent(StartRun);
        CharacterAttributeOfMainPlayer.MainPlayerBetter += new CharacterAttributeOfMainPlayer.AIEvent(MainPlayerBetter);
        CharacterAttributeOfMainPlayer.MainPlayerKillMuch += new CharacterAttributeOfMainPlayer.AIEvent(MianPlayerKillMuch);
        CharacterAttributeOfMainPlayer.MainPlayerRestore += new CharacterAttributeOfMainPlayer.AIEvent(MainPlayerRestore);
        GameControl.onDisableConnect += new GameControl.NetworkEvent(OnDisableConnect);

        mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        isMountReady = false;
        isStartRun = false;
        isFinish = false;
        groundedLastFrame = true;
        aiState = AIState.Silent;
        positionLastFrame = Vector3.zero;
        stayTime = 0;
        initialVelocity = characterAttribute.velocity;
        mapLenth = CheckPointManager.intance.mapLength + 50f;
        aiKind = (AIKinds)tomatoTools.GetIntRandom(1, 4);
        // The kind drawn on the previous line is replaced, so Update runs the Interactive branch.
        aiKind = AIKinds.Interactive;
        AIKind_1 = tomatoTools.GetIntRandom(1, 4);
        actionLevel = tomatoTools.GetIntRandom(0, 11);
        // Uses the inspector value of AISkillLevel, since Update has not yet run; with
        // AISkillLevel 5 the period is drawn between 70 and 100.
        starNeed = GetIntRandom(80 - AISkillLevel * 2, 110 - AISkillLevel * 2);
    }

    void OnDisableConnect()
    {
        character.OnDisableConnect();
    }

    void StartRun()
    {
        isStartRun = true;
        initialTime = Time.time;
        initialPosition = transform.position.x;
        // The coroutine is started by name so that Update, DeathEvent and StopCoroutine calls by
        // the same name can stop it.
        StartCoroutine("IdleCheck", GetFloatRandom(1f, 2f));
    }

    /// <summary>
    /// Idle jumping before any obstacle is seen: jump after t seconds, then a second jump either
    /// quickly (0.2 to 0.4 s) or after 1 to 1.8 s, then restart itself with a new delay.
    /// </summary>
    IEnumerator IdleCheck(float t)
    {
        yield return new WaitForSeconds(t);
        Jump();
        // Chance of the quick follow-up jump grows with actionLevel; at actionLevel 7 the roll
        // must exceed 0.3, about 70 percent.
        if (GetFloatRandom(0f, 1f) > 1f - actionLevel * 0.1f)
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

    int GetIntRandom(int x, int y)
    {
        return tomatoTools.GetIntRandom(x, y);
    }
    float GetFloatRandom(float x, float y)
    {
        return tomatoTools.GetFloatRandom(x, y);
    }

    void Update()
    {
        bool isGroundedThisFrame = characterController.isGrounded;
        Vector3 currentFramePosition = transform.position;
        if (!isFinish && isStartRun)
        {
            // Forward ray runs on the ground or while falling, not while rising; downward ray runs
            // whenever airborne.
            if (isGroundedThisFrame || characterController.velocity.y < 0)
            {
                RayRightCreat();
            }
            if (!isGroundedThisFrame)
            {
                RayDownCreat();
            }
            if (aiState == AIState.Silent)
            {
                // Stopping by name halts the self-restarting idle loop; the first Update after
                // StartRun finds the Silent value set in Start and ends it.
                StopCoroutine("IdleCheck");
                aiState = AIState.Null;
            }
            // Counts the main player's stars, not this racer's: with starNeed 90 the mount is
            // queued when starGet is 89, and isMountReady blocks repeats until starGet reaches 99
            // and the remainder is 10.
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 0 && !isMountReady)
            {
                StartCoroutine("PetRelease");
                isMountReady = true;
            }
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 10 && isMountReady)
            {
                isMountReady = false;
            }
            // Exact position equality means the racer is stuck; after a full second without
            // movement it jumps to get free.
            if (positionLastFrame == currentFramePosition)
            {
                stayTime += Time.deltaTime;
                if (stayTime >= 1f)
                {
                    Jump();
                    stayTime = 0;
                }
            }
            else
            {
                positionLastFrame = currentFramePosition;
                stayTime = 0f;
            }
        }
        // Speed adjustment runs every frame, even before the start and after the finish, because
        // it sits outside the isStartRun check.
        if (aiKind == AIKinds.Interactive)
        {
            if (aiState != AIState.Lively)
            {
                // Positive delta means this racer is ahead of the main player.
                float delta = transform.position.x - mainCharacter.position.x;
                if (delta > -30f && delta < 30)
                {
                    // Speed and levels scale linearly inside ±30: at delta 12 speed drops by 0.36,
                    // AISkillLevel is (int)6.5 = 6 and JumpLevel is 3; at delta -12 speed rises by
                    // 0.36, AISkillLevel is 8 and JumpLevel is 7.
                    character.characterConstantVelocity = - 0.03f * delta + initialVelocity;
                    AISkillLevel = (int)(delta / 6 * -0.5f + 7.5f);
                    JumpLevel = (int)(-(delta / 6f) + 5f);
                }
                else if (delta < -30f)
                {
                    character.characterConstantVelocity = 0.9f + initialVelocity;
                    AISkillLevel = 10;
                    JumpLevel = 10;
                }
                else if (delta > 20f)
                {
                    character.characterConstantVelocity = -0.9f + initialVelocity;
                    AISkillLevel = 5;
                    JumpLevel = 0;
                }
                // Far behind, skill 2 is chosen; just behind (0 to -10), the skill depends on
                // AIKind_1, role and level, and other AIKind_1 values leave skillID unchanged.
                if (delta < -20f)
                {
                    skillID = 2;
                }
                else if (delta < 0 && delta > -10f)
                {
                    if (AIKind_1 == 2)
                    {
                        if (characterAttribute.roleLevel < 10)
                            skillID = GetSkill(4, 4, 4, 4);
                        else
                            skillID = GetSkill(4, 4, 4, 5);
                    }
                    else if (AIKind_1 == 3)
                    {
                        if (characterAttribute.roleLevel < 10)
                            skillID = GetSkill(1, 1, 3, 1);
                        else
                            skillID = GetSkill(5, 5, 4, 4);
                    }
                }
            }
        }
        else if (aiKind == AIKinds.Difficult)
        {
            float idealDistance = transform.position.x - initialPosition; //实际离起跑点的偏移距离
            // Expected progress is a constant pace: with mapLenth 900 and estimatedTime 90 the
            // target is 10 units per second, so 300 units after 30 s.
            float estimatedDistance = mapLenth / estimatedTime * (Time.time - initialTime); //预期离起跑点的偏移距离
            float delta = idealDistance - estimatedDistance;
            if(delta <= 15f && delta >= -15f)
            {
                // Within ±15 of the expected pace: at delta 6 speed drops by 0.24, AISkillLevel is
                // (int)6.5 = 6 and JumpLevel is (int)8.5 = 8.
                character.characterConstantVelocity = -0.04f * delta + initialVelocity;
                AISkillLevel = (int)(delta / 3f * -0.5f + 7.5f);
                JumpLevel = (int)(-(delta / 3f) * -0.5f + 7.5f);
            }
            else if(delta < -15f)
            {
                character.characterConstantVelocity = 0.6f + initialVelocity;
                AISkillLevel = 10;
                JumpLevel = 10;
            }
            else if(delta > 15f)
            {
                character.characterConstantVelocity = -0.6f + initialVelocity;
                AISkillLevel = 5;
                JumpLevel = 5;
            }
            if (delta < 0)
                skillID = 2;
        }
        groundedLastFrame = isGroundedThisFrame;
    }
    /// <summary>
    /// Picks one of four values by the racer's base role; any other role gives 0.
    /// </summary>
    int GetSkill(int a, int b, int c, int d)
    {
        int s = 0;
        switch (characterAttribute.roleID)
        {
            case BaseCharacterID.Dust:
                s = a;
                break;
            case BaseCharacterID.Ninja:
                s = b;
                break;
            case BaseCharacterID.MonkeyKing:
                s = c;
                break;
            case BaseCharacterID.Chip:
                s = d;
                break;
        }
        return s;
    }

    #region 事件响应
    void DeathEvent()
    {
        // Pending obstacle jumps are cancelled and targets cleared so the revived racer re-detects
        // obstacles from scratch; clearing isStartRun pauses the race logic in Update until
        // ReviveEvent.
        StopCoroutine("WaitforOnceJump");
        StopCoroutine("WaitforTwiceJump");
        rightTarget = null;
        downTarget = null;
        isStartRun = false;
    }

    void ReviveEvent()
    {
        isStartRun = true;
    }

    void MainPlayerBetter()
    {

    }
    void MianPlayerKillMuch()
    {

    }
    void MainPlayerRestore()
    {

    }
    #endregion

    #region 探测射线
    //射线探测前进方向障碍区
    void RayRightCreat()
    {
        // Origin is slightly behind and above the pivot; with the mask, only colliders on layers 9
        // and 14 are hit, up to 2.6 units ahead.
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f), Vector3.right);
        RaycastHit hitInfo;
        LayerMask layerToExclude = (1 << 9) | (1 << 14);
        // Most tags get a skill-based chance to jump; AIJump_-1 uses the inverse chance, and
        // AIJump_1 always schedules a jump.
        if (Physics.Raycast(ray, out hitInfo, 2.6f, layerToExclude))
        {
            if (hitInfo.collider.CompareTag("AIJump_0") && hitInfo.collider.transform != rightTarget)//1m要跳
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("nail") && hitInfo.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("wool") && hitInfo.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("shit") && hitInfo.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("nut") && hitInfo.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("mine") && hitInfo.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("glue") && hitInfo.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("badEgg") && hitInfo.collider.transform != rightTarget)
            {
                aiState = AIState.Silent;
                JumpOnceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("AIJump_-1") && hitInfo.collider.transform != rightTarget)//1m强制跳
            {
                aiState = AIState.Silent;
                JumpOnce(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("AIJump_1"))//0.5m要跳
            {
                aiState = AIState.Silent;
                // Without this check a new wait coroutine would start every frame while the ray
                // keeps hitting the same object.
                if (rightTarget != hitInfo.collider.transform)
                {
                    rightTarget = hitInfo.collider.transform;
                    StartCoroutine("WaitforOnceJump", rightTarget.tag);
                }
            }
        }
    }
    //射线探测下方墙面
    void RayDownCreat()
    {
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f), Vector3.down);
        RaycastHit hitInfo;
        LayerMask layerToExclude = (1 << 9) | (1 << 14);
        // The downward ray is shorter (1.3) than the range RayDown measures with (1.5), so a
        // detected obstacle is still measured on the next frames.
        if (Physics.Raycast(ray, out hitInfo, 1.3f, layerToExclude))
        {
            if (hitInfo.collider.CompareTag("nail") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("AIJump_00") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("wool") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("shit") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("nut") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("mine") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("glue") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("badEgg") && hitInfo.collider.transform != downTarget)
            {
                aiState = AIState.Silent;
                JumpTwiceChance(hitInfo.collider.transform);
            }
            else if (hitInfo.collider.CompareTag("AIJump_11") && hitInfo.collider.transform != downTarget)
            {
                downTarget = hitInfo.collider.transform;
                aiState = AIState.Silent;
                StartCoroutine("WaitforTwiceJump", downTarget.tag);
            }
        }
    }

    //探测正方向的跳跃障碍
    float RayRight(string name)
    {
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f), Vector3.right);
        RaycastHit hitInfo;
        LayerMask layerToExclude = (1 << 9) | (1 << 14);
        if (Physics.Raycast(ray, out hitInfo, 2.5f, layerToExclude))
        {
            if (hitInfo.collider.CompareTag(name))
            {
                return hitInfo.distance;
            }
        }
        return 2.5f;
    }
    //探测下方墙面
    float RayDown(string name)
    {
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f), Vector3.down);
        RaycastHit hitInfo;
        LayerMask layerToExclude = (1 << 9) | (1 << 14);
        if (Physics.Raycast(ray, out hitInfo, 1.5f, layerToExclude))
        {
            if (hitInfo.collider.CompareTag(name))
            {
                return hitInfo.distance;
            }
        }
        return 1.5f;
    }

    /// <summary>
    /// Jump chance is 0.5 plus 0.05 per AISkillLevel, so level 10 always jumps; the target is
    /// stored even on a failed roll so that object is not rolled again.
    /// </summary>
    void JumpOnceChance(Transform value)
    {
        float f = GetFloatRandom(0, 1f);
        if (f < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        rightTarget = value;
    }
    /// <summary>
    /// Inverse roll: jumps with chance 0.5 minus 0.05 per AISkillLevel, so 25 percent at level 5
    /// and never at level 10.
    /// </summary>
    void JumpOnce(Transform value)
    {
        float f = GetFloatRandom(0, 1f);
        if(f > 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        rightTarget = value;
    }

    IEnumerator WaitforOnceJump(string name)
    {
        // Jump trigger distance is random; higher JumpLevel narrows it toward mid range, e.g.
        // JumpLevel 5 gives 0.45 to 1.9.
        float no = GetFloatRandom(0.09f * JumpLevel, 2.5f - 0.12f * JumpLevel);
        float distance = RayRight(name);
        while (distance > no)
        {
            // Yielding a plain value waits one frame before measuring again.
            yield return 1;
            distance = RayRight(name);
        }
        yield return 0;
        Jump();
        // One frame after the jump the target is released so the same obstacle can be reacted to
        // again.
        yield return 2;
        rightTarget = null;
    }

    void JumpTwiceChance(Transform value)
    {
        float f = GetFloatRandom(0, 1f);
        if (f < 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforTwiceJump", value.tag);
        }
            downTarget = value;
    }

    //该射线探测碰到墙等待跳
    IEnumerator WaitforTwiceJump(string name)
    {
        // With JumpLevel 5 the trigger height is between 0.3 and 1.2; the jump happens in the air,
        // so Jump uses the second jump.
        float no = GetFloatRandom(0.06f * JumpLevel, 1.5f - 0.06f * JumpLevel);
        float distance = RayDown(name);
        while (distance > no)
        {
            yield return 1;
            distance = RayDown(name);
        }
        yield return 0;
        Jump();
    }
    #endregion

    /// <summary>
    /// Grounded gives a normal jump, airborne gives the double jump; timing from the callers
    /// decides which one happens.
    /// </summary>
    void Jump()
    {
        if(characterController.isGrounded)
            character.JumpOnce(0f);    
        else
            character.JumpTwice();
    }

    #region 释放坐骑
    IEnumerator PetRelease()
    {
        // Higher AISkillLevel releases the mount sooner: at level 10 the delay is 1 to 3 s, at
        // level 0 it is 2 to 6 s.
        yield return new WaitForSeconds(GetFloatRandom(2f - AISkillLevel * 0.1f, 6f - AISkillLevel * 0.3f));
        StartCoroutine("WaitMount");
    }
    IEnumerator WaitMount()
    {
        bool attackFlag = false;
        // ReleaseMount is retried every 0.1 s until it returns true; attackFlag is not used.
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
    #endregion
    #region 释放技能
    IEnumerator SkillReleaseDelay(float t)
    {
        yield return new WaitForSeconds(t);
        StartCoroutine("SkillRelease");
    }
    /// <summary>
    /// Retries every 0.1 s until ReleaseSkill accepts skillID; success clears isHaveSkill so the
    /// next prop box can queue another skill.
    /// </summary>
    IEnumerator SkillRelease()
    {
        if (!isFinish)
        {
            if (character.ReleaseSkill(skillID, 1))
            {
                isHaveSkill = false;
                yield return 1;
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine("SkillRelease");
            }
        }
        else
        {
            yield return 0;
            StopCoroutine("SkillRelease");
        }
    }
    #endregion
    #region 结束事件
    void OnTriggerEnter(Collider collision)
    {
        // Guide prop boxes are ignored, and only one skill is queued at a time.
        if (collision.gameObject.CompareTag("propBox") && collision.gameObject.name != "prop_guide" && collision.gameObject.name != "prop_guide_1" && !isHaveSkill)
        {
            isHaveSkill = true;
            StartCoroutine("SkillReleaseDelay", GetFloatRandom(2f, 5f));
        }
        if (collision.gameObject.CompareTag("Finish"))
        {
            isFinish = true;
            // Stops the idle loop, jump waits and pending mount or skill retries before the rank
            // is read.
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
        // Triggers an immediate mount release on the Mount-named AIJump_0 trigger, only in the
        // None game mode.
        if (GlobalData.gameModeType == GameModeType.None
                && collision.CompareTag("AIJump_0")
                && collision.name == "Mount")
            StartCoroutine("WaitMount");
    }

    void OnTriggerStay(Collider collision)
    {
        // Repeats the finish handling if the racer is already inside the Finish trigger, guarded
        // so it runs only once.
        if (collision.gameObject.CompareTag("Finish") && !isFinish)
        {
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
    }
    #endregion

    void OnDestroy()
    {
        // Removing a newly built delegate works because delegate equality compares target and
        // method; without this the static events would keep calling a destroyed component.
        character.CharacterDeath -= new Character.DeathAfter(DeathEvent);
        character.ReviveEvent -= new Character.DeathAfter(ReviveEvent);
        GameManager.intance.StartRun -= new GameManager.GameEvent(StartRun);
        CharacterAttributeOfMainPlayer.MainPlayerBetter -= new CharacterAttributeOfMainPlayer.AIEvent(MainPlayerBetter);
        CharacterAttributeOfMainPlayer.MainPlayerKillMuch -= new CharacterAttributeOfMainPlayer.AIEvent(MianPlayerKillMuch);
        CharacterAttributeOfMainPlayer.MainPlayerRestore -= new CharacterAttributeOfMainPlayer.AIEvent(MainPlayerRestore);
        GameControl.onDisableConnect -= new GameControl.NetworkEvent(OnDisableConnect);
    }
}
