/*
 * Shows one seated player on the PVP loading screen. The roster script fills the public fields and
 * calls InitPlayerInfo, which writes the name, level, credit rank and mount sprites and, one frame
 * later, builds the character model. Setting Progress animates the bar and percentage from the
 * previous value to the new one. Awake fixes render sorting orders so the bar, labels, shadow and
 * character parts stack in a set order.
 */
using System.Collections;
using UnityEngine;

public class PVPLoadPlayerObj : MonoBehaviour
{
    public int roleID;
    public int clothID;
    public int faceAccessoryID;
    public int headAccessoryID;
    public int mountID = 1;
    public int pvpCredit;
    public int roleLevel;
    public int playerLevel = 1;
    public string playerName = string.Empty;
    private bool _isPlayer;
    public long DBID;

    public tk2dSprite pvpCreditLevelNameSprite;
    public tk2dSprite pvpCreditLevelNumSprite;
    public TextMesh playerNameText;
    public TextMesh roleLevelText;
    public tk2dSprite mountSprite;
    public CharacterAnimationControl roleObj;

    private int progress;
    public TextMesh progressText;
    public tk2dClippedSprite progressBG;

    public bool isPlayer
    {
        get { return _isPlayer; }
        set
        {
            _isPlayer = value;
        }
    }

    public int Progress
    {
        get { return progress; }
        set
        {
            // Equal values are ignored, so a repeated report does not restart the animation.
            if (progress != value)
            {
                clampProgress(progress, value);
                progress = value;
            }
        }
    }

    void Awake()
    {
        StartCoroutine(SetLayer());
    }

    //插值动画
    void clampProgress(int oldValue, int newValue)
    {
        //动画
        iTween.Stop(gameObject,"value");
        // Any running value tween is stopped first so overlapping updates do not compete. The new
        // tween runs linearly over 0.5 seconds and calls UpdateProgress with each intermediate
        // value.
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.linear);
        args.Add("time", 0.5f);
        args.Add("from", oldValue);
        args.Add("to", newValue);
        args.Add("onupdate", "UpdateProgress");
        args.Add("onupdatetarget", gameObject);
        iTween.ValueTo(gameObject, args);
    }

    //刷新进度
    void UpdateProgress(int tmpValue)
    {
        // The clip rectangle's y offset is value/100 - 1, so 100 gives 0 (fully shown), 40 gives
        // -0.6 and 0 gives -1.
        progressBG.ClipRect = new Rect(0, tmpValue / 100f - 1, 1, 1);
        progressText.text = tmpValue + "%";
    }

    /// <summary>
    /// 设置玩家信息
    /// </summary>

    public void InitPlayerInfo()
    {
        //初始化名称等级图标信息
        playerNameText.text = playerName;
        roleLevelText.text = "Lv. " + playerLevel + "   积分: " + pvpCredit;
        int pvpDan = AccountInformation.GetPvpCreditDan(pvpCredit);
        int pvpDanLevel = AccountInformation.GetPvpCreditDanLevel(pvpCredit);
        pvpCreditLevelNameSprite.SetSprite("levelText_" + pvpDan);
        // Dans below 5 show a sub-level number sprite; for dan 5 and above, that sprite's renderer
        // is turned off.
        if (pvpDan < 5)
        {
            pvpCreditLevelNumSprite.SetSprite("levelNum_" + pvpDan + "_" + pvpDanLevel);
        }
        else
        {
            pvpCreditLevelNumSprite.renderer.enabled = false;
        }
        // Mount sprites are numbered from zero while mountID counts from 1, so the default mountID
        // of 1 shows Pet_0.
        mountSprite.SetSprite("Pet_" + (mountID - 1));

        StartCoroutine(InitCharacter());
    }

    IEnumerator InitCharacter()
    {
        yield return 1;
        roleObj.InitCharacter(roleID, clothID, faceAccessoryID, headAccessoryID, 0);
    }



    IEnumerator SetLayer()
    {
        progressBG.SortingOrder = 1;
        mountSprite.SortingOrder = 0;
        playerNameText.renderer.sortingOrder = 0;
        roleLevelText.renderer.sortingOrder = 0;

        // The shadow is set to -3 so it stays behind the body parts, which after a one-frame wait
        // are ordered body 1, head 2, face 3 and hat 4.
        roleObj.transform.FindChild("Shadow").renderer.sortingOrder = -3;


        yield return 1;
        roleObj.transform.FindChild("BodyAnimatedLWFSprite").renderer.sortingOrder = 1;
        roleObj.transform.FindChild("HeadAnimatedLWFSprite").renderer.sortingOrder = 2;
        roleObj.transform.FindChild("FaceAnimatedLWFSprite").renderer.sortingOrder = 3;
        roleObj.transform.FindChild("HatAnimatedLwfSprite").renderer.sortingOrder = 4;

    }
}
