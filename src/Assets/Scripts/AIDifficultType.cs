/*
 * Drives a computer-controlled racer. After StartRun fires, each frame casts rays right and down
 * to spot tagged obstacles, and schedules jumps through named coroutines whose odds and timing
 * scale with AISkillLevel and JumpLevel. Update also compares distance covered with an ideal pace
 * derived from mapLenth and estimatedTime, and adjusts the character's constant velocity and both
 * levels to pull the racer back toward that pace. The main player's star count triggers mount
 * release, and prop boxes schedule skill release. Touching the Finish trigger stops every
 * coroutine and reports the rank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIDifficultType : MonoBehaviour
{

    private Character character;
    private CharacterAttribute characterAttribute;
    private CharacterController characterController;
    private TomatoTools tomatoTools;

    /// <summary>
    /// Set from GetSkillChance on pickup, and forced to 2 in Update on any frame the racer is
    /// behind the ideal pace.
    /// </summary>
    private int skillID;//缓存道具的ID
    private int rank; //玩家名次
    private bool isHaveSkill;//是否持有道具
    private bool groundedLastFrame;//上一帧是否接地
    private bool isStartRun;//游戏是否开始
    private bool isFinish;//是否到达终点 
    /// <summary>
    /// Guards PetRelease so it starts only once per star cycle; Update clears it ten stars later.
    /// </summary>
    private bool isMountReady;//术语准时机是否到达
    /// <summary>
    /// Set to Silent whenever a ray handles an obstacle; Update then stops IdleCheck and moves to
    /// Null, and only StartRun starts IdleCheck again.
    /// </summary>
    private AIState aiState;

    private Vector3 positionLastFrame;//上一帧的位置
    private float stayTime;//滞留计时器

    /// <summary>
    /// Remembers the obstacle last handled by the right ray so the same transform is not
    /// rescheduled every frame; WaitforOnceJump and DeathEvent clear it.
    /// </summary>
    private Transform rightTarget;//满足的触发器                               
    private Transform downTarget;//脚下的触发器

    /// <summary>
    /// Only the inspector value is used by Start; during a run Update overwrites it each frame with
    /// a value from 5 to 10.
    /// </summary>
    public int AISkillLevel;//AI智力等级
    public int JumpLevel;//AI跳跃警惕度
    public int actionLevel;//AI动作频率
    /// <summary>
    /// Seconds the AI should take to cover mapLenth.
    /// </summary>
    public float estimatedTime = 90;//预期时间 90s to cover length of map + 50

    /// <summary>
    /// Used as a modulus on the main player's starGet + 1 to time mount release.
    /// </summary>
    private int starNeed;//需要的星星数量
    private Transform mainCharacter;
    private float initialVelocity;//初始速度
    private float initialTime;//初始计时值
    private float initialPosition;//初始X值
    private float mapLenth;
    private int AIKind_1;

    // Use this for initialization
    void Start()
    {
        // These three components must sit on the same GameObject; every later call relies on them.
        character = GetComponent<Character>();
        characterAttribute = GetComponent<CharacterAttribute>();
        characterController = GetComponent<CharacterController>();
        tomatoTools = new TomatoTools();

        // Subscriptions are removed in OnDestroy.
        character.CharacterDeath += DeathEvent;
        character.ReviveEvent += ReviveEvent;
        GameManager.intance.StartRun += StartRun;
        GameControl.onDisableConnect += OnDisableConnect;

        mainCharacter = CharacterAttributeOfMainPlayer.instance.mainPlayer;

        isMountReady = false;
        isStartRun = false;
        isFinish = false;
        groundedLastFrame = true;
        aiState = AIState.Silent;
        positionLastFrame = Vector3.zero;//上一帧的位置
        stayTime = 0; //滞留计时器
        // Baseline that Update's pace correction adds to or subtracts from.
        initialVelocity = characterAttribute.velocity;
        // Adds 50 to the checkpoint map length, so the ideal pace is computed over a slightly
        // longer course.
        mapLenth = CheckPointManager.intance.mapLength + 50;
        AIKind_1 = tomatoTools.GetIntRandom(1, 4);
        actionLevel = tomatoTools.GetIntRandom(0, 11);
        // Uses the inspector AISkillLevel: with 5, the bounds passed are 70 and 100.
        starNeed = GetIntRandom(80-AISkillLevel*2 , 110 - AISkillLevel*2); //需要的星星数量
        // With a uniform roll, the chance of Lively is about 0.1 × actionLevel; actionLevel 3
        // gives a threshold of 0.7, about 30%.
        if (GetFloatRandom(0, 1) > 1 - 0.1f * actionLevel)
        {
            aiState = AIState.Lively;
        }

    }

    //断网事件
    private void OnDisableConnect()
    {
        character.OnDisableConnect();
    }
    //开始游戏
    private void StartRun()
    {
        // Pace measurement in Update starts from this time and x position.
        isStartRun = true;
        initialTime = Time.time;
        initialPosition = transform.position.x;
        StartCoroutine("IdleCheck", GetFloatRandom(1, 2f));
    }

    //闲置时动作检查
    IEnumerator IdleCheck(float t)
    {
        // Each cycle waits, jumps, then jumps again after either a short or a long gap, chosen
        // with the same actionLevel odds as in Start.
        yield return new WaitForSeconds(t);
        Jump();
        if (GetFloatRandom(0, 1) > 1 - 0.1f * actionLevel)
        {
            yield return new WaitForSeconds(GetFloatRandom(0.2f, 0.4f));
            Jump();
        }
        else
        {
            yield return new WaitForSeconds(GetFloatRandom(1, 1.8f));
            Jump();
        }

        // Restarts itself by name, so StopCoroutine("IdleCheck") can end the loop.
        StartCoroutine("IdleCheck", GetFloatRandom(1, 2f));
    }

    //获得随机整数
    private int GetIntRandom(int x,int y) {
        return tomatoTools.GetIntRandom(x, y);
    }
    //获得随机浮点数
    private float GetFloatRandom(float x, float y)
    {
        return tomatoTools.GetFloatRandom(x, y);
    }

    // Update is called once per frame
    void Update()
    {
        bool isGrounded = characterController.isGrounded; //当前帧是否接地
        Vector3 currentPosition = transform.position;//当前位置

        if (!isFinish && isStartRun)
        {

            //射线
            if (isGrounded || characterController.velocity.y < 0)
            {
                RayRightCreat();//创建右射线
            }
            if (!isGrounded)
            {
                RayDownCreat();//创建下射线
            }

            //游戏动作
            if (aiState == AIState.Silent)
            {
                // Once any obstacle is seen, idle jumping ends for the rest of the run.
                StopCoroutine("IdleCheck");
                aiState = AIState.Null;
            }

            // With starNeed 90, this fires when starGet is 89, 179 and so on; the reset below
            // fires at starGet 99, allowing the next cycle.
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 0 && !isMountReady)
            {
                StartCoroutine("PetRelease"); //释放宠物协程
                isMountReady = true;
            }
            if ((CharacterAttributeOfMainPlayer.instance.starGet + 1) % starNeed == 10 && isMountReady)
            {
                isMountReady = false;
            }

            //滞留检查
            if (positionLastFrame == currentPosition)
            {
                stayTime += Time.deltaTime;
                if (stayTime >= 1)
                {                //大于一秒就起跳
                    Jump();        //跳跃
                    stayTime = 0;  //计时器置0
                }
            }
            else//不相等
            {
                positionLastFrame = currentPosition;
                stayTime = 0;
            }
        }

        //速度补偿

        float FinishLength = transform.position.x - initialPosition;
        // Pace correction runs every frame, whether or not the run has started. Example: map
        // length 400 gives mapLenth 450 and 5 units per second; after 10 s idealLength is 50. If
        // the racer has covered 56, result is 6, velocity becomes initialVelocity − 0.24,
        // AISkillLevel becomes (int)6.5 = 6 and JumpLevel becomes (int)8.5 = 8.
        float idealLength = mapLenth / estimatedTime * (Time.time - initialTime);

        float result = FinishLength - idealLength;

        // Within ±15 units both levels vary linearly. AISkillLevel falls from 10 to 5 as result
        // rises, while JumpLevel rises from 5 to 10.
        if (result <= 15 && result >= -15)
        {
            character.characterConstantVelocity = -0.04f * result + initialVelocity;
            AISkillLevel = (int)(result / 3 * -0.5f + 7.5f);
            JumpLevel = (int)(-(result / 3) * -0.5f + 7.5f);
        }
        else if (result < -15)
        {
            character.characterConstantVelocity = 0.6f + initialVelocity;
            AISkillLevel = 10;
            JumpLevel = 10;
        }
        else if (result > 15)
        {
            character.characterConstantVelocity = -0.6f + initialVelocity;
            AISkillLevel = 5;
            JumpLevel = 5;
        }
        // 2 follows the numbering in the SkillRelease comment.
        if (result < 0)
        {
            skillID = 2;
        }



        groundedLastFrame = isGrounded; //更新当前状态
    }
    //死亡事件前执行
    private void DeathEvent()
    {
        // Pending jump coroutines and target memory are dropped, and the AI stays idle in Update
        // until ReviveEvent.
        StopCoroutine("WaitforOnceJump");
        StopCoroutine("WaitforTwiceJump");
        rightTarget = null;
        downTarget = null;
        isStartRun = false;
    }
    //复活事件后执行
    private void ReviveEvent()
    {
        isStartRun = true;
    }
    //右射线创建并执行
    private void RayRightCreat()
    {
        // The origin is just behind and above the pivot. Only layers 9 and 14 are hit, and this
        // reach of 2.6 is slightly longer than RayRight's 2.5.
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0), Vector3.right);
        RaycastHit hit;
        LayerMask layer = 1 << 14 | 1 << 9;

        if (Physics.Raycast(ray, out hit, 2.6f, layer))
        {
            // Most hazard tags go through the skill-weighted JumpOnceChance, and each transform is
            // handled once.
            if (hit.collider.CompareTag("AIJump_0")
                && hit.collider.transform != rightTarget)
            {//碰到冰块

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nail")
                && hit.collider.transform != rightTarget)
            {//碰到钉子

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("wool")
                && hit.collider.transform != rightTarget)
            {//碰到羊毛堆

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("shit")
                && hit.collider.transform != rightTarget)
            {//碰到狗屎

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nut")
                && hit.collider.transform != rightTarget)
            {//碰到核桃

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("mine")
                && hit.collider.transform != rightTarget)
            {//碰到矿洞堆

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("glue")
                && hit.collider.transform != rightTarget)
            {//碰到胶水堆

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("badEgg")
                && hit.collider.transform != rightTarget)
            {//碰到坏蛋

                aiState = AIState.Silent;
                JumpOnceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_-1") && hit.collider.transform != rightTarget)
            {//碰到单刺

                // JumpOnce reverses the comparison, so a higher AISkillLevel lowers the jump
                // chance; level 6 leaves about 0.2.
                aiState = AIState.Silent;
                JumpOnce(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_1"))
            {//碰到冰块

                // AIJump_1 always schedules a jump with no roll; the target check sits inside the
                // branch instead.
                aiState = AIState.Silent;
                if (rightTarget != hit.collider.transform)
                {
                    rightTarget = hit.collider.transform;
                    StartCoroutine("WaitforOnceJump", rightTarget.tag);
                }
            }
        }
    }
    //下射线创建并执行
    private void RayDownCreat()
    {
        // Same origin and layers as the right ray, reaching 1.3 downward.
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0), Vector3.down);
        RaycastHit hit;
        LayerMask layer = 1 << 14 | 1 << 9;

        if (Physics.Raycast(ray, out hit, 1.3f, layer))
        {
            if (hit.collider.CompareTag("nail")
                && hit.collider.transform != downTarget)
            {//碰到钉子

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_00")
                && hit.collider.transform != downTarget)
            {//碰到梯子

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("wool")
                && hit.collider.transform != downTarget)
            {//碰到棉花

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("shit")
                && hit.collider.transform != downTarget)
            {//碰到狗屎

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("nut")
                && hit.collider.transform != downTarget)
            {//碰到核桃

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("mine")
                && hit.collider.transform != downTarget)
            {//碰到矿洞

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("glue")
                && hit.collider.transform != downTarget)
            {//碰到胶水

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("badEgg")
                && hit.collider.transform != downTarget)
            {//碰到坏蛋

                aiState = AIState.Silent;
                JumpTwiceChance(hit.collider.transform);
            }
            else if (hit.collider.CompareTag("AIJump_11")
                && hit.collider.transform != downTarget)
            {//碰到梯子

                // AIJump_11 always schedules the extra jump with no roll.
                downTarget = hit.collider.transform;
                aiState = AIState.Silent;
                StartCoroutine("WaitforTwiceJump", downTarget.tag);
            }
        }

    }
    //右射线
    float RayRight(string name)
    {
        // Returns the hit distance only when the nearest hit carries the given tag; otherwise it
        // returns the full reach, so waiting loops keep polling.
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0), Vector3.right);
        RaycastHit hit;
        LayerMask layer = 1 << 14 | 1 << 9;

        if (Physics.Raycast(ray, out hit, 2.5f, layer))
            if (hit.collider.CompareTag(name))
            {
                return hit.distance;
            }
        return 2.5f;
    }
    //下射线
    float RayDown(string name)
    {
        Ray ray = new Ray(transform.position + new Vector3(-0.07f, 0.2f, 0), Vector3.down);
        RaycastHit hit;
        LayerMask layer = 1 << 14 | 1 << 9;

        if (Physics.Raycast(ray, out hit, 1.5f, layer))
            if (hit.collider.CompareTag(name))
            {
                return hit.distance;
            }
        return 1.5f;
    }
    //是否跳跃检查
    private void JumpOnceChance(Transform value)
    {
        float jumpChance = GetFloatRandom(0, 1f);
        // During a run AISkillLevel is 5 to 10, so the threshold lies between 0.75 and 1.0.
        if (jumpChance < 0.5f + AISkillLevel * 0.05f)   //准确率=0.55~0.95           
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        // Recorded even when the roll fails, so a missed object is not rolled again.
        rightTarget = value;
    }
    private void JumpOnce(Transform value)
    {
        float jumpChance = GetFloatRandom(0, 1f);
        if (jumpChance > 0.5f + AISkillLevel * 0.05f)
        {
            StartCoroutine("WaitforOnceJump", value.tag);
        }
        rightTarget = value;
    }

    //等待一次跳跃
    IEnumerator WaitforOnceJump(string name)
    {
        // t is the trigger distance. JumpLevel 5 gives 0.45 to 1.9, and JumpLevel 10 gives 0.9 to
        // 1.3. Since t is always below 2.5, the loop waits until the tagged object is seen within
        // t.
        float t = GetFloatRandom(0.09f * JumpLevel, 2.5f - 0.12f * JumpLevel);
        float d = RayRight(name);
        while (d > t)
        {
            yield return 1;
            d = RayRight(name);
        }
        yield return 0;
        Jump();
        // rightTarget is cleared a frame after the jump, so the same object can be targeted again.
        yield return 2;
        rightTarget = null;
    }
    //是否额外跳跃检查
    private void JumpTwiceChance(Transform value)
    {
        float jumpChance = GetFloatRandom(0, 1f);
        if (jumpChance < 0.5f + AISkillLevel * 0.05f) //准确率=0.55~0.95         
        {
            StartCoroutine("WaitforTwiceJump", value.tag);
        }
        downTarget = value;
    }
    //等待额外跳跃
    IEnumerator WaitforTwiceJump(string name)
    {
        // JumpLevel 5 gives 0.3 to 1.2, and JumpLevel 10 gives 0.6 to 0.9.
        float t = GetFloatRandom(0.06f * JumpLevel, 1.5f - 0.06f * JumpLevel);
        float d = RayDown(name);
        while (d > t)
        {
            yield return 1;
            d = RayDown(name);
        }
        yield return 0;
        Jump(); //特殊跳跃
    }

    //执行跳跃
    private void Jump()
    {
        // On the ground this does a normal jump; in the air it does the second jump.
        if (characterController.isGrounded)
        {
            character.JumpOnce(0);
        }
        else
        {
            character.JumpTwice();
        }
    }

    //释放宠物
    IEnumerator PetRelease()
    {
        // AISkillLevel 10 waits 1 to 3 seconds, and level 5 waits 1.5 to 4.5.
        yield return new WaitForSeconds(GetFloatRandom(2 - 0.1f * AISkillLevel, 6 - 0.3f * AISkillLevel));
        StartCoroutine("WaitMount"); //等待上坐骑协程
    }

    //释放坐骑技能
    IEnumerator WaitMount()
    {
        bool attackFlag = false;
        // Retries every 0.1 s until ReleaseMount reports success; attackFlag is not read.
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

    //释放道具延时
    IEnumerator SkillReleaseDelay(float t)
    {
        yield return new WaitForSeconds(t);
        StartCoroutine("SkillRelease");
    }
    //释放道具
    //1-迷雾 2-闪电 3-多多 4-护盾 5-便便 6-钉子 7-冰冻；
    IEnumerator SkillRelease()
    {
        if (!isFinish)
        {
            //AI释放道具
            if (character.ReleaseSkill(skillID, 1))
            {//释放道具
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


    //进入触发器
    private void OnTriggerEnter(Collider collision)
    {
        //拾取道具检查
        if (collision.gameObject.CompareTag("propBox") && !isHaveSkill)
        {
            // Only one item is held; boxes touched while holding are ignored.
            isHaveSkill = true;
            skillID = characterAttribute.GetSkillChance();
            this.StartCoroutine("SkillReleaseDelay",GetFloatRandom(2,5)); //AI释放道具
        }
        //撞到终线
        if (collision.gameObject.CompareTag("Finish"))
        {
            // StopAllCoroutines ends idle, jump, mount and skill coroutines together.
            isFinish = true;
            StopAllCoroutines();
            rank = CharacterMessage.intance.GetRank(transform);
            character.GetRank(rank);
        }
    }
    //在触发器内
    private void OnTriggerStay(Collider collision)
    {
        // Catches a finish that OnTriggerEnter missed; the isFinish check keeps the rank from
        // being reported twice.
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
        // Mirrors the subscriptions made in Start.
        character.CharacterDeath -= DeathEvent;
        character.ReviveEvent -= ReviveEvent;
        GameManager.intance.StartRun -= StartRun;
        GameControl.onDisableConnect -= OnDisableConnect;
    }
}
