/*
 * Runs the level task panel. It loads the current level's main and minor task conditions and shows
 * them before the run. During the run it tracks counters and marks each minor task passed or
 * failed, then reports the results when the run ends. Awake sets the singleton and game mode;
 * Start hooks ReadyRun to the start prompt and OnEnd to GameManager's EndRun, then calls InitTask
 * to fill the per-task arrays. Counter setters feed CheckData.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;



public class TaskShowManager : MonoBehaviour {

    GameModeType gameType;
    public CheckPointData checkPointData;
    public MainCompetitionType mainCompetitionType;
    public System.Collections.Generic.List<MinorCompetitionType> minorCompetitionType;
    public Transform[] taskTrans;
    public TextMesh[] TaskTexts;
    public TextMesh[] TaskProgressTexts;
    public tk2dSlicedSprite TaskProgressBG;
    private int minorTaskNum;
    string[] TaskStrs;

    int _mainRoleRank;
    float _gameTime;
    int _killNum;
    int _deathNum;
    int _getStarNum;
    int _skillNum;
    int _mountNum;
    int count;

    public int mainRoleRank
    {
        get
        {
            return _mainRoleRank;
        }
        set
        {
            _mainRoleRank = value;
        }
    }
    /// <summary>
    /// Stores every value, but calls CheckData with id 1 only on every 10th assignment, using
    /// count. A goal crossed between checks is seen at the next check.
    /// </summary>
    public float gameTime
    {
        get
        {
            return _gameTime;
        }
        set
        {
            _gameTime = value;
            count++;
            if (count == 10)
            {
                CheckData(1, value);
                count = 0;

            }
        }
    }
    /// <summary>
    /// Each setter below stores the value and passes it to CheckData with an id. That id must equal
    /// the integer value of the matching MinorCompetitionType, because CheckData compares the two.
    /// </summary>
    public int killNum
    {
        get
        {
            return _killNum;
        }
        set
        {
            _killNum = value;
            CheckData(2, value);
        }
    }
    public int deathNum
    {
        get
        {
            return _deathNum;
        }
        set
        {
            _deathNum = value;
            CheckData(4, value);
        }
    }
    public int getStarNum
    {
        get
        {
            return _getStarNum;
        }
        set
        {
            _getStarNum = value;
            CheckData(3, value);
        }
    }
    public int skillNum
    {
        get
        {
            return _skillNum;
        }
        set
        {
            _skillNum = value;
            CheckData(5, value);
        }
    }
    public int mountNum
    {
        get
        {
            return _mountNum;
        }
        set
        {
            _mountNum = value;
            CheckData(6, value);
        }
    }


    /// <summary>
    /// Per-minor-task arrays sized by InitTask. isPositive is true when reaching the goal passes
    /// the task, isComplete holds the current verdict, and isGet latches once CheckData has
    /// decided.
    /// </summary>
    private bool[] isPositive;
    private bool[] isComplete;
    private bool[] isGet;
    private string[] TaskProgressStr;
    private float[] TaskProgressGoal;

    /// <summary>
    /// Start of the main-task scale for each MainCompetitionType index: rank 1 for Ranking and 0
    /// for the other types.
    /// </summary>
    private float[] MainTaskGoalInit = new float[] { 1, 0, 0, 0 };
    private float[] mainTaskValue;
    public tk2dSprite[] TaskDots;
    public tk2dClippedSprite mainTaskProgressBar;
    private float MainTaskProgress;
    /// <summary>
    /// The clip rect's x is progress minus 1, so x = -1 hides the bar and x = 0 shows it full; the
    /// bar starts hidden.
    /// </summary>
    private Rect mainTaskProgressRect = new Rect(-1, 0, 1, 1);
    /// <summary>
    /// Displayed progress, stepped toward the target by SetMainTaskProgress. It starts at -1, below
    /// the valid range.
    /// </summary>
    private float MainTaskProgressTemp = -1;

    public tk2dSprite[] mainTaskStarSprites;
    private int _mainTaskStarNum;
    /// <summary>
    /// A new star count enables the first N star sprites and disables the rest; for example, 2
    /// shows sprites 0 and 1. Repeating the same value does nothing, and in the Null competition
    /// mode only the number is stored.
    /// </summary>
    private int mainTaskStarNum
    {
        get
        {
            return _mainTaskStarNum;
        }
        set
        {
            if (_mainTaskStarNum != value)
            {
                _mainTaskStarNum = value;
                if (GlobalData.competitionModeType == CompetitionModeType.Null)
                {
                    return;
                }
                for (int i = 0; i < mainTaskStarSprites.Length; i++)
                {
                    if (_mainTaskStarNum > i)
                    {
                        mainTaskStarSprites[i].renderer.enabled = true;
                    }
                    else
                    {
                        mainTaskStarSprites[i].renderer.enabled = false;
                    }
                }
            }
        }
    }

    public static TaskShowManager instance;

    public tk2dUIItem AnyClickToStart;
    /// <summary>
    /// 主任务进度条父控件
    /// </summary>
    public GameObject MainTaskProgressObj;
    /// <summary>
    /// 任务进度条的父控件
    /// </summary>
    public GameObject TaskProgressPanel;
    string ValueStr;

    Color faileColor = new Color(0.7f, 0.7f, 0.7f, 1);

    void Awake()
    {
        instance = this;
        gameType = GlobalData.gameModeType;
    }

    void Start()
    {
        //点击关闭任务页面
        AnyClickToStart.OnDown += ReadyRun;
        GameManager.intance.EndRun += OnEnd;
        //创建任务
        InitTask();
    }

    /// <summary>
    /// Unsubscribes so the prompt and GameManager no longer call into this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        AnyClickToStart.OnDown -= ReadyRun;
        GameManager.intance.EndRun -= OnEnd;
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    void ReadyRun()
    {
        // Starts the run and stops the prompt's pulsing tween on it and its children. It plays the
        // level effect for level indices 2 and 5, hides the prompt, begins hiding the task info
        // and slides the progress panel 5 units right.
        GameManager.intance.OnReadyRun();
        iTween.Stop(AnyClickToStart.gameObject, true);
        if (GlobalData.levelIndex == 2 || GlobalData.levelIndex == 5)
        {
            GameStartEffect.instance.Level();
        }
        AnyClickToStart.gameObject.SetActive(false);
        StartCoroutine("HideTaskInfo");

        Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutBack, 0.5f, Vector3.right * 5, TaskProgressPanel.gameObject, false, 0);
    }

    /// <summary>
    /// Formats seconds as minutes:seconds:hundredths, each with two digits; 125.678 gives 2, 5 and
    /// 67, so "02:05:67".
    /// </summary>
    string GetTimeSting(float time)
    {
        string str = null;
        int miu = 0;
        int  sec = 0;
        int ms= 0;
        miu = (int)time / 60;
        sec = (int)(time % 60);
        ms = (int)(time * 100 % 100);
        str = miu.ToString("00") + ":" + sec.ToString("00") + ":" + ms.ToString("00");
        return str;
    }
    /// <summary>
    /// 初始化任务，从资源池中调取本关卡数据
    /// </summary>
    void InitTask()
    {
        // Only Level mode loads task data; in other modes the task arrays stay null.
        if (gameType == GameModeType.Level)
        {
            int index =  GlobalData.levelIndex;
            // The condition table is indexed by difficulty, then by level index.
            checkPointData = LoadingResources.Instance.checkPoint[GlobalData.levelDifficulty][index];

            mainCompetitionType = checkPointData.mainCompetitionType;
            minorCompetitionType = checkPointData.minorCompetitionType;
            // The task count comes from the condition list. minorCompetitionType and
            // TaskProgressTexts are indexed with it, so they need at least as many entries.
            minorTaskNum = checkPointData.minorCompetitionTypeCondition.Count;

            isComplete = new bool[minorTaskNum];
            isPositive = new bool[minorTaskNum];
            isGet = new bool[minorTaskNum];
            TaskProgressStr = new string[minorTaskNum];
            TaskProgressGoal = new float[minorTaskNum];

            for (int i = 0; i < minorTaskNum; i++)
            {
                TaskProgressStr[i] = GetMinorText(minorCompetitionType[i], checkPointData.minorCompetitionTypeCondition[i]);
                TaskProgressTexts[i].text = TaskProgressStr[i];
                isPositive[i] = GetMinorProgressPositive(i);
                // A task that must stay under its limit starts as passed and fails only once
                // CheckData sees the limit reached. A task with a goal to reach starts as not
                // passed.
                isComplete[i] = !isPositive[i];
                isGet[i] = false;
                TaskProgressGoal[i] = checkPointData.minorCompetitionTypeCondition[i];
            }
        }
    }

    public void ClickStart()
    {
        StartCoroutine("ShowTask");
    }

    /// <summary>
    /// 获取主任务文字
    /// </summary>
    string GetMainText(MainCompetitionType mainCompetitionType, float m)
    {
        string s = string.Empty;
        switch (mainCompetitionType)
        {
            case MainCompetitionType.Ranking:
                s = "单局获得第 " + m + " 名。";
                break;
            case MainCompetitionType.RaceTime:
                s = "单局花费不超过" + m + "秒。";
                break;
            case MainCompetitionType.StrikeKill:
                s = "单局击杀" + m + "人。";
                break;
            case MainCompetitionType.ScoreMatch:
                s = "单局获得" + m + "颗星星。";
                break;
        }
        return s;
    }


    /// <summary>
    /// 获取小任务文字
    /// </summary>
    string GetMinorText(MinorCompetitionType minorCompetitionType, float m)
    {
        string s = string.Empty;
        switch (minorCompetitionType)
        {
            case MinorCompetitionType.Rank:
                s = "单局排名不低于第 " + m + " 名";
                break;
            case MinorCompetitionType.RaceTime:
                s = "单局花费不超过 " + m + " 秒";
                break;
            case MinorCompetitionType.StrikeKill:
                s = "单局击杀 " + m + " 人";
                break;
            case MinorCompetitionType.Score:
                s = "单局获得 " + m + " 颗星星";
                break;
            case MinorCompetitionType.BeHit:
                s = "单局死亡少于 " + m + " 次";
                break;
            case MinorCompetitionType.SkillThrow:
                s = "单局使用技能 " + m + " 次";
                break;
            case MinorCompetitionType.MountThrow:
                s = "单局召唤坐骑 " + m + " 次";
                break;
        }
        return s;
    }

    private string GetMainProgressText(MainCompetitionType mainCompetitionType)
    {
        // Indexed by the enum's integer value, so values outside 0 to 3 throw.
        string[] s = new string[4] { "名次：", "时间：", "击杀：", "星星：" };
        return s[(int)mainCompetitionType];
    }

    private string GetMinorProgressText(MinorCompetitionType minorCompetitionType)
    {
        // Indexed by the enum's integer value, so values outside 0 to 6 throw.
        string[] s = new string[7] { "名次：", "时间：", "击杀：", "星星：", "死亡：", "技能：", "坐骑" };
        return s[(int)minorCompetitionType];
    }

    private bool GetMainProgressIsPositive(MainCompetitionType mainCompetitionType)
    {
        // Uses the same order as the labels: true for the kill and star entries, false for rank
        // and time.
        bool[] s = new bool[4] { false, false, true, true };

        return s[(int)mainCompetitionType];
    }

    private bool GetMinorProgressPositive(int taskID)
    {
        return checkPointData.isUpper[taskID];
    }

    private float GetMainProgressValue(MainCompetitionType mainCompetitionType)
    {
        float v = 0;
        switch (mainCompetitionType)
        {
            case MainCompetitionType.Ranking:
                v = (float)mainRoleRank;
                break;
            case MainCompetitionType.RaceTime:
                // Time is rounded to two decimals, so 61.237 becomes 61.24.
                v = (float)Math.Round(gameTime, 2);
                break;
            case MainCompetitionType.StrikeKill:
                v = killNum;
                break;
            case MainCompetitionType.ScoreMatch:
                v = getStarNum;
                break;
        }
        return v;
    }

    private float GetMinorProgressValue(MinorCompetitionType minorCompetitionType)
    {
        // Types with no case here, such as skill and mount counts, give 0.
        float v = 0;
        switch (minorCompetitionType)
        {
            case MinorCompetitionType.Rank:
                v = mainRoleRank;
                break;
            case MinorCompetitionType.RaceTime:
                v = gameTime;
                break;
            case MinorCompetitionType.StrikeKill:
                v = killNum;
                break;
            case MinorCompetitionType.Score:
                v = getStarNum;
                break;
            case MinorCompetitionType.BeHit:
                v = deathNum;
                break;
        }
        return v;
    }

    IEnumerator ShowTask()
    {
        // Waits 0.2 s per minor task before showing the prompt, for example 1.2 s for 6 tasks.
        for (int i = 0; i < minorTaskNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
        }
        AnyClickToStart.gameObject.SetActive(true);
        TextMesh ClickText = AnyClickToStart.transform.FindChild("ClickText").GetComponent<TextMesh>();

        // The prompt text then fades between its alpha and 0.1 over 1 s, back and forth, until
        // ReadyRun stops it.
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.linear);
        args.Add("loopType", iTween.LoopType.pingPong);
        args.Add("time", 1);
        args.Add("a", 0.1f);

        iTween.ColorTo(ClickText.gameObject, args);
    }

    IEnumerator HideTaskInfo()
    {
        // Total delay before the progress panel appears is 0.5 s + 0.2 s per task + 0.5 s, for
        // example 1.6 s for 3 tasks.
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < minorTaskNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowTaskProgress(true));

    }

    public void HideTaskProgress()
    {
        ShowMainTaskProgress(false);

        StartCoroutine(ShowTaskProgress(false));
    }
    IEnumerator ShowTaskProgress(bool isShow)
    {
        // Showing enables the background at once, then waits 0.1 s per task after the first.
        // Hiding waits 2 s plus 0.1 s per task before disabling it, for example 2.3 s for 3 tasks.
        if (isShow)
        {
            TaskProgressBG.renderer.enabled = true;
            for (int i = 1; i < minorTaskNum; i++)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            yield return new WaitForSeconds(2f);
            for (int i = 1; i < minorTaskNum + 1; i++)
            {
                yield return new WaitForSeconds(0.1f);
            }
            TaskProgressBG.renderer.enabled = false;
        }
    }
    /// <summary>
    /// 初始化主任务进度条
    /// </summary>
    /// <param name="mainCompetitionType">主任务类型</param>
    void InitMainTaskProgress(MainCompetitionType mainCompetitionType)
    {
        // Copies three thresholds from the level data and stores the far end of the scale in slot
        // 3. That end is the worst rank plus 1, the slowest time plus 5 s, or the first threshold
        // for kills and stars.
        mainTaskValue = new float[4];
        for (int i = 0; i < 3; i++)
        {
            mainTaskValue[i] = checkPointData.mainCompetitionTypeCondition[i];
        }
        if (mainCompetitionType == MainCompetitionType.Ranking)
        {
            mainTaskValue[3] = mainTaskValue[2] + 1;
        }
        else if (mainCompetitionType == MainCompetitionType.RaceTime)
        {
            mainTaskValue[3] = mainTaskValue[2] + 5;
        }
        else if (mainCompetitionType == MainCompetitionType.StrikeKill)
        {
            mainTaskValue[3] = mainTaskValue[0];
        }
        else if (mainCompetitionType == MainCompetitionType.ScoreMatch)
        {
            mainTaskValue[3] = mainTaskValue[0];
        }

        // Each threshold becomes a fraction tmp of the scale, and its dot sits at x = 5 * (tmp -
        // 0.5), from -2.5 to 2.5. Ranking 1, 2, 3 gives end 4 and fractions 1, 0.67, 0.33.
        // RaceTime 60 s with end 125 gives 1 - 60/125 = 0.52, so x = 0.1.
        float tmp = 0;
        for (int i = 0; i < 3; i++)
        {
            if (mainCompetitionType == MainCompetitionType.Ranking)
            {
                tmp = (mainTaskValue[3] - mainTaskValue[i]) / (mainTaskValue[3] - MainTaskGoalInit[(int)mainCompetitionType]);
            }
            else if (mainCompetitionType == MainCompetitionType.RaceTime)
            {
                tmp = 1 - (mainTaskValue[i] - MainTaskGoalInit[(int)mainCompetitionType]) / (mainTaskValue[3] - MainTaskGoalInit[(int)mainCompetitionType]);
            }
            else
            {
                tmp = (mainTaskValue[i] - MainTaskGoalInit[(int)mainCompetitionType]) / (mainTaskValue[3] - MainTaskGoalInit[(int)mainCompetitionType]);
            }
            TaskDots[i].transform.localPosition = new Vector3(5 * (tmp - 0.5f), 0, -0.02f);
        }

    }
    /// <summary>
    /// 显示进度条
    /// </summary>
    void SetMainTaskProgress(float progress)
    {
        // Targets outside 0 to 1 are ignored and leave the bar unchanged.
        if (progress < 0 || progress > 1)
        {
            return;
        }
        // Moves at most 0.01 per call toward the target without overshooting, so the bar animates
        // over many frames; going from 0.45 to 0.5 takes five calls.
        if (progress > MainTaskProgressTemp)
        {
            MainTaskProgressTemp += 0.01f;
            if (MainTaskProgressTemp > progress)
            {
                MainTaskProgressTemp = progress;
            }
        }
        else if (progress < MainTaskProgressTemp)
        {
            MainTaskProgressTemp -= 0.01f;
            if (MainTaskProgressTemp < progress)
            {
                MainTaskProgressTemp = progress;
            }
        }
        // Progress 1 puts the clip rect at x = 0 (full bar), and progress 0 puts it at -1 (empty
        // bar).
        mainTaskProgressRect.x = MainTaskProgressTemp - 1;
        mainTaskProgressBar.ClipRect = mainTaskProgressRect;
    }

    public void ShowMainTaskProgress(bool isShow)
    {
        if (GlobalData.competitionModeType == CompetitionModeType.Null)
        {
            return;
        }

        if (isShow)
        {
            // Showing slides the bar 3 units left; hiding slides it 3 units right.
            Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutBack, 0.5f, Vector3.left * 3, MainTaskProgressObj, false, 0);
        }
        else
        {
            Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutBack, 0.5f, Vector3.right * 3, MainTaskProgressObj, false, 0.2f);
        }
    }

    public void CheckData(int taskID, float value)
    {
        // Slot 0 is skipped here; OnEnd settles it from the final rank.
        for (int i = 1; i < minorCompetitionType.Count; i++)
        {
            // Only undecided tasks of the matching type are checked, and isGet latches the
            // verdict, so each task is decided at most once.
            if (!isGet[i] && taskID == (int)minorCompetitionType[i])
            {
                // Reaching the goal passes an upward task and fails a limit task; for example, a
                // limit task with goal 3 fails when its counter reaches 3. Values still below the
                // goal change nothing.
                if (value >= TaskProgressGoal[i])
                {
                    if (isPositive[i])
                    {
                        TaskProgressTexts[i].transform.parent.FindChild("True").gameObject.SetActive(true);
                        TaskProgressTexts[i].transform.parent.GetComponent<tk2dSprite>().SetSprite("TaskStar_1");
                        TaskProgressTexts[i].color = Color.green;
                        isComplete[i] = true;
                        isGet[i] = true;
                    }
                    else
                    {
                        TaskProgressTexts[i].transform.parent.FindChild("False").gameObject.SetActive(true);
                        TaskProgressTexts[i].transform.parent.GetComponent<tk2dSprite>().SetSprite("TaskStar_0");
                        TaskProgressTexts[i].color = faileColor;
                        isComplete[i] = false;
                        isGet[i] = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 游戏结束时比较数据
    /// </summary>
    void OnEnd()
    {

        if (gameType == GameModeType.Level)
        {
            // Task 0 passes when the main player's final rank is at or better than its goal, for
            // example rank 2 against goal 3.
            if (CharacterAttributeOfMainPlayer.instance.rank <= TaskProgressGoal[0])
            {
                isComplete[0] = true;
            }
            else
            {
                isComplete[0] = false;
            }
            // Every task is repainted from its final verdict, including those CheckData already
            // marked, and then the verdicts go to LevelEndStat.
            for (int i = 0; i < isComplete.Length; i++)
            {
                if (isComplete[i])
                {
                    TaskProgressTexts[i].transform.parent.FindChild("True").gameObject.SetActive(true);
                    TaskProgressTexts[i].transform.parent.GetComponent<tk2dSprite>().SetSprite("TaskStar_1");
                    TaskProgressTexts[i].color = Color.green;
                }
                else
                {
                    TaskProgressTexts[i].transform.parent.FindChild("False").gameObject.SetActive(true);
                    TaskProgressTexts[i].transform.parent.GetComponent<tk2dSprite>().SetSprite("TaskStar_0");
                    TaskProgressTexts[i].color = faileColor;
                }
            }

            LevelEndStat.instance.OnEnd(isComplete);
        }

    }
}
