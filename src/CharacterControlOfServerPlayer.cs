/*
 * Drives a remote player's character on this client from calls made elsewhere, forwarding jump,
 * skill and mount requests to the Character component. Skill and mount releases retry every 0.1
 * seconds in coroutines until they succeed. Every frame, Update pushes the frame time and position
 * into a 20-entry rolling history. JumpFinish reads that history to shift a server-reported
 * position forward by the distance moved during part of the reported delay. Reaching a Finish
 * trigger or the EndRun event sets isFinish and stops all coroutines. A disconnect or room leave
 * parks the object at an offline slot and deactivates it.
 */
using UnityEngine;
using System.Collections;
using KBEngine;
using System.Collections.Generic;

public class CharacterControlOfServerPlayer : MonoBehaviour
{
    private Character character;
    private CharacterAttribute characterAttribute;
    private CharacterController characterController;
    private bool groundedLastFrame;

    private Vector3 positionLastFrame = new Vector3();

    private int rank;

    private bool isFinish;
    private Transform mTransform;
    private bool doubleJumpEnable = false;


    /// <summary>
    /// One frame's sample: that frame's Time.deltaTime in seconds and the transform position taken
    /// in that frame's Update.
    /// </summary>
    public struct LastRecord
    {
        public float lastFrameTime;
        public Vector3 lastFramePos; // 前一帧的位置。
    }


    /// <summary>
    /// Rolling history of the last 20 frames, oldest at index 0 and newest at the end; Start fills
    /// it and Update keeps its count fixed.
    /// </summary>
    public List<LastRecord> lastRecords = new List<LastRecord>();


    void OnEnable()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Pre-filling 20 zeroed records gives Update an element to remove from the first frame on,
        // and lets JumpFinish index the newest and oldest entries right away.
        for (int i = 0; i < 20; ++i)
        {
            LastRecord lastRecord = new LastRecord();
            lastRecord.lastFrameTime = 0;
            lastRecord.lastFramePos = Vector3.zero;
            lastRecords.Add(lastRecord);
        }

        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();

        // Handlers added here are removed in OnDisable and OnDestroy; removing with a new delegate
        // instance works because delegates compare by target and method.
        character.CharacterDeath += new Character.DeathAfter(DeathEvent);
        character.ReviveEvent += new Character.DeathAfter(ReviveEvent);
        GameManager.intance.StartRun += new GameManager.GameEvent(StartRun);
        GameManager.intance.EndRun += new GameManager.GameEvent(EndRun);
        GameControl.onDisableConnect += new GameControl.NetworkEvent(OnDisableConnect);

