/*
 * Runs the main player's side of a race: Start subscribes to the HUD's jump, skill and pet input
 * events, race start, death, revive, mount-check and disconnect events, and OnDestroy removes them
 * again. Trigger contacts hand out skills from prop boxes, count stars toward the mount quota and
 * record the finish. Two skill slots are filled in order and released by button id. In network
 * modes (gameModeType value 0 or PVPLadder), skill and pet releases are first sent with
 * reqTriggerEvent and applied when the server callbacks OnSkillRelase or OnPetRelease arrive.
 * Jumps are sent and also applied locally at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 主玩家角色控制器
/// </summary>
public class CharacterControlOfMianPlayer : MonoBehaviour
{
    /// <summary>
    /// 本体脚本
    /// </summary>
    private Character character;

    /// <summary>
    /// 角色属性获取
    /// </summary>
    private CharacterAttribute characterAttribute;

    /// <summary>
    /// 主角身体控制器
    /// </summary>
    private CharacterController characterController;

    /// <summary>
    /// 技能按钮ID
    /// </summary>
    private int btnID;

    /// <summary>
    /// 技能ID
    /// </summary>
    private int skillID;

    /// <summary>
    /// 技能ID(第二个技能按钮)
    /// </summary>
    private int _SkillID;

    /// <summary>
    /// 骑宠需要星星数量
    /// </summary>
    private int maxStarNumbers;

    /// <summary>
    /// 骑宠星星数量
    /// </summary>
    private int starNumbers;

    /// <summary>
    /// 排名
    /// </summary>
    private int rank;

    /// <summary>
    /// 音效计数
    /// </summary>
    private int voice;

    /// <summary>
    /// 声音播报
    /// </summary>
    private int soundNum;

    /// <summary>
    /// 是否有技能
    /// </summary>
    private bool isHaveSkill;

    /// <summary>
    /// 是否有技能(第二个技能按钮)
    /// </summary>
    private bool _IsHaveSkill;

    /// <summary>
    /// 赛跑状态
    /// </summary>
    private bool isRacing;

    /// <summary>
    /// 是否完成比赛
    /// </summary>
    private bool isFinish;

    /// <summary>
    /// 加载是否完成
    /// </summary>
    private bool isLoadOK;

    /// <summary>
    /// 吃星星特效预设
    /// </summary>
    private PropStarParticle StarParticle;

    /// <summary>
    /// 捡道具特效预设
    /// </summary>
    private PropBoxParticle BoxParticle;
    /// <summary>
    /// 静态类
    /// </summary>
    public static CharacterControlOfMianPlayer instance;

    /// <summary>
    /// 账户对象
    /// </summary>
    private KBEngine.Account account;

    /// <summary>
    /// 主角对象的Transform
    /// </summary>
    private Transform mainTransform;

    private TomatoTools tomato;

    /// <summary>
    /// 使用技能事件请求有效
    /// </summary>
    private bool requestEnable;

    /// <summary>
    /// 使用技能事件(第二个技能按钮)请求有效
    /// </summary>
    private bool _RequestEnable;

    /// <summary>
    /// 技能开关，暂时作为稳定性备份
    /// </summary>
    private bool _SkillOpenEnable = true;

    /// <summary>
    /// 初始化赋值
    /// </summary>
    void Awake()
    {
        instance = this;
        // Start sets this to true only after every subscription is made, so OnDestroy removes
        // handlers only when they were actually added.
        isLoadOK = false;
    }

    // Use this for initialization
    void Start()
    {
        // In network modes the account's render object supplies mainTransform; Jump sends requests
        // only when both account and mainTransform are non-null.
        if ((int)GlobalData.gameModeType == 0 || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            account = (KBEngine.Account)KBEngine.KBEngineApp.app.player();
            if (account != null)
            {
                mainTransform = ((GameObject)account.renderObj).transform;
            }
            else
            {
                mainTransform = null;
            }
        }

        tomato = new TomatoTools();

        // The AudioListener is attached to the player, so 2D clips are heard from the player
        // object.
        gameObject.AddComponent<AudioListener>();

        character = GetComponent<Character>();

        characterAttribute = GetComponent<CharacterAttribute>();

        characterController = GetComponent<CharacterController>();

        // These subscriptions rely on CharacterMainPlayrtInputAndOutput.intance,
        // GameManager.intance and the Character component already existing when Start runs.
        CharacterMainPlayrtInputAndOutput.intance.Jump += new CharacterMainPlayrtInputAndOutput.InputEvent(Jump);

        CharacterMainPlayrtInputAndOutput.intance.SkillRelease += new CharacterMainPlayrtInputAndOutput._InputEvent(SkillRelease);

        CharacterMainPlayrtInputAndOutput.intance.PetRelease += new CharacterMainPlayrtInputAndOutput.InputEvent(PetRelease);

        GameManager.intance.StartRun += new GameManager.GameEvent(StartRace);

        character.CharacterDeath += new Character.DeathAfter(DeathEvent);

        character.ReviveEvent += new Character.DeathAfter(ReBornEvent);

        GameControl.onDisableConnect += new GameControl.NetworkEvent(OnDisableConnect);

        character.MountCheck += new Character.DeathAfter(MountCheck);

        isFinish = false;

        characterController.isTrigger = false;

        isHaveSkill = false;

        _IsHaveSkill = false;

        isRacing = false;

        requestEnable = false;

        _RequestEnable = false;

        isLoadOK = true;

        //骑宠数量需求初始化

        maxStarNumbers = CharacterAttributeOfMainPlayer.instance.starMountNeed;

        // starNumbers is progress toward maxStarNumbers; when they become equal, StarNumber
        // enables the pet button.
        starNumbers = 0;

        // voice counts stars between sound changes, and soundNum picks which GetStar clip plays.
        voice = 0;

        soundNum = 1;
    }


    /// <summary>
    /// The three tag checks are independent, so a collider is handled by whichever of propBox, star
    /// or Finish it carries.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        // The two named guide boxes give fixed skills through NovicePractise; any other box rolls
        // a random skill through SkillChoose.
        if (collision.gameObject.CompareTag("propBox"))
        {
            //生成特效,并播放音效
            if (collision.gameObject.name == "prop_guide")
            {
                NovicePractise.intance.GetSkill(3, 13);
            }
            else if (collision.gameObject.name == "prop_guide_1")
            {
                NovicePractise.intance.GetSkill(6, 20);
            }
            else
            {
                SkillChoose();
            }
            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["GetProp"], 0.8f, false);

            // The box is hidden by setting its alpha to zero rather than deactivating it. If it
            // has no sprite of its own, its first three children must each carry a tk2dSprite.
            if (collision.GetComponent<tk2dSprite>())
            {
                collision.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            }
            else
            {
                collision.transform.GetChild(0).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                collision.transform.GetChild(1).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                collision.transform.GetChild(2).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            }
            MonoSingleton<AssembleModel>.Instance.Spawner("PropBoxParticle", collision.transform.position, Quaternion.identity, string.Empty, "prefabs");
        }

        if (collision.gameObject.CompareTag("star"))
        {
            // Every second star picks a new clip index in 1..6, because Random.Range with ints
            // excludes the maximum. For example, on the 2nd star voice resets to 0 and that same
            // star already plays the newly chosen GetStar clip.
            voice++;

            if (voice == 2)
            {

                voice = 0;

                soundNum = Random.Range(1, 7);
            }

            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["GetStar" + soundNum.ToString()], 0.6f, false);

            //生成特效。并消除星星
            if (GlobalData.isOpenTX)
            {
                MonoSingleton<AssembleModel>.Instance.Spawner("PropStarParticle", collision.transform.position, Quaternion.identity, string.Empty, "prefabs");
            }
            // Deactivating the star stops it from triggering again.
            collision.gameObject.SetActive(false);

            // Both counters rise for every star, even after the mount quota is full.
            CharacterAttributeOfMainPlayer.instance.starGet++;

            CharacterAttributeOfMainPlayer.instance.getStar++;

            //判断骑宠是否获取完成
            if (starNumbers < maxStarNumbers)
            {
                // Progress is capped. With a quota of 10, stars beyond the 10th update only the
                // counters above, and the camera effect is skipped.
                starNumbers++;
                
                UIPetEnergyProgress.instance.ProgressNum = starNumbers;

                CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);

                if (GlobalData.isOpenTX)
                {
                    Camera.main.GetComponent<CameraMove_zh>().GetStar(collision.transform.position);
                }
            }
        }

        //判断是否到终点，记录名次，赛跑状态改变
        if (collision.gameObject.CompareTag("Finish"))
        {
            //翻转完成标志
            if (!isFinish)
            {
                // isFinish makes the finish line count only once. It also blocks Jump,
                // SkillRelease and WaitReleaseMount from then on.
                isFinish = true;

                // This cancels any pending WaitReleaseSkill retry or WaitReleaseMount run.
                StopAllCoroutines();

                // In network modes the rank comes through SetRankMessage with the player's dbid.
                // Otherwise the rank is computed locally, stored, shown, and the game is ended
                // through GameManager.OnEnd.
                if ((int)GlobalData.gameModeType == 0 || GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    //底层逻辑，加载显示
                    character.SetRankMessage((int)characterAttribute.dbid);

                    CharacterAttributeOfMainPlayer.instance.mRunFinish = true;

                }
                else
                {
                    rank = CharacterMessage.intance.GetRank(transform);

                    CharacterAttributeOfMainPlayer.instance.rank = rank;


                    character.GetRank(rank);

                    GameManager.intance.OnEnd();
                }
            }
        }
    }

    /// <summary>
    /// Holding A does the same star accounting as picking up a star, once per frame, but plays no
    /// particle or camera effect.
    /// </summary>
    void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            voice++;

            if (voice == 2)
            {

                voice = 0;

                soundNum = Random.Range(1, 7);
            }

            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["GetStar" + soundNum.ToString()], 0.6f, false);

            CharacterAttributeOfMainPlayer.instance.starGet++;

            CharacterAttributeOfMainPlayer.instance.getStar++;

            //判断骑宠是否获取完成
            if (starNumbers < maxStarNumbers)
            {
                starNumbers++;

                UIPetEnergyProgress.instance.ProgressNum = starNumbers;

                CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);
            }
        }
    }

    /// <summary>
    /// Adds the reward to starGet, then tops up the mount quota without passing it. Example: quota
    /// 10, progress 8, reward 5 gives a grant of 2 and progress 10, and StarNumber then enables the
    /// pet button. If progress is already above the quota, it is pulled back to the quota with no
    /// effect. If progress equals the quota, only starGet changes.
    /// </summary>
    public void GetStarForKill(int getStarNum)
    {
        CharacterAttributeOfMainPlayer.instance.starGet = CharacterAttributeOfMainPlayer.instance.starGet + getStarNum;
        if (starNumbers > maxStarNumbers)
        {
            starNumbers = maxStarNumbers;
            UIPetEnergyProgress.instance.ProgressNum = starNumbers;
        }
        else if (starNumbers < maxStarNumbers)
        {
            
            if (starNumbers + getStarNum > maxStarNumbers)
            {
                getStarNum = maxStarNumbers - starNumbers;
            }
            starNumbers = starNumbers + getStarNum;
            UIPetEnergyProgress.instance.ProgressNum = starNumbers;

            //特效
            CameraMove_zh.Instance.GetStarNumForKill(getStarNum);

            CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);
        }

    }

    /// <summary>
    /// 网络断线
    /// </summary>
    private void OnDisableConnect()
    {
        character.OnDisableConnect();
    }

    /// <summary>
    /// 死亡事件
    /// </summary>
    void DeathEvent()
    {
        // On death the player stops racing and the skill and pet button colliders are disabled.
        // Held skills stay in their slots.
        isRacing = false;

        CharacterMainPlayrtInputAndOutput.intance.skillBtn.collider.enabled = false;

        CharacterMainPlayrtInputAndOutput.intance.PetBtn.collider.enabled = false;

        GameManager.intance.sign.SetActive(false);

        // Stopping by name works here because every WaitReleaseSkill run is started by name.
        StopCoroutine("WaitReleaseSkill");

        CharacterAttributeOfMainPlayer.instance.MainDeathEvent();
    }

    /// <summary>
    /// 重生事件
    /// </summary>
    void ReBornEvent()
    {
        CharacterMainPlayrtInputAndOutput.intance.skillBtn.collider.enabled = true;

        CharacterMainPlayrtInputAndOutput.intance.PetBtn.collider.enabled = true;

        GameManager.intance.sign.SetActive(true);

        isRacing = true;

        // requestEnable is restored so that a skill kept through death can be sent to the server
        // again.
        if (isHaveSkill)
        {
            requestEnable = true;
        }
    }

    /// <summary>
    /// 退出游戏注销事件
    /// </summary>
    void OnDestroy()
    {
        if (isLoadOK)
        {
            // Removing a newly built delegate works because C# delegates compare equal by target
            // and method.
            CharacterMainPlayrtInputAndOutput.intance.Jump -= new CharacterMainPlayrtInputAndOutput.InputEvent(Jump);

            CharacterMainPlayrtInputAndOutput.intance.SkillRelease -= new CharacterMainPlayrtInputAndOutput._InputEvent(SkillRelease);

            CharacterMainPlayrtInputAndOutput.intance.PetRelease -= new CharacterMainPlayrtInputAndOutput.InputEvent(PetRelease);

            GameManager.intance.StartRun -= new GameManager.GameEvent(StartRace);

            character.CharacterDeath -= new Character.DeathAfter(DeathEvent);

            character.ReviveEvent -= new Character.DeathAfter(ReBornEvent);

            GameControl.onDisableConnect -= new GameControl.NetworkEvent(OnDisableConnect);

            character.MountCheck -= new Character.DeathAfter(MountCheck);
        }
    }

    /// <summary>
    /// 骑宠技能丢失事件
    /// </summary>
    void MountCheck()
    {
        CharacterMainPlayrtInputAndOutput.intance.MountMissBtn();
    }

    /// <summary>
    /// 开始赛跑
    /// </summary>
    void StartRace()
    {
        // Until the race starts, Jump, SkillRelease and WaitReleaseMount do nothing.
        isRacing = true;
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    public void Jump()
    {
        // A grounded press is step 1 (first jump) and an airborne press is step 2 (second jump).
        // In network modes the step is also sent as event 1 with the text "1" or "2".
        if (isRacing && !isFinish)
        {
            if (characterController.isGrounded)
            {
                if ((int)GlobalData.gameModeType == 0 || GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    if ((account != null) && (mainTransform != null))
                    {
                        MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(1, (int)characterAttribute.dbid, 1, "1");
                    }
                }
                character.JumpOnce(0.0f);
            }
            else
            {
                if ((int)GlobalData.gameModeType == 0 || GlobalData.gameModeType == GameModeType.PVPLadder)
                {
                    if ((account != null) && (mainTransform != null))
                    {
                        MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(1, (int)characterAttribute.dbid, 1, "2");
                    }
                }
                character.JumpTwice();
            }
        }
    }

    /// <summary>
    /// 服务端反馈跳跃事件
    /// </summary>
    public void OnJump(int jumpStep)
    {
        // Applies a jump step reported by the server; values other than 1 and 2 are ignored.
        if (jumpStep == 1)
        {
            character.JumpOnce(0f);
        }
        else if (jumpStep == 2)
        {
            character.JumpTwice();
        }
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    public void SkillRelease(int id = 1)
    {
        Debug.Log("SkillRelease1");

        if (isRacing && !isFinish)
        {
            Debug.Log("SkillRelease2");

            // id selects the slot: 1 uses skillID and its flags, 2 uses _SkillID and its flags.
            if (id == 1)
            {
                if (isHaveSkill)
                {
                    Debug.Log("SkillRelease3");

                    // With requestEnable set, the skill is sent as event 3 and the slot is stored
                    // in btnID for OnSkillRelase. requestEnable is then cleared, so a later press
                    // takes the local branch.
                    if (((int)GlobalData.gameModeType == 0 || GlobalData.gameModeType == GameModeType.PVPLadder) && requestEnable)
                    {
                        MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(3, (int)characterAttribute.dbid, 0, skillID.ToString());

                        btnID = id;

                        requestEnable = false;
                    }
                    else
                    {
                        // When ReleaseSkill reports success, the use is recorded and the slot is
                        // emptied, its icon hidden and its release flag cleared. When it fails,
                        // WaitReleaseSkill retries through OnSkillRelase after 0.02 s.
                        if (character.ReleaseSkill(skillID, id))
                        {
                            CharacterAttributeOfMainPlayer.instance.GamePropEvent(0, skillID);
                            isHaveSkill = false;
                            CharacterMainPlayrtInputAndOutput.intance.skillSprite.gameObject.SetActive(false);
                            CharacterMainPlayrtInputAndOutput.intance.skillReleaseEnable = false;
                            StopCoroutine("WaitReleaseSkill");
                        }
                        else
                        {
                            StartCoroutine("WaitReleaseSkill", skillID);
                        }
                    }
                }
            }
            else if (id == 2)
            {
                if (_IsHaveSkill)
                {
                    // Slot 2 follows the same request-or-local path, using its own flags.
                    if (((int)GlobalData.gameModeType == 0 || GlobalData.gameModeType == GameModeType.PVPLadder) && _RequestEnable)
                    {
                        MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(3, (int)characterAttribute.dbid, 0, _SkillID.ToString());

                        btnID = id;

                        _RequestEnable = false;
                    }
                    else
                    {
                        if (character.ReleaseSkill(_SkillID, id))
                        {
                            CharacterAttributeOfMainPlayer.instance.GamePropEvent(0, _SkillID);
                            _IsHaveSkill = false;
                            CharacterMainPlayrtInputAndOutput.intance._SkillSprite.gameObject.SetActive(false);
                            CharacterMainPlayrtInputAndOutput.intance._SkillReleaseEnable = false;
                            StopCoroutine("WaitReleaseSkill");
                        }
                        else
                        {
                            StartCoroutine("WaitReleaseSkill", skillID);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 服务端反馈技能使用事件
    /// </summary>
    public void OnSkillRelase(int skillID)
    {
        // Dispatches on the btnID last stored by SkillRelease. Slot 1 releases the skill id that
        // was passed in, and slot 2 releases _SkillID. Each failure schedules another try 0.02 s
        // later, until a release succeeds or the coroutine is stopped by death, the finish line or
        // a success.
        if (btnID == 1)
        {
            if (character.ReleaseSkill(skillID, 1))
            {
                Debug.Log("SkillRelease6");
                CharacterAttributeOfMainPlayer.instance.GamePropEvent(0, skillID);

                isHaveSkill = false;

                CharacterMainPlayrtInputAndOutput.intance.skillSprite.gameObject.SetActive(false);

                CharacterMainPlayrtInputAndOutput.intance.skillReleaseEnable = false;

                StopCoroutine("WaitReleaseSkill");
            }
            else
            {
                Debug.Log("SkillRelease5");

                StartCoroutine("WaitReleaseSkill", skillID);
            }
        }
        else if (btnID == 2)
        {
            if (character.ReleaseSkill(_SkillID, btnID))
            {
                CharacterAttributeOfMainPlayer.instance.GamePropEvent(0, _SkillID);
                _IsHaveSkill = false;

                CharacterMainPlayrtInputAndOutput.intance._SkillSprite.gameObject.SetActive(false);

                CharacterMainPlayrtInputAndOutput.intance._SkillReleaseEnable = false;

                StopCoroutine("WaitReleaseSkill");
            }
            else
            {
                StartCoroutine("WaitReleaseSkill", skillID);
            }
        }
    }

    private void PetSkillStateForTask()
    {
        // Adds one to the daily task's in-game mount-skill counter.
        LoadingSaveData.GetInstance().dailyTaskSaveData.mountSkill_Game++;
    }

    private void PetRelease()
    {
        // In Level and None modes the mount is released locally. Stopping WaitReleaseMount before
        // starting it keeps only one run alive. Other modes send event 4 and wait for
        // OnPetRelease.
        if (GlobalData.gameModeType == GameModeType.Level || GlobalData.gameModeType == GameModeType.None)
        {
            StopCoroutine("WaitReleaseMount");
            StartCoroutine("WaitReleaseMount");
        }
        else
        {
            MonoSingleton<KBEMgr>.Instance.reqTriggerEvent(4, (int)characterAttribute.dbid, 0, string.Empty);
        }
    }

    public void OnPetRelease()
    {
        StopCoroutine("WaitReleaseMount");
        
        StartCoroutine("WaitReleaseMount");
    }

    /// <summary>
    /// 随机技能
    /// </summary>
    private void SkillChoose()
    {
        // A box fills slot 1 first, and slot 2 only while _SkillOpenEnable is true. When both
        // slots are full, the box gives nothing.
        if (!isHaveSkill)
        {
            isHaveSkill = true;

            requestEnable = true;

            skillID = characterAttribute.GetSkillChance();

            Debug.Log("SkillID : " + skillID.ToString());

            // The icon is chosen from the role and skill ids; see SkillSprite.
            CharacterMainPlayrtInputAndOutput.intance.SkillSprite((int)characterAttribute.roleID, skillID, 1);
        }
        else
        {
            if (_SkillOpenEnable)
            {
                if (!_IsHaveSkill && isHaveSkill)
                {
                    _IsHaveSkill = true;

                    _RequestEnable = true;

                    _SkillID = characterAttribute.GetSkillChance();

                    CharacterMainPlayrtInputAndOutput.intance.SkillSprite((int)characterAttribute.roleID, _SkillID, 2);
                }
            }
        }
    }

    /// <summary>
    /// Fills only slot 1, with a given id, and leaves requestEnable as it is.
    /// </summary>
    public void SkillChoose(int id)
    {
        if (!isHaveSkill)
        {
            isHaveSkill = true;

            skillID = id;

            CharacterMainPlayrtInputAndOutput.intance.SkillSprite((int)characterAttribute.roleID, skillID, 1);
        }
    }

    IEnumerator WaitReleaseSkill(int skillid)
    {
        // This is the delay before each retry of a failed skill release.
        yield return new WaitForSeconds(0.02f);

        OnSkillRelase(skillid);
    }

    /// <summary>
    /// 坐骑技能计算
    /// </summary>
    IEnumerator WaitReleaseMount()
    {
        // On a successful ReleaseMount, the quota progress is reset to 0 and the use is recorded
        // as GamePropEvent(1, 0). Passing 0 to StarNumber does not enable the pet button.
        if (isRacing && !isFinish)
        {
           bool attack = false;
           Debug.Log("WaitReleaseMount");
           if (character.ReleaseMount(out attack))
           {
               starNumbers = 0;

               CharacterAttributeOfMainPlayer.instance.GamePropEvent(1, 0);

               UIPetEnergyProgress.instance.ProgressNum = starNumbers;

               UIPetEnergyProgress.instance.ReleasePet();

               CharacterMainPlayrtInputAndOutput.intance.StarNumber(starNumbers, maxStarNumbers, characterAttribute.mountID);

               yield return 0;

               StopCoroutine("WaitReleaseMount");
           }
           
           // When ReleaseMount reports an attack, the pet button is disabled and the pet-skill UI
           // is shown.
           if (attack)
           {
               CharacterMainPlayrtInputAndOutput.intance.MountMissBtn();
               UIPetEnergyProgress.instance.ReleasePetSkill();
           }

        }
        else
        {
            yield return 0;

            StopCoroutine("WaitReleaseMount");
        }
    }
}
