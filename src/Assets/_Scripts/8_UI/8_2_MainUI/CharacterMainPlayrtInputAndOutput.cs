/*
 * Holds the race HUD buttons and turns presses on them into the Jump, SkillRelease and PetRelease
 * events that the player controller subscribes to. The controller calls back into SkillSprite,
 * StarNumber and MountMissBtn to update icons and enable buttons. Start hides every button.
 * StartRun shows them except in None mode, and EndRun or ForceToEnd hide them again. Holding the
 * first skill button longer than skillBtnDecelerationTime makes it shake.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 主玩家输入输出类
/// </summary>
public class CharacterMainPlayrtInputAndOutput : MonoBehaviour
{
    /// <summary>
    /// 宠物能量槽
    /// </summary>
    public GameObject PetBtn;

    /// <summary>
    /// 跳跃
    /// </summary>
    public tk2dUIItem JumpBtn;

    public tk2dSprite JumpBtnSprite;

    /// <summary>
    /// 技能
    /// </summary>
    public tk2dUIItem skillBtn;

    /// <summary>
    /// 技能(第二个技能按钮)
    /// </summary>
    public tk2dUIItem _SkillBtn;

    /// <summary>
    /// 技能图标
    /// </summary>
    public tk2dSprite skillSprite;

    /// <summary>
    /// 技能图标(第二个技能按钮)
    /// </summary>
    public tk2dSprite _SkillSprite;

    /// <summary>
    /// 技能发动允许
    /// </summary>
    public bool skillReleaseEnable;

    /// <summary>
    /// 技能发动允许(第二个技能按钮)
    /// </summary>
    public bool _SkillReleaseEnable;

    public GameObject MiddleCenter;

    /// <summary>
    /// 技能释放按钮初始位置
    /// </summary>
    private Vector3 skillBtnInitPos;

    /// <summary>
    /// 技能按钮是否点击
    /// </summary>
    private bool isSkillBtnClickDown;

    /// <summary>
    /// 技能按钮点击时间
    /// </summary>
    private float skillBtnClickDownTime;

    /// <summary>
    /// 技能抖动时间
    /// </summary>
    float skillBtnDecelerationTime = 0.3f;

    /// <summary>
    /// 技能按钮是否抖动
    /// </summary>
    private bool _isSkillBtnDeceleration;

    /// <summary>
    /// 静态类
    /// </summary>
    public static CharacterMainPlayrtInputAndOutput intance;


    /// <summary>
    /// 技能开关，暂时作为稳定性备份
    /// </summary>
    private bool _SkillOpenEnable = true;

    /// <summary>
    /// 账户对象
    /// </summary>
    private KBEngine.Account account;

    /// <summary>
    /// 主角对象的Transform
    /// </summary>
    private Transform mainTransform;

    /// <summary>
    /// 技能按钮是否抖动属性
    /// </summary>
    public bool isSkillBtnDeceleration
    {
        get
        {
            return _isSkillBtnDeceleration;
        }
        set
        {
            // The field is written only when the value changes.
            if (_isSkillBtnDeceleration != value)
            {
                _isSkillBtnDeceleration = value;
            }
        }
    }

    /// <summary>
    /// 跳跃事件
    /// </summary>
    public event InputEvent Jump;

    /// <summary>
    /// 骑宠释放事件
    /// </summary>
    public event InputEvent PetRelease;

    /// <summary>
    /// 使用道具事件
    /// </summary>
    public event _InputEvent SkillRelease;


    /// <summary>
    /// 静态类
    /// </summary>
	void Awake ()
    {
        intance = this;
	}

    /// <summary>
    /// 控件开启时委托
    /// </summary>
    void OnEnable()
    {
        // The first skill button tracks press time so that it can shake while held, and fires on
        // release. The second fires only on release.
        skillBtn.OnDown += new System.Action(SkillReleaseBtnClickDown);

        skillBtn.OnUp += new System.Action(SkillReleaseBtnClickUp);

        _SkillBtn.OnUp += new System.Action( OnReleaseSkill );

        JumpBtn.OnDown += new System.Action(JumpBtnClick);
    }

    /// <summary>
    /// 控件关闭时委托
    /// </summary>
    void OnDisable()
    {
        skillBtn.OnDown -= new System.Action(SkillReleaseBtnClickDown);

        skillBtn.OnUp -= new System.Action(SkillReleaseBtnClickUp);

        _SkillBtn.OnUp -= new System.Action(OnReleaseSkill);

        JumpBtn.OnDown -= new System.Action(JumpBtnClick);
    }

    // Use this for initialization
    void Start ()
    {
        UIPetEnergyProgress.instance.InitPetBtn();

        // The pet button stays inert until StarNumber reports a full quota.
        PetBtn.GetComponent<tk2dUIItem>().enabled = false;

        skillSprite.gameObject.SetActive(false);

        _SkillSprite.gameObject.SetActive(false);

        skillReleaseEnable = false;

        _SkillReleaseEnable = false;

        GameManager.intance.EndRun += new GameManager.GameEvent(OnEnd);

        GameManager.intance.ForceToEnd += new GameManager.GameEvent(OnEnd);

        GameManager.intance.StartRun += new GameManager.GameEvent(OnStart);

        // The shake offsets the button from this saved position.
        skillBtnInitPos = skillBtn.transform.position;

        PetBtn.gameObject.SetActive(false);
        skillBtn.gameObject.SetActive(false);
        _SkillBtn.gameObject.SetActive(false);
        JumpBtn.gameObject.SetActive(false);
        JumpBtnSprite.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A) && skillReleaseEnable == true)
        {
            SkillReleaseBtn(1);
        }

        if (isSkillBtnClickDown)
        {
            // After 0.3 s of holding, the button is set each frame to a random point within 0.08
            // units of its start position.
            if ((Time.time - skillBtnClickDownTime) > skillBtnDecelerationTime)
            {
                isSkillBtnDeceleration = true;

                skillBtn.transform.position = skillBtnInitPos + Random.insideUnitSphere * 0.08f;
            }
        }

        // F1 and F2 switch the ChenMo state on and off.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            SkillChenMoStart();
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            SkillChenMoStop();
        }
    }

    void OnDestroy()
    {
        GameManager.intance.EndRun -= new GameManager.GameEvent(OnEnd);

        GameManager.intance.ForceToEnd -= new GameManager.GameEvent(OnEnd);

        GameManager.intance.StartRun -= new GameManager.GameEvent(OnStart);
    }

    public void SkillSprite(int roleID, int skillID,int btnID)
    {
        // The sprite name comes from the SkillName entry at index (roleID - 1) * 6 + skillID,
        // followed by "Icon". For example, roleID 2 and skillID 3 give index 9.
        SkillName skillName = (SkillName)(((roleID - 1) * 6) + skillID);

        if (btnID == 1)
        {
            skillSprite.gameObject.SetActive(true);
            skillSprite.SetSprite(skillName.ToString() + "Icon");
            skillReleaseEnable = true;
        }
        else if (btnID == 2)
        {
            _SkillSprite.gameObject.SetActive(true);
            _SkillSprite.SetSprite(skillName.ToString() + "Icon");
            _SkillReleaseEnable = true;
        }
    }

    /// <summary>
    /// 星星数量
    /// </summary>
    public void StarNumber(int value, int number, MOUNTID mountID)
    {
        // The pet button is enabled only when progress exactly equals the quota.
        if (value == number)
        {
            PetBtn.GetComponent<tk2dUIItem>().enabled = true;
        }
    }

    /// <summary>
    /// 跳跃按钮点击事件
    /// </summary>
    public void JumpBtnClick()
    {
        if (Jump != null)
        {
            Jump();
        }
    }

    /// <summary>
    /// 技能触发按下按键
    /// </summary>
    private void SkillReleaseBtnClickDown()
    {
        skillBtnClickDownTime = Time.time;

        isSkillBtnClickDown = true;
    }

    /// <summary>
    /// 技能触发松开按键
    /// </summary>
    private void SkillReleaseBtnClickUp()
    {
        // The release fires first, then the hold and shake flags are cleared.
        SkillReleaseBtn(1);

        isSkillBtnDeceleration = false;

        isSkillBtnClickDown = false;
    }

    private void OnReleaseSkill()
    {
        SkillReleaseBtn(2);
    }

    /// <summary>
    /// 技能发动按钮点击事件
    /// </summary> 
    private void SkillReleaseBtn(int id)
    {
        // Either slot being enabled lets any id through; the controller then checks whether that
        // slot holds a skill.
        if (skillReleaseEnable | _SkillReleaseEnable)
        {
            if (SkillRelease != null)
            {
                SkillRelease(id);

                // In None mode the tutorial is also told that a release happened.
                if (GlobalData.gameModeType == GameModeType.None)
                {
                    NovicePractise.intance.ReleaseSkill();
                }
            }
        }
    }

    /// <summary>
    /// 能量释放触发事件
    /// </summary>
    public void PetReleaseBtn()
    {
        if (PetRelease != null)
        {
            PetRelease();

            if (GlobalData.gameModeType == GameModeType.None)
            {
                NovicePractise.intance.ReleaseSkill();
            }
        }
    }

    /// <summary>
    /// 骑宠技能丢失
    /// </summary>
    public void MountMissBtn()
    {
        PetBtn.GetComponent<tk2dUIItem>().enabled = false;
    }

    public void SkillMissBtn()
    {
        skillSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Disables jump and both skill buttons and shows each skill button's ChenMo child renderer.
    /// SkillChenMoStop reverses all of this.
    /// </summary>
    public void SkillChenMoStart()
    {
        JumpBtn.enabled = false;
        skillBtn.enabled = false;
        _SkillBtn.enabled = false;
        skillBtn.transform.FindChild("ChenMo").renderer.enabled = true;
        _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = true;
    }

    public void SkillChenMoStop()
    {
        JumpBtn.enabled = true;
        skillBtn.enabled = true;
        _SkillBtn.enabled = true;
        skillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
        _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
    }

    /// <summary>
    /// Does the same as SkillChenMoStart for the skill buttons only, then undoes it after time
    /// seconds; the jump button is not affected.
    /// </summary>
    private IEnumerator skillChenMo(float time)
    {
        skillBtn.enabled = false;
        _SkillBtn.enabled = false;
        skillBtn.transform.FindChild("ChenMo").renderer.enabled = true;
        _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = true;

        yield return new WaitForSeconds(time);

        skillBtn.enabled = true;
        _SkillBtn.enabled = true;
        skillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
        _SkillBtn.transform.FindChild("ChenMo").renderer.enabled = false;
    }


    private void OnStart()
    {
        // In None mode the buttons stay hidden. The second skill button appears only while
        // _SkillOpenEnable is true.
        if (GlobalData.gameModeType != GameModeType.None)
        {
            PetBtn.gameObject.SetActive(true);
            skillBtn.gameObject.SetActive(true);
            JumpBtn.gameObject.SetActive(true);
            JumpBtnSprite.gameObject.SetActive(true);
            if (_SkillOpenEnable)
            {
                _SkillBtn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides every button for both a normal end and a forced end.
    /// </summary>
    private void OnEnd()
    {
        PetBtn.gameObject.SetActive(false);
        skillBtn.gameObject.SetActive(false);
        _SkillBtn.gameObject.SetActive(false);
        JumpBtn.gameObject.SetActive(false);
        JumpBtnSprite.gameObject.SetActive(false);
    }

    private void SkillSpriteRandom(int value, int skillID)
    {
    }

    /// <summary>
    /// InputEvent is used for Jump and PetRelease, and _InputEvent carries the skill button id for
    /// SkillRelease.
    /// </summary>
    public delegate void InputEvent();

    public delegate void _InputEvent(int i);

}
