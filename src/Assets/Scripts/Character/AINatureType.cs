/*
 * Drives a computer-controlled racer. Once the game's StartRun event fires, it may jump on a
 * random idle rhythm, then casts short rays right and down each frame to spot tagged hazards and
 * jump markers. Coroutines then wait until the target is close enough and jump. Difficulty values
 * read from the current level's checkpoint data set the chance of reacting, the jump-distance
 * window and the pet release timing. Start subscribes the event handlers that OnDestroy removes,
 * and a Finish trigger stops every coroutine and reports the rank.
 */
using UnityEngine;

public class AINatureType : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start; raises the chance of reacting to a hazard (0.5 plus 0.05 per level)
    /// and shortens the pet release delay.
    /// </summary>
    public int AISkillLevel;

    /// <summary>
    /// Overwritten in Start; shifts the random distance at which a scheduled jump fires.
    /// </summary>
    public int JumpLevel;

    /// <summary>
    /// Scales the chance, 0.1 per point, of starting Lively and of a quick second idle jump.
    /// </summary>
    public int actionLevel;

    private Character character;

    private CharacterAttribute characterAttribute;

    private CharacterController characterController;

    private TomatoTools tomatoTools;

    /// <summary>
    /// Chosen on entering a prop box and used by SkillRelease.
    /// </summary>
    private int skillID;

    private int rank;

    /// <summary>
    /// Blocks picking up another skill until the held one has been released.
    /// </summary>
    private bool isHaveSkill;

    private bool RayDownOpen;

    private bool groundedLastFrame;

    private bool isStartRun;

    private bool isFinish;

    private bool isMountReady;

    private bool isLoadOK;

    /// <summary>
    /// Silent marks a state Update turns into Null after stopping IdleCheck, so idle jumping ends
    /// once any hazard or marker is seen. A racer left Silent by Start loses its idle loop on its
    /// first running frame.
    /// </summary>
    private AIState aiState;

    private Vector3 positionLastFrame;

    private float stayTime;

    private Transform rightTarget;

    private Transform downTarget;

    private Transform mainCharacter;

    /// <summary>
    /// Period, in the main player's star count, at which a pet release is scheduled.
    /// </summary>
    private int starNeed;

    private void Awake()
    {
        // Stays false until Start finishes, so OnDestroy unsubscribes only handlers that were
        // actually added.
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
        CharacterAttributeOfMainPlayer.MainPlayerBetter += MainPlayerBetter;
        CharacterAttributeOfMainPlayer.MainPlayerKillMuch += MianPlayerKillMuch;
        CharacterAttributeOfMainPlayer.MainPlayerRestore += MainPlayerRestore;
        GameControl.onDisableConnect += OnDisableConnect;
        mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        CheckPointData checkPointData = Singleton<LoadingResources>.Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex];
        // Per-racer arrays are indexed by characterID - 2; ID 2 reads index 0, and an ID below 2
        // would index out of range.
        AISkillLevel = checkPointData.playerLevel[characterAttribute.characterID - 2];
        JumpLevel = checkPointData.jumpLevel[characterAttribute.characterID - 2];
        isMountReady = false;
        isStartRun = false;
        isFinish = false;
        groundedLastFrame = true;
        RayDownOpen = false;
        aiState = AIState.Silent;
        positionLastFrame = Vector3.zero;
        stayTime = 0f;
        isLoadOK = true;
        actionLevel = tomatoTools.GetIntRandom(0, 11);
        // E.g. AISkillLevel 5 draws between 70 and 100, so better racers release pets at lower
        // star counts.
        starNeed = GetIntRandom(80 - AISkillLevel * 2, 110 - AISkillLevel * 2);
        // E.g. actionLevel 3 gives a threshold of 0.7, so about a 30% chance of starting Lively.
        if (GetFloatRandom(0f, 1f) > 1f - 0.1f * (float)actionLevel)
        {
            aiState = AIState.Lively;
        }
    }

    private void OnDisableConnect()
    {
        character.OnDisableConnect();
    }

    private void StartRun()
    {
        isStartRun = true;
        // Started by name so StopCoroutine("IdleCheck") can stop it.
        StartCoroutine("IdleCheck", GetFloatRandom(1f, 2f));
    }

    /// <summary>
    /// Jumps after t seconds, then jumps again either soon (landing in the air as a double jump) or
    /// after a longer pause. It then restarts itself with a new delay, running until stopped.
    /// </summary>
    private System.Collections.IEnumerator IdleCheck(float t)
    {
        yield return new WaitForSeconds(t);
        Jump();
        if (GetFloatRandom(0f, 1f) > 1f - 0.1f * (float)actionLevel)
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
        bool flag = characterController.isGrounded;
        Vector3 position = transform.position;
        // Obstacle logic runs only between StartRun (or a revive) and reaching the finish.
        if (!(isFinish || !isStartRun))
        {
            // Looks ahead while grounded or falling; looks down only while airborne.
            if (flag || characterController.velocity.y < 0f)
            {
                RayRightCreat();
            }
            if (!flag)
            {
                RayDownCreat();
            }
            if (aiState == AIState.Silent)
            {
                StopCoroutine("IdleCheck");
                aiState = AIState.Null;
            }
            // E.g. starNeed 90 triggers at starGet 89, 179 and so on. isMountReady keeps it from
            // restarting every frame while the count stays there.
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 0 && !isMountReady)
            {
                StartCoroutine("PetRelease");
                isMountReady = true;
            }
            // Re-arms the trigger ten stars later (starGet 99 for starNeed 90), so the next
            // multiple can fire again.
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 10 && isMountReady)
            {
                isMountReady = false;
            }
            // If the racer has not moved for a full second of frames, it jumps to get unstuck.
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
        groundedLastFrame = flag;
    }

    private void DeathEvent()
    {
        // Cancels pending obstacle jumps and clears both targets so the same objects can be
        // reacted to after revival. isStartRun false pauses Update's logic until ReviveEvent.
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

    private void MainPlayerBetter()
    {
    }

    private void MianPlayerKillMuch()
    {
    }

    private void MainPlayerRestore()
    {
    }

    /// <summary>
    /// Casts 2.6 units to the right from a point slightly behind and above the racer. Each hazard
    /// is handled once per transform by comparing it with rightTarget. Hazards use a skill-based
    /// roll, AIJump_-1 uses the inverted roll, and AIJump_1 always schedules a jump.
    /// </summary>
    private void RayRightCreat()
    {
        Ray ray = new Ray(base.transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.right);
        RaycastHit hitInfo;
        // Layer mask shared by every ray in this class.
        int num = 16896;
        if (!Physics.Raycast(ray, out hitInfo, 2.6f, num))
        {
            return;
        }
        if (hitInfo.collider.CompareTag("AIJump_0") && hitInfo.collider.transform != rightTarget)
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
        else if (hitInfo.collider.CompareTag("AIJump_-1") && hitInfo.collider.transform != rightTarget)
        {
            aiState = AIState.Silent;
            JumpOnce(hitInfo.collider.transform);
        }
        else if (hitInfo.collider.CompareTag("AIJump_1"))
        {
            aiState = AIState.Silent;
            if (rightTarget != hitInfo.collider.transform)
            {
                rightTarget = hitInfo.collider.transform;
                StartCoroutine("WaitforOnceJump", rightTarget.tag);
            }
        }
    }

    /// <summary>
    /// Downward counterpart of RayRightCreat over 1.3 units, using downTarget and the second-jump
    /// path. AIJump_11 always schedules a jump.
    /// </summary>
    private void RayDownCreat()
    {
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.down);
        RaycastHit hitInfo;
        int num = 16896;
        if (!Physics.Raycast(ray, out hitInfo, 1.3f, num))
        {
            return;
        }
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

    /// <summary>
    /// Returns the hit distance only when the named tag is hit; otherwise it returns the full 2.5,
    /// which keeps WaitforOnceJump polling.
    /// </summary>
    private float RayRight(string name)
    {
        Ray ray = new Ray(base.transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.right);
        RaycastHit hitInfo;
        int num = 16896;
        if (Physics.Raycast(ray, out hitInfo, 2.5f, num) && hitInfo.collider.CompareTag(name))
        {
            return hitInfo.distance;
        }
        return 2.5f;
    }

    private float RayDown(string name)
    {
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0f), Vector3.down);
        RaycastHit hitInfo;
        int num = 16896;
        if (Physics.Raycast(ray, out hitInfo, 1.5f, num) && hitInfo.collider.CompareTag(name))
        {
            return hitInfo.distance;
        }
        return 1.5f;
    }

    /// <summary>
    /// E.g. AISkillLevel 4 jumps on a roll below 0.7, about 70%. The target is recorded even on a
    /// failed roll, so it is not rolled for again.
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

    /// <summary>
    /// Inverted roll: AISkillLevel 4 jumps only on a roll above 0.7, about 30%.
    /// </summary>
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
    /// E.g. JumpLevel 5 picks t between 0.45 and 1.9. The loop polls once per frame until the
    /// tagged object is within t, then jumps. Two frames later it clears rightTarget so the same
    /// object can trigger again.
    /// </summary>
    private System.Collections.IEnumerator WaitforOnceJump(string name)
    {
        float t = GetFloatRandom((float)JumpLevel * 0.09f, 2.5f - (float)JumpLevel * 0.12f);
        float firstRay = RayRight(name);
        while (firstRay > t)
        {
            yield return 1;
            firstRay = RayRight(name);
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
    /// E.g. JumpLevel 5 picks t between 0.3 and 1.2 below the racer, then jumps once that close.
    /// </summary>
    private System.Collections.IEnumerator WaitforTwiceJump(string name)
    {
        float t = GetFloatRandom((float)JumpLevel * 0.06f, 1.5f - (float)JumpLevel * 0.06f);
        float firstRay = RayDown(name);
        while (firstRay > t)
        {
            yield return 1;
            firstRay = RayDown(name);
        }
        yield return 0;
        Jump();
    }

    private void Jump()
    {
        // The same call gives a first jump on the ground and a second jump in the air. RayDownOpen
        // tracks which one was used.
        if (characterController.isGrounded)
        {
            character.JumpOnce(0f);
            RayDownOpen = true;
        }
        else
        {
            character.JumpTwice();
            RayDownOpen = false;
        }
    }

    /// <summary>
    /// E.g. AISkillLevel 5 waits 1.5 to 4.5 seconds, then tries a mount, and tries again 1 to 2
    /// seconds later.
    /// </summary>
    private System.Collections.IEnumerator PetRelease()
    {
        yield return new WaitForSeconds(GetFloatRandom(2f - 0.1f * (float)AISkillLevel, 6f - 0.3f * (float)AISkillLevel));
        StartCoroutine("WaitMount");
        yield return new WaitForSeconds(GetFloatRandom(1f, 2f));
        StartCoroutine("WaitMount");
    }

    /// <summary>
    /// Retries every 0.1 seconds until ReleaseMount reports success.
    /// </summary>
    private System.Collections.IEnumerator WaitMount()
    {
        bool flag = false;
        if (!character.ReleaseMount(out flag))
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine("WaitMount");
        }
        else
        {
            yield return 1;
        }
    }

    private System.Collections.IEnumerator SkillReleaseDelay(float t)
    {
        yield return new WaitForSeconds(t);
        StartCoroutine("SkillRelease");
    }

    /// <summary>
    /// Retries every 0.1 seconds until the held skill is released, then frees the slot for the next
    /// prop box. After the finish it stops instead.
    /// </summary>
    private System.Collections.IEnumerator SkillRelease()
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
            yield return 1;
            StopCoroutine("SkillRelease");
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        // A box picked up while a skill is still held gives nothing new.
        if (collision.gameObject.CompareTag("propBox") && !isHaveSkill)
        {
            isHaveSkill = true;
            skillID = characterAttribute.GetSkillChance();
            StartCoroutine("SkillReleaseDelay", GetFloatRandom(2f, 5f));
        }
        if (collision.gameObject.CompareTag("Finish"))
        {
            // Stopping all coroutines ends idle, obstacle, pet and skill behaviour at the line.
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
    }

    private void OnTriggerStay(Collider collision)
    {
        // Catches a racer already overlapping the finish when Enter did not fire. The isFinish
        // guard keeps the rank from being reported twice.
        if (collision.gameObject.CompareTag("Finish") && !isFinish)
        {
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
    }

    private void OnDestroy()
    {
        // Removes the handlers from the character, the game manager and the static events, so they
        // are not called on this destroyed component.
        if (isLoadOK)
        {
            character.CharacterDeath -= DeathEvent;
            character.ReviveEvent -= ReviveEvent;
            GameManager.intance.StartRun -= StartRun;
            CharacterAttributeOfMainPlayer.MainPlayerBetter -= MainPlayerBetter;
            CharacterAttributeOfMainPlayer.MainPlayerKillMuch -= MianPlayerKillMuch;
            CharacterAttributeOfMainPlayer.MainPlayerRestore -= MainPlayerRestore;
            GameControl.onDisableConnect -= OnDisableConnect;
        }
    }
}
