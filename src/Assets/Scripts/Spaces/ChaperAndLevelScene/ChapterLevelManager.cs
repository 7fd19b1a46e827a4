/*
 * Runs the level selection screen: three difficulty pages, each with five chapters of six level
 * buttons, plus the mode buttons, chapter dots and info text. Awake finds scene objects by child
 * name. Start loads the saved unlock and star data, fills the map and per-level tables, spawns the
 * 90 level buttons and restores the last difficulty from PlayerPrefs. Changing
 * currentDifficultyType restyles the mode buttons, saves the choice and brings the matching page
 * into view. SelectLevel checks that a level is built and unlocked, writes its map sequence,
 * difficulty, index and mode into GlobalData, then switches to the competition scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChapterLevelManager : MonoBehaviour
{
    #region 模式选择相关
    public Transform ModeSelectButtonObj;
    tk2dUIItem[] ModeBtns;

    Transform ModeSelectButtonBG;
    Transform ModeSelectButtonBGTrans;
    private LevelModeDifficultyType _currentDifficultyType;
    #endregion

    #region 三个模式的章节相关
    public Transform[] ChapterContents;
    /// <summary>
    /// Chapter roots per difficulty and chapter, filled in Awake from children named Chapter_0 to
    /// Chapter_4.
    /// </summary>
    Transform[,] ModeChapters;
    public LevelPre LevelPrefab;
    /// <summary>
    /// Level buttons indexed by difficulty value and level number 0 to 29; level j belongs to
    /// chapter j / 6.
    /// </summary>
    LevelPre[,] ModeLevels;
    #endregion

    //信息相关
    public TextMesh SelectInfo;

    /// <summary>
    /// Display names for the six built levels, indexed by level number.
    /// </summary>
    public string[] LevelNameStr = new[] { "寻觅", "旅途", "巴赛部落", "磨练", "友谊", "邪恶巫医" };
    public tk2dSprite ChapterNameSprite;
    tk2dSprite[] ChapterNumDots;

    //地图相关，搭建单个物品，与小数点位数没有关系，加载完成所有的地图  
    //其中地图最外面用-1表示
    int[,] MapArr;
    /// <summary>
    /// One segment table per built level. The row is the difficulty value and the column a map
    /// piece, with -1 padding the shorter rows to the table's width.
    /// </summary>
    List<int[,]> MapDataList;

    //关卡信息相关
    int[] LevelRoleNumArr;
    //地图长度信息
    int[,] MapLengthArr;
    //关卡模式信息
    CompetitionModeType[] MapModeTypeArr;
    public static ChapterLevelManager instance;

    //从存储的数据中记录哪些关卡已经解锁了的数据
    private Dictionary<LevelModeDifficultyType, List<CheckPointAttribute>> checkPointDynamicData;

    int InitNum;//章节初始化物体数量

    public TextMesh chapterNumText;

    /// <summary>
    /// Setting a new value restyles the old and new mode buttons, saves the value to PlayerPrefs
    /// and shows that difficulty's page. Setting the current value again does nothing, so restoring
    /// a saved value equal to the field's default of 0 changes no buttons or pages.
    /// </summary>
    public LevelModeDifficultyType currentDifficultyType
    {
        get { return _currentDifficultyType; }
        set
        {
            if (value != _currentDifficultyType)
            {
                ModeBtnMove((int)_currentDifficultyType, (int)value);
                _currentDifficultyType = value;

                PlayerPrefs.SetInt("ChapterLevel_CurrentDifficultyType", (int)_currentDifficultyType);
                SwitchDifficultyType(_currentDifficultyType);
            }
        }
    }

    void Awake()
    {
        instance = this;
        LevelPrefab.CreatePool();
        // Any inspector value is replaced by the three children found below. These arrays are
        // built in Awake because OnEnable, which runs before Start, already subscribes to
        // ModeBtns.
        ChapterContents = new Transform[3];
        ModeChapters = new Transform[3, 5];
        ChapterNumDots = new tk2dSprite[5];
        ModeBtns = new tk2dUIItem[3];

        for (int i = 0; i < ChapterNumDots.Length; i++)
        {
            ChapterNumDots[i] = transform.FindChild("ChapterNumDot").FindChild("Dot_" + i).GetComponent<tk2dSprite>();
        }
        for (int i = 0; i < ChapterContents.Length; i++)
        {
            ChapterContents[i] = transform.FindChild("ModeContent").FindChild("ModeContent_" + i);
        }
        for (int i = 0; i < ModeChapters.GetLength(0); i++)
        {
            for (int j = 0; j < ModeChapters.GetLength(1); j++)
            {
                ModeChapters[i, j] = ChapterContents[i].FindChild("Chapter_" + j);
            }
        }

        for (int i = 0; i < ModeBtns.Length; i++)
        {
            ModeBtns[i] = ModeSelectButtonObj.FindChild("ModeBtn_" + i).GetComponent<tk2dUIItem>();
        }
    }

    void Start()
    {
        checkPointDynamicData = LoadingSaveData.GetInstance().checkPointDynamicData;
        AddMapLevelData();
        InitLevelData();
        CreateLevels();
        // With nothing saved, difficulty value 0 is restored.
        currentDifficultyType = (LevelModeDifficultyType)PlayerPrefs.GetInt("ChapterLevel_CurrentDifficultyType", 0);
    }

    //在actor菜单创建完成后执行这句话
    IEnumerator ShowScene()
    {
        // Each yield of a plain non-null value waits one frame, so the body runs two frames after
        // the coroutine starts.
        yield return 1;
        yield return 1;
        if (GlobalData.gameModeType == GameModeType.Level)
        {
            MainSenceManager.instance.LevelModeBtnClick();
            currentDifficultyType = GlobalData.levelDifficulty;
            // Switching the page explicitly covers the case where the setter skipped it because
            // the value was unchanged.
            SwitchDifficultyType(GlobalData.levelDifficulty);
        }
    }

    #region 公用方法 -------------------------
    //获取已经解锁的关卡点数据
    public Dictionary<LevelModeDifficultyType, List<CheckPointAttribute>> GetCheckPointDynamicData()
    {
        return checkPointDynamicData;
    }
    //选择模式按钮弹起
    public void ModeBtnMove(int oldValue, int newValue)
    {
        // The old button gets the _0 text and background sprites and the new one gets the _1
        // sprites; when both are the same button, the _1 sprites win.
        ModeBtns[oldValue].transform.FindChild("BtnText").GetComponent<tk2dSprite>().SetSprite("DifficultyBtn_" + oldValue + "_0");
        ModeBtns[newValue].transform.FindChild("BtnText").GetComponent<tk2dSprite>().SetSprite("DifficultyBtn_" + newValue + "_1");

        ModeBtns[oldValue].GetComponent<tk2dSprite>().SetSprite("DifficultyBtnBG_0");
        ModeBtns[newValue].GetComponent<tk2dSprite>().SetSprite("DifficultyBtnBG_1");
    }
    #endregion -------------------------------

    #region 各个模式章节相关 ----------------
    //增加地图数据，每一个Level数据用一组根据难度类别划分的地图文件中写出用给数据的  按难度文件名的关卡
    void AddMapLevelData()
    {
        //New List
        MapDataList = new List<int[,]>();
        //默认关卡设置地图1
        MapArr = new int[,] { { 15, 16, 17, 18, -1 }, { 15, 16, 4, 18, -1 }, { 15, 4, 17, 23, 18 } };
        // Map 0: rows 0 and 1 hold four pieces plus padding while row 2 uses all five; SelectLevel
        // copies one whole row, padding included.
        MapDataList.Add(MapArr);
        MapArr = new int[,] { { 19, 12, 16, 13, -1 }, { 19, 12, 21, 13, -1 }, { 19, 21, 16, 24, 13 } };
        MapDataList.Add(MapArr);
        MapArr = new int[,] { { 1, 5, 26, 9, -1 }, { 1, 5, 29, 9, -1 }, { 1, 26, 5, 29, 9 } };
        MapDataList.Add(MapArr);
        MapArr = new int[,] { { 25, 22, 7, 4, 13, -1 }, { 25, 30, 4, 7, 13, -1 }, { 25, 22, 4, 30, 7, 13 } };
        MapDataList.Add(MapArr);
        MapArr = new int[,] { { 10, 2, 20, 8, 3, -1 }, { 10, 2, 14, 8, 3, -1 }, { 10, 14, 20, 8, 27, 3 } };
        MapDataList.Add(MapArr);
        MapArr = new int[,] { { 12, 17, 24, 6, 21, 19, -1 }, { 12, 24, 6, 28, 21, 19, -1 }, { 12, 24, 30, 17, 21, 29, 19 } };
        MapDataList.Add(MapArr);
    }

    //关卡的一些参数都在这个方法中添加，参考前面已经添加的地图关卡数据，这里为每一个地图添加对应的数据
    void InitLevelData()
    {
        //关卡1
        LevelRoleNumArr = new[] { 3, 4, 2, 2, 3, 4 };
        // Each level has three lengths, but CreateLevels reads only column 0.
        MapLengthArr = new[,] { { 200, 200, 250 }, { 200, 200, 250 }, { 200, 200, 250 }, { 250, 250, 300 }, { 250, 250, 300 }, { 300, 300, 350 } };
        //关卡模式，目前有排名赛、障碍赛和击杀赛三种
        MapModeTypeArr = new CompetitionModeType[] { CompetitionModeType.Ranking, CompetitionModeType.Ranking, CompetitionModeType.Obstacle, CompetitionModeType.Obstacle, CompetitionModeType.Star, CompetitionModeType.Ranking };
    }

    /// <summary>
    /// Button handlers are attached on enable and detached on disable, so mode presses only count
    /// while this screen is active.
    /// </summary>
    void OnEnable()
    {
        SelectInfo.text = string.Empty;

        for (int i = 0; i < ModeBtns.Length; i++)
        {
            ModeBtns[i].OnDownUIItem += ModeSelectButtonClick;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < ModeBtns.Length; i++)
        {
            ModeBtns[i].OnDownUIItem -= ModeSelectButtonClick;
        }
    }

    //创建三种模式的地图设置--共计得管理18个关卡
    void CreateLevels()
    {
        Vector3 levelPos = Vector3.zero;
        // Thirty levels per difficulty fill five chapters of six; levels 6 to 29 become locked
        // placeholders.
        ModeLevels = new LevelPre[3, 30];

        for (int i = 0; i < ModeLevels.GetLength(0); i++)
        {
            for (int j = 0; j < ModeLevels.GetLength(1); j++)
            {
                ModeLevels[i, j] = LevelPrefab.Spawn();
                ModeLevels[i, j].transform.parent = ModeChapters[i, j / 6];
                // Six columns 1.2 apart starting at x = -3; level 8 is column 2, at x = -0.6.
                levelPos.x = j % 6 * 1.2f - 3;
                ModeLevels[i, j].transform.localPosition = levelPos;
                ModeLevels[i, j].transform.localScale = Vector3.one;
                ModeLevels[i, j].name = string.Format("Difficult_{0}_Level_{1}", i, j);

                ModeLevels[i, j].difficultyType = (LevelModeDifficultyType)i;//关卡难度
                ModeLevels[i, j].levelNum = j;//关卡编号

                // checkPointDynamicData needs at least 30 entries for each difficulty, or this
                // indexing throws.
                ModeLevels[i, j].levelStarNum = checkPointDynamicData[ModeLevels[i, j].difficultyType][j].star;//得星情况,自动解锁相关在这里
                ModeLevels[i, j].isUnlock = checkPointDynamicData[ModeLevels[i, j].difficultyType][j].isUnlock;//解锁和未解锁情况

                //关卡信息在关卡各个difficulty分量中根据关卡编号逐一设置
                if (j < 6)
                {
                    //关卡角色数量
                    if (ModeLevels[i, j].isUnlock)
                    {
                        //判断解锁情况
                        ModeLevels[i, j].levelRoleNum = LevelRoleNumArr[j];
                        ModeLevels[i, j].levelName = LevelNameStr[j];
                        // Every difficulty gets the same first-column length for a given level.
                        ModeLevels[i, j].MapLength = MapLengthArr[j, 0];
                        ModeLevels[i, j].levelMode = MapModeTypeArr[j];
                    }
                    else
                    {
                        //判断解锁情况
                        ModeLevels[i, j].levelRoleNum = LevelRoleNumArr[j];
                        ModeLevels[i, j].levelName = LevelNameStr[j];
                        ModeLevels[i, j].MapLength = MapLengthArr[j, 0];
                        ModeLevels[i, j].levelMode = MapModeTypeArr[j];
                    }
                }
                else
                {
                    ModeLevels[i, j].levelRoleNum = 0;
                    ModeLevels[i, j].levelName = "玩命搭建中…";
                    ModeLevels[i, j].MapLength = 0;
                    // Placeholders are forced to locked whatever the save data says, and their
                    // levelMode is not set here.
                    ModeLevels[i, j].isUnlock = false;
                }
            }
        }
    }

    void ModeSelectButtonClick(tk2dUIItem btn)
    {
        for (int i = 0; i < ModeBtns.Length; i++)
        {
            if (btn == ModeBtns[i])
            {
                // The setter ignores a press on the mode that is already selected.
                currentDifficultyType = (LevelModeDifficultyType)i;
            }
        }
    }

    //切换关卡难度模式   参考小章节模式
    public void SwitchDifficultyType(LevelModeDifficultyType ChangeDifficultyType)
    {
        for (int i = 0; i < ChapterContents.Length; i++)
        {
            if (i == (int)ChangeDifficultyType)
            {
                // Only the chosen page stays at y 0; the others are moved 10 units down.
                ChapterContents[i].localPosition = new Vector3(0, 0, -0.01f);
            }
            else
            {
                ChapterContents[i].localPosition = new Vector3(0, -10, -0.01f);
            }
        }
        // Re-shows the chapter the scroll view is on, which also locks or unlocks the mode
        // buttons.
        ShowCuttrentChapterNum(GetComponent<ChapterLevelSrollView>().CurrentElementNum);
    }

    //选择关卡
    public void SelectLevel(LevelModeDifficultyType difficulty, int LevelNum, CompetitionModeType levelMode)
    {

        // Levels past index 5 are placeholders, so only a message is shown and nothing else
        // changes.
        if (LevelNum > 5)
        {
            //关闭选中的对应关卡，关卡搭建中
            if (difficulty == LevelModeDifficultyType.Easy)
            {
                SelectInfo.text = "简单模式第 " + (LevelNum + 1) + " 关搭建中…";
            }
            else if (difficulty == LevelModeDifficultyType.Hard)
            {
                SelectInfo.text = "普通模式第 " + (LevelNum + 1) + " 关搭建中…";
            }
            else if (difficulty == LevelModeDifficultyType.Hardest)
            {
                SelectInfo.text = "困难模式第 " + (LevelNum + 1) + " 关搭建中…";
            }
            return;
        }
        else
        {
            //如果未解锁
            if (difficulty == LevelModeDifficultyType.Easy)
            {
                // Rows 0, 1 and 2 of ModeLevels are read for Easy, Hard and Hardest respectively.
                if (!ModeLevels[0, LevelNum].isUnlock)
                {
                    SelectInfo.text = "简单模式第 " + (LevelNum + 1) + " 关未解锁…";
                    return;
                }
            }
            else if (difficulty == LevelModeDifficultyType.Hard)
            {
                if (!ModeLevels[1, LevelNum].isUnlock)
                {
                    SelectInfo.text = "普通模式第 " + (LevelNum + 1) + " 关未解锁…";
                    return;
                }

            }
            else if (difficulty == LevelModeDifficultyType.Hardest)
            {
                if (!ModeLevels[2, LevelNum].isUnlock)
                {
                    SelectInfo.text = "困难模式第 " + (LevelNum + 1) + " 关未解锁…";
                    return;
                }
            }
        }

        //在此添加地图索引，地图是一样的，只是游戏难度不同
        if (difficulty == LevelModeDifficultyType.Easy && LevelNum < 6)
        {
            // LevelNum is at most 5 here, so only the difficulty matters: Easy gets Forest, and
            // everything else gets Snow.
            GlobalData.stageID = MapTheme.Forest;//简单模式使用森林地图，其他使用雪地地图
        }
        else
        {
            GlobalData.stageID = MapTheme.Snow;
        }

        GlobalData.gameModeType = GameModeType.Level;

        //指定点击的关卡
        if (difficulty == LevelModeDifficultyType.Easy)
        {
            SelectInfo.text = "简单模式第 " + (LevelNum + 1) + " 关," + JudgeLevelMode(levelMode);
        }
        else if (difficulty == LevelModeDifficultyType.Hard)
        {
            SelectInfo.text = "普通模式第 " + (LevelNum + 1) + " 关," + JudgeLevelMode(levelMode);
        }
        else if (difficulty == LevelModeDifficultyType.Hardest)
        {
            SelectInfo.text = "困难模式第 " + (LevelNum + 1) + " 关," + JudgeLevelMode(levelMode);
        }
        // Copies the difficulty's row of the level's table, padding included; difficulty value 1
        // on level 0 gives 15, 16, 4, 18, -1.
        GlobalData.level_Maps = new int[MapDataList[LevelNum].GetLength(1)];
        for (int i = 0; i < GlobalData.level_Maps.Length; i++)
        {
            GlobalData.level_Maps[i] = MapDataList[LevelNum][(int)difficulty, i];
        }
        GlobalData.levelDifficulty = difficulty;
        GlobalData.levelIndex = LevelNum;

        GlobalData.competitionModeType = levelMode;

        // The ready screen is refreshed only after every GlobalData field above is set, then the
        // competition scene is shown.
        LevelReadyManager.instance.FreshData();
        UISceneManager.Instance.SwitchSence(SenceType.Competition);
    }

    public string JudgeLevelMode(CompetitionModeType levelModeIndex)
    {
        // Maps a mode to its display label; values outside the five listed cases get the unknown
        // label.
        string str = null;
        switch (levelModeIndex)
        {
            case CompetitionModeType.Ranking:
                str = "排名赛";
                break;
            case CompetitionModeType.Obstacle:
                str = "限时障碍赛";
                break;
            case CompetitionModeType.Kill:
                str = "击杀赛";
                break;
            case CompetitionModeType.Star:
                str = "星星大作战";
                break;
            case CompetitionModeType.Crazy:
                str = "疯狂模式";
                break;
            default:
                str = "未知比赛";
                break;
        }
        return str;
    }

    //显示目前章节编号
    public void ShowCuttrentChapterNum(int ChapterNum)
    {
        for (int i = 0; i < ChapterNumDots.Length; i++)
        {
            ChapterNumDots[i].SetSprite("Dot_0");
        }

        // Mode buttons are usable only on chapter 0; any other chapter disables them and shows
        // their lock sprites.
        if (ChapterNum == 0)
        {
            for (int i = 0; i < ModeBtns.Length; i++)
            {
                ModeBtns[i].enabled = true;
                ModeBtns[i].transform.FindChild("LockSprite").GetComponent<tk2dSprite>().renderer.enabled = false;
            }
        }
        else
        {
            for (int i = 0; i < ModeBtns.Length; i++)
            {
                ModeBtns[i].enabled = false;
                ModeBtns[i].transform.FindChild("LockSprite").GetComponent<tk2dSprite>().renderer.enabled = true;
            }
        }

        // ChapterNum must be 0 to 4, one per dot; the text shows it 1-based, so chapter 0 reads as
        // chapter 1.
        ChapterNumDots[ChapterNum].SetSprite("Dot_1");

        chapterNumText.text = "第 " + (ChapterNum + 1).ToString() + " 章";
        ChapterNameSprite.SetSprite("ChapterNameSprite_" + ChapterNum);
        // Writes the number back to the scroll view so both agree when called with a chapter other
        // than the current one.
        GetComponent<ChapterLevelSrollView>().CurrentElementNum = ChapterNum;
    }

    public tk2dUIItem GetLevelBtn(int index)
    {

        // Reads only the first difficulty row, whatever difficulty is selected.
        return ModeLevels[0, index].levelButton;
    }

    #endregion ------------------------------
}
