/*
 * Sets up the race stage in Awake according to the game mode stored in GlobalData, choosing the
 * map length and how StageLoader builds the map. PVP modes hide objects A and B and load a
 * 400-long map. Level mode takes map blocks, length and minor goals from the checkpoint table for
 * the current difficulty and level. Mode None loads the guide stage with length 100. StageLoader
 * must sit on the same GameObject, because each branch fetches it with GetComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LWF;

public class CheckPointManager : MonoBehaviour
{
    //基本数据
    public static CheckPointManager intance;
    public float mapLength;         //每次构造地图的长度
    int starNumbers;    //每段出现多少个星星

    //关卡信息
    CheckPointData checkPointData;
    List<MinorCompetitionType> minorCompetitionType; //每段的小目标种类
    List<float> minorCompetitionTypeCondition;       //每段的小目标种类的条件
    GameModeType gameType;                           //Normal还是Ladder
    MapTheme chapter;        //章节
    int levels;             //关卡
    List<string> mapNumber;                          //地图块出现概率

    public GameObject A;
    public GameObject B;
    public delegate void GameEvent();
    /// <summary>
    /// A plain delegate field rather than an event, so any holder of the instance can replace or
    /// invoke it.
    /// </summary>
    public GameEvent GameOver;  

    /// <summary>
    /// Other scripts should read intance or mapLength from Start or later, because Awake order
    /// across objects is not fixed.
    /// </summary>
    private void Awake()
    {
        intance = this;
        gameType = GlobalData.gameModeType;
        switch (gameType)
        {
            //PVP模式
            case GameModeType.PVPNormal:
                CompetitiveType();
                break;
            case GameModeType.PVPLadder:
                CompetitiveType();
                break;
            //章节模式
            case GameModeType.Level:
                ChapterType();
                break;
            // A mode with no case here leaves mapLength at its inspector value and loads no map.
            case GameModeType.None:
                mapLength = 100;
                GetComponent<StageLoader>().LoadGuideStage();
                break;
        }
    }

    /// <summary>
    /// Both PVP modes share this path, and it passes no block list to LoadMap.
    /// </summary>
    void CompetitiveType()
    {
        A.SetActive(false);
        B.SetActive(false);
        chapter = GlobalData.stageID;
        mapLength = 400;
        GetComponent<StageLoader>().LoadMap(chapter, false, null);
    }
    /// <summary>
    /// Indexes the checkpoint table by difficulty first and then by level index, so both must be in
    /// range for the loaded table.
    /// </summary>
    void ChapterType()
    {
        chapter = GlobalData.stageID;
        levels = GlobalData.levelIndex;

        //由章节，关卡来决定  地图块出现概率、关卡地图长度
        checkPointData = Singleton<LoadingResources>.Instance.
        checkPoint[GlobalData.levelDifficulty][levels];

        mapNumber = checkPointData.mapBlock;
        mapLength = checkPointData.mapLength;
        minorCompetitionType = checkPointData.minorCompetitionType;
        minorCompetitionTypeCondition = checkPointData.minorCompetitionTypeCondition;
        GetComponent<StageLoader>().LoadMap(chapter, true, mapNumber);
    }

    // Use this for initialization
    void Start()
    {


    }
    /// <summary>
    /// Builds the Chinese goal text for one minor target. A float such as 1 prints as '1', so Rank
    /// with 1 gives 单局获得第1名. A type not listed returns an empty string.
    /// </summary>
    string GetMinorText(MinorCompetitionType minorCompetitionType, float m)
    {
        string str = string.Empty;

        switch (minorCompetitionType)
        {
            case MinorCompetitionType.Rank:
                str = "单局获得第" + m + "名";
                break;
            case MinorCompetitionType.RaceTime:
                str = "单局花费不超过" + m + "秒";
                break;
            case MinorCompetitionType.StrikeKill:
                str = "单局击杀" + m + "人";
                break;
            case MinorCompetitionType.Score:
                str = "单局获得" + m + "颗星星";
                break;
            case MinorCompetitionType.BeHit:
                str = "单局死亡少于" + m + "次";
                break;
        }
        return str;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {

    }

    void UI()
    {

    }
}
