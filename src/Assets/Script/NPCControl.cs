/*
 * Each frame sets the character's constant velocity from averageSpeed, adding or subtracting
 * rangeSpeed when the NPC trails or leads the main player by more than the set distances. Once the
 * race has started and until it finishes, it raycasts ahead to jump obstacles and down to
 * double-jump over nails. In level mode Start reads the tuning from the level table; otherwise the
 * speeds stay zero until SetSpeed is called. The finish trigger reports a rank once, and a prop
 * box starts a delayed skill release.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// NPC电脑角色（新手教学、关卡）：按平均速度跑，落后或领先主角太多时加减速，遇障碍跳跃，拾取道具箱后释放技能，到终点报名次
/// </summary>
public class NPCControl : MonoBehaviour
{
    public int AISkillLevel;
    public int JumpLevel;

    private float averageSpeed;
    private float rangeSpeed;
    private float fallMeetDistance;
    private float exceedMeetDistance;

    private Character character;
    private CharacterController characterController;
    private Transform jumpTarget;
    private bool isStartRun;
    private bool isFinish;
    private bool isHaveSkill;

    /// <summary>
    /// 平均速度、速度浮动、落后主角多远加速、领先主角多远减速
    /// </summary>
    public void SetSpeed(float averageSpeed, float rangeSpeed, float fallMeetDistance, float exceedMeetDistance)
    {
        this.averageSpeed = averageSpeed;
        this.rangeSpeed = rangeSpeed;
        this.fallMeetDistance = fallMeetDistance;
        this.exceedMeetDistance = exceedMeetDistance;
    }

    void Start()
    {
        character = GetComponent<Character>();
        characterController = GetComponent<CharacterController>();
        if (GlobalData.gameModeType == GameModeType.Level)
        {
            // Indexed by characterID - 2, so a computer with characterID 2 uses the first entry.
            LevelComputers data = LoadingResources.Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex].levelComputers[GetComponent<CharacterAttribute>().characterID - 2];
            AISkillLevel = data.playerLevel;
            JumpLevel = data.jumpLevel;
            SetSpeed(data.averageSpeed, data.rangeSpeed, data.fallMeetDistance, data.exceedMeetDistance);
        }
        // Paired with the removal in OnDestroy.
        GameManager.intance.StartRun += StartRun;
    }

    void OnDestroy()
    {
        GameManager.intance.StartRun -= StartRun;
    }

    void StartRun()
    {
        isStartRun = true;
    }

    void Update()
    {
        float speed = averageSpeed;
        Transform mainPlayer = CharacterAttributeOfMainPlayer.instance.mainPlayer;
        // For example, with fallMeetDistance 5, an NPC at x = 10 and the player at x = 20 give
        // delta -10, so the NPC speeds up.
        float delta = transform.position.x - mainPlayer.position.x;
        if (delta < -fallMeetDistance)
        {
            speed += rangeSpeed;
        }
        else if (delta > exceedMeetDistance)
        {
            speed -= rangeSpeed;
        }
        // Speed is set even before the start and after the finish; only jumping waits for
        // isStartRun.
        character.characterConstantVelocity = speed;
        if (!isStartRun || isFinish)
        {
            return;
        }
        RaycastHit hit;
        Vector3 origin = transform.position + new Vector3(-0.07f, 0.2f, 0);
        LayerMask layer = (1 << 9) | (1 << 14);
        if (characterController.isGrounded)
        {
            // Reach grows with JumpLevel (JumpLevel 2 gives 0.9). jumpTarget makes only one jump
            // decision per obstacle, even if that decision was not to jump.
            if (Physics.Raycast(new Ray(origin, Vector3.right), out hit, 0.5f + 0.2f * JumpLevel, layer) && hit.collider.transform != jumpTarget)
            {
                jumpTarget = hit.collider.transform;
                // Jump chance is 0.5 + 0.05 * AISkillLevel, so level 4 gives 0.7 and level 10 or
                // more always jumps.
                if (Random.Range(0f, 1f) < 0.5f + AISkillLevel * 0.05f)
                {
                    character.JumpOnce();
                }
            }
        }
        else if (characterController.velocity.y < 0 && Physics.Raycast(new Ray(origin, Vector3.down), out hit, 1.3f, layer) && hit.collider.CompareTag("nail"))
        {
            // Fires while falling when a nail-tagged collider lies within 1.3 below.
            character.JumpTwice();
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (!isFinish && collision.CompareTag("Finish"))
        {
            isFinish = true;
            // The rank is taken at the moment of crossing, from current positions and earlier
            // finishers.
            character.GetRank(CharacterMessage.intance.GetRank(transform));
        }
        if (collision.CompareTag("propBox") && !isHaveSkill)
        {
            isHaveSkill = true;
            // The skill fires 2 to 5 seconds later; isHaveSkill makes further boxes ignored until
            // it has been released.
            StartCoroutine("SkillRelease", Random.Range(2f, 5f));
        }
    }

    /// <summary>
    /// 拾取道具箱后延时释放技能（NPC 的第 1 个技能），释放不成功则稍后再试
    /// </summary>
    IEnumerator SkillRelease(float t)
    {
        yield return new WaitForSeconds(t);
        // Retries every 0.1 s until ReleaseSkill succeeds or the NPC finishes.
        while (!isFinish && !character.ReleaseSkill(1))
        {
            yield return new WaitForSeconds(0.1f);
        }
        isHaveSkill = false;
    }
}
