/*
 * Shows the end-of-level result for a single-player stage. OnEnd counts completed tasks into
 * starNum. StatResult then stores the rank and statistics and starts StatData, which writes reward
 * values to AccountInformation and picks either the success or the failure animation. On success
 * the panel, rank and up to three stars appear, then TurnButton slides in the buttons, saves the
 * best star count and unlocks the next stage in LoadingSaveData. Coroutines are started by their
 * names as strings, so those strings must match the method names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevelEndStat : MonoBehaviour
{
    #region 记录数据
    /// <summary>
    /// Found under the child named "Panel" in Awake and kept hidden until one of the result
    /// coroutines activates it.
    /// </summary>
    GameObject Panel;

    /// <summary>
    /// A rank of 4 or higher counts as a failure in StatData, and the value also selects the sprite
    /// "Rank_" + rank.
    /// </summary>
    int rankValue = 1;
    int killValue;
    int deathValue;
    float gameTime;
    int getStarValue;
    /// <summary>
    /// Only OnEnd increases this and nothing here resets it, so each OnEnd call adds to the earlier
    /// total; ShowSuccessfulGrade caps it at 3.
    /// </summary>
    int starNum;
    #endregion
    #region 显示数据
    /// 游戏结果
    public tk2dSprite GameResult;
    /// 星星
    public Transform[] StarSpriteTrans;
    public Transform starPanel;
    public tk2dSprite[] StarSprite;
    public ParticleSystem resultPanelBGParticle;
    public ParticleSystem starParticlePre;
    /// <summary>
    /// Holds only the most recently spawned star particle, because each CreateStarEffect call
    /// overwrites it.
    /// </summary>
    ParticleSystem starParticleObj;
    /// 菜单按键
    public Transform btnPanel;

    float expValue;
    float coinValue;

    #region 成功的相关界面及变量
    public tk2dSprite RankNumSprite;
    public tk2dSprite SuccessfulTextSprite;
    public tk2dSprite LineSprite;
    public tk2dSprite DownLineSprite;
    bool isShowStar = false;
    tk2dSlicedSprite PanelBGSprite;
    #endregion
    #region 任务状态
    CheckPointData checkPointData;
    #endregion
    #endregion

    #region 失败时的相关界面及变量
    public GameObject FailedPanel;
    public GameObject FailedCup;
    public Transform FailedBtnPanel;
    #endregion

    public tk2dUIItem[] resultBtn;

    bool isSuccessful;

    /// <summary>
    /// Set in Awake, so it points to whichever LevelEndStat woke last.
    /// </summary>
    public static LevelEndStat instance;

    MainCompetitionType mainCompetitionType;
    List<MinorCompetitionType> minorCompetitionType;


    void Awake()
    {
        instance = this;
        // The pool must exist before CreateStarEffect calls Spawn on this prefab.
        starParticlePre.CreatePool();
        // If the child "Panel" or "BG" is missing, the lookup returns null and the following
        // member access throws while Awake runs.
        Panel = transform.FindChild("Panel").gameObject;
        PanelBGSprite = Panel.transform.FindChild("BG").GetComponent<tk2dSlicedSprite>();        
    }


    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so toggling the object does not stack
        // duplicate ResultBtnClick subscriptions.
        for (int i = 0; i < resultBtn.Length; i++)
        {
            resultBtn[i].OnDownUIItem += ResultBtnClick;
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < resultBtn.Length; i++)
        {
            resultBtn[i].OnDownUIItem -= ResultBtnClick;
        }
    }



    /// <summary>
    /// 过关后结算
    /// </summary>
    /// <param name="isComplete">每一个任务的完成情况</param>
    public void OnEnd(bool[] isComplete)
    {
        // Each true entry adds one star; for example {true, false, true} adds 2.
        for (int i = 0; i < isComplete.Length; i++)
        {
            if (isComplete[i])
            {
                starNum++;
            }
        }
    }


    /// <summary>
    /// The success check and the star display use starNum from OnEnd, not starNumber, so OnEnd has
    /// to run first or the level is treated as failed.
    /// </summary>
    public void StatResult(int rank, int starNumber, int killNum, int deathNum, float time, int skillcount, int mountCount)
    {
        rankValue = rank;
        getStarValue = starNumber;
        killValue = killNum;
        deathValue = deathNum;
        gameTime = time;

        StartCoroutine(StatData());
    }

    /// <summary>
    /// 统计需要的数据：金币/经验等。
    /// </summary>
    IEnumerator StatData()
    {
        // Rewards are fixed bases scaled by the temporary bonus; for example a GoldBouns of 0.25
        // gives 380 × 1.25 = 475, and an ExpPlus of 0.5 gives 80 × 1.5 = 120.
        coinValue = 380* (1 + TemporaryData.GetInstance().plus[AttributeBounsType.GoldBouns]);
        expValue = 80 * (1 + TemporaryData.GetInstance().plus[AttributeBounsType.ExpPlus]);
        // The cast drops the fraction, so 475.9 becomes 475.
        AccountInformation.GetInstance().Gold = (int)coinValue;
        AccountInformation.GetInstance().Diamonds = 40;
        AccountInformation.GetInstance().Exp = expValue;

        // Waits one frame before reading the checkpoint data from TaskShowManager.
        yield return 1;

        AccountInformation.GetInstance().MountGoldenPieces = 150;
        checkPointData = TaskShowManager.instance.checkPointData;

        // For example, 2 stars with rank 3 is a success, while rank 4 or zero stars is a failure.
        if (starNum == 0 || rankValue >= 4)
        {
            isSuccessful = false;
        }
        else
        {
            isSuccessful = true;
        }

        if (isSuccessful)
        {
            StartCoroutine("ShowSuccessfulGrade");

        }
        else
        {
            StartCoroutine("ShowFailedGrade");
        }
        
        TaskShowManager.instance.HideTaskProgress();

    }

    /// <summary>
    /// 播放成功时UI动画
    /// </summary>
    IEnumerator ShowSuccessfulGrade()
    {
        yield return new WaitForSeconds(4);

        StatResultManager.instance.progress.gameObject.SetActive(false);

        Panel.SetActive(true);
        PanelBGSprite.gameObject.AlphaTo( 0, 0.6f, 0.5f);

        yield return new WaitForSeconds(.4f);

        starPanel.gameObject.SetActive(true);
        resultPanelBGParticle.Play();

        RankNumSprite.SetSprite("Rank_" + rankValue);


        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, 0.3f, Vector3.one, starPanel.gameObject, false, 0f);
        yield return new WaitForSeconds(.3f);

        // The cap keeps ShowStar from indexing past StarSprite[2] and StarSpriteTrans[2].
        if (starNum > 3)
        {
            starNum = 3;
        }

        StartCoroutine("ShowStar", starNum);

        // The wait grows with the star count: 3 stars wait 0.9 s, while ShowStar spaces the stars
        // 0.25 s apart.
        yield return new WaitForSeconds(0.3f * starNum);

        SuccessfulTextSprite.gameObject.AlphaTo( 0, 1, 0.3f);
        LineSprite.gameObject.AlphaTo( 0, 1, 0.3f);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.InBack, 0.5f, Vector3.one, SuccessfulTextSprite.gameObject, false, 0f);

        yield return new WaitForSeconds(0.5f);

        // On stage index 2 the saved star count is read before TurnButton updates it. A saved
        // count of 0 hands control to NovicePractise instead of opening the buttons.
        if (GlobalData.levelIndex == 2)
        {
            if (LoadingSaveData.GetInstance().checkPointDynamicData[GlobalData.levelDifficulty][GlobalData.levelIndex].star != 0)
            {
                OpenButton();
            }
            else
            {
                NovicePractise.intance.WaitToGoNextState(0, 35);
            }
        }
        else
        {
            OpenButton();
        }
    }

    public void OpenButton() 
    {
        StartCoroutine("TurnButton");
    }
    IEnumerator TurnButton() 
    {
       
        yield return new WaitForSeconds(0.2f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutBack, 0.3f, Vector3.left * 3, btnPanel.gameObject, false, 0f);
       
        // Any star unlocks the following stage, but only while the index is below 5; for example
        // index 4 unlocks index 5 and index 5 unlocks nothing.
        if (starNum > 0)
        {
            
            if (GlobalData.levelIndex < 5)
            {
                LoadingSaveData.GetInstance().checkPointDynamicData[GlobalData.levelDifficulty][GlobalData.levelIndex + 1].isUnlock = true;
                LoadingSaveData.GetInstance().ChectLevelDeal(GlobalData.levelDifficulty, GlobalData.levelIndex + 1);
            }
        }

        // Keeps the best result; a saved 2 stays 2 after a 1-star run.
        if (starNum > LoadingSaveData.GetInstance().checkPointDynamicData[GlobalData.levelDifficulty][GlobalData.levelIndex].star)
        {
            LoadingSaveData.GetInstance().checkPointDynamicData[GlobalData.levelDifficulty][GlobalData.levelIndex].star = starNum;
        }

        // Runs for the current stage after its star count is updated, and also runs above for the
        // newly unlocked stage.
        LoadingSaveData.GetInstance().ChectLevelDeal(GlobalData.levelDifficulty, GlobalData.levelIndex);

    }

    IEnumerator ShowFailedGrade()
    {
        // Uses the same 4-second delay as the success path, then shows only the failure panel, cup
        // and button slide-in.
        yield return new WaitForSeconds(4);
        StatResultManager.instance.progress.gameObject.SetActive(false);

        PanelBGSprite.gameObject.AlphaTo( 0, 0.6f, 0.5f);
        Panel.SetActive(true);
        FailedPanel.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        FailedCup.gameObject.AlphaTo( 0,1, 0.3f);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, 0.3f, Vector3.one, FailedCup.gameObject, false, 0f);
        yield return new WaitForSeconds(0.2f);
        Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutBack, 0.3f, Vector3.left * 3, FailedBtnPanel.gameObject, false, 0f);
        

    }

    /// <summary>
    /// Each star is enabled, faded in and tweened to the position and scale of its slot, with 0.25
    /// s between stars.
    /// </summary>
    IEnumerator ShowStar(int StarNum)
    {
        
        isShowStar = true;
        yield return 1;

        for (int i = 0; i < StarNum; i++)
        {

            StarSprite[i].renderer.enabled = true;
            StarSprite[i].gameObject.AlphaTo( 0, 1, 0.15f);


            Util_zh.DoTweenHandle(mITweenType.MoveTo, Ease.InBack, 0.4f, StarSpriteTrans[i].localPosition, StarSprite[i].gameObject, true, 0f);
            Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.InBack, 0.4f, StarSpriteTrans[i].localScale, StarSprite[i].gameObject, false, 0f);

            // The effect waits 0.4 s, which matches the 0.4 s move and scale tweens, so the
            // particles appear once the star reaches its slot.
            StartCoroutine("CreateStarEffect", i);

            yield return new WaitForSeconds(.25f);

        }


    }

    /// <summary>
    /// 创建星星特效
    /// </summary>
    IEnumerator CreateStarEffect(int index)
    {
        yield return new WaitForSeconds(0.4f);

        // Spawned from the pool created in Awake, parented to the star slot and offset 0.1 along
        // negative z.
        starParticleObj = starParticlePre.Spawn();
        starParticleObj.transform.SetParent(StarSpriteTrans[index]);
        starParticleObj.transform.localPosition = Vector3.back * 0.1f;

        
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeInExpo);
        args.Add("time", 0.2f);
        args.Add("amount", Vector3.one * 0.1f);
        // Shakes this whole result object by up to 0.1 units for 0.2 s each time a star lands.
        iTween.ShakePosition(gameObject, args);
    }



    /// <summary>
    /// Every button in resultBtn leads to the same quit call, whichever one is pressed.
    /// </summary>
    void ResultBtnClick(tk2dUIItem btn)
    {
        CameraMove_zh.Instance.Quit();
    }

}