        mTransform = transform;
        installEvents();

    }

    public void installEvents()
    {
    }

    /// <summary>
    /// Reacts only when the departing plot matches this character's ID and the object is still
    /// active, so leave notices for other players or repeated notices do nothing.
    /// </summary>
    public void onLeaveRoom(int plot)
    {
        if (characterAttribute.characterID == plot && this.gameObject.activeSelf)
        {
            GlobalData.network.Add(plot);

            OnDisableConnect();
        }
    }

    void OnDisableConnect()
    {
        // After this character has ended its race it stays put. Otherwise offLineRank is
        // decremented and the object is moved to x = -offLineRank, so successive disconnects land
        // at different x values; for example, offLineRank going from 0 to -1 puts it at x = 1.
        if (!character.isEndRace)
        {
            ShowRoleRankInGame.instance.offLineRank -= 1;
            this.gameObject.transform.position = Vector3.left * ShowRoleRankInGame.instance.offLineRank;
            CharacterMessage.intance.OnDisableConnect(this.transform);
            // Deactivating runs OnDisable, which drops this object's event subscriptions.
            gameObject.SetActive(false);
        }

    }

    void DeathEvent()
    {
    }

    void ReviveEvent()
    {
    }

    void StartRun()
    {
    }

    /// <summary>
    /// Setting isFinish makes any later SkillRelease step exit, and StopAllCoroutines cancels
    /// pending skill and mount retries at once.
    /// </summary>
    public void EndRun()
    {
        isFinish = true;
        StopAllCoroutines();
    }


    public void ReleaseSkill(int skillID)
    {
        // The coroutine is started by name so that StopCoroutine("SkillRelease") and the by-name
        // restarts inside it refer to the same routine; the string form carries the single skillID
        // argument.
        StartCoroutine("SkillRelease", skillID);
    }

    IEnumerator SkillRelease(int skillID)
    {

        if (!isFinish)
        {
            // A failed release waits 0.1 s and starts a fresh coroutine for the next try, so
            // retries continue every 0.1 s until ReleaseSkill returns true or isFinish is set.
            if (character.ReleaseSkill(skillID, 1))
                yield return 1;
            else
            {
                yield return new WaitForSeconds(0.1f);
                StartCoroutine("SkillRelease", skillID);
            }
        }
        else
        {
            yield return 0;
            StopCoroutine("SkillRelease");
        }
    }

    public void ReleasePet()
    {
        StartCoroutine("WaitMount");
    }

    IEnumerator WaitMount()
    {
        bool attackFlag = false;
        // Retries the mount release every 0.1 s until it succeeds; unlike SkillRelease it does not
        // check isFinish, so only StopAllCoroutines ends a pending retry.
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

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Finish"))
        {
            isFinish = true;
            StopAllCoroutines();
        }

    }

    void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.CompareTag("Finish"))
        {
            // The isFinish guard keeps StopAllCoroutines from running again on every frame the
            // collider stays inside the Finish trigger.
            if (!isFinish)
            {
                isFinish = true;
                StopAllCoroutines();
            }

        }
    }

    public void Jump(Vector3 pos, float delayTime, int jumpStep)
    {
        // jumpStep 1 triggers a single jump and 2 a double jump; any other value does nothing.
        if (jumpStep == 1)
        {
            character.JumpOnce(0);
        }
        else if (jumpStep == 2)
        {
            character.JumpTwice();
        }
    }

    public void Jump(int jumpStep)
    {
        if (jumpStep == 1)
        {
            character.JumpOnce(0);
        }
        else if (jumpStep == 2)
        {
            character.JumpTwice();
        }
    }

    public void JumpFinish(Vector3 pos, float delayTime)
    {
        Debug.Log("origin Pos : " + transform.position + "; nowPos : " + pos);
        // Only half the reported delay is used, and it is treated as milliseconds, because each
        // frame's seconds are multiplied by 1000 before being subtracted.
        delayTime = delayTime * 0.5f;
        int index = 0;
        // Walks back from the newest record until the summed frame times cover the delay. For
        // example, a delay of 100 becomes 50; with 16 ms frames the remainder goes 34, 18, 2, -14
        // and stops at index 16. If all 20 frames never cover it, index stays 0, the oldest
        // record.
        for (int i = lastRecords.Count - 1; i >= 0; --i)
        {
            delayTime -= lastRecords[i].lastFrameTime * 1000;

            if (delayTime <= 0)
            {
                index = i;
                break;
            }
        }

        float accelerateDis;

        // The x distance this object moved locally between the chosen record and the newest one;
        // in the example, the x at index 19 minus the x at index 16.
        accelerateDis = lastRecords[lastRecords.Count - 1].lastFramePos.x - lastRecords[index].lastFramePos.x;

        // Takes x and y from the given position, adds the local travel to x, and keeps the current
        // z.
        transform.position = new Vector3(pos.x + accelerateDis, pos.y, transform.position.z);
    }


    void Update()
    {
        // Dropping the oldest record before appending keeps the list at exactly 20 records.
        lastRecords.RemoveAt(0);

        LastRecord lastRecord = new LastRecord();
        lastRecord.lastFrameTime = Time.deltaTime;
        lastRecord.lastFramePos = transform.position;
        lastRecords.Add(lastRecord);
    }

    void OnDisable()
    {
        character.CharacterDeath -= new Character.DeathAfter(DeathEvent);
        character.ReviveEvent -= new Character.DeathAfter(ReviveEvent);
        GameManager.intance.StartRun -= new GameManager.GameEvent(StartRun);
        GameManager.intance.EndRun -= new GameManager.GameEvent(EndRun);
        GameControl.onDisableConnect -= new GameControl.NetworkEvent(OnDisableConnect);

        // Drops every KBEngine out-event registration tied to this object.
        KBEngine.Event.deregisterOut(this);
    }

    void OnDestroy()
    {
        character.CharacterDeath -= new Character.DeathAfter(DeathEvent);
        character.ReviveEvent -= new Character.DeathAfter(ReviveEvent);
        GameManager.intance.StartRun -= new GameManager.GameEvent(StartRun);
        GameControl.onDisableConnect -= new GameControl.NetworkEvent(OnDisableConnect);
        KBEngine.Event.deregisterOut(this);
    }
}
