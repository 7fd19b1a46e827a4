/*
 * A rank list inside a closable window whose Awake retunes row layout by rankType.
 */
using UnityEngine;

public class WindowRankScroll : RankScollBase {

    public tk2dUIItem closeBtn;

    void Awake()
    {
        // Unity calls this Awake rather than the base one; any other rankType keeps the base
        // defaults.
        if (rankType == RankType.lastWeekPlayerLadder || rankType == RankType.lastWeekPlayerWeekly) 
        {
            initPos = Vector3.up * 1.73f;
            offset = Vector3.down * 0.82f;
            singlePanelLine = 5.3f;
        }
        else if ( rankType == RankType.PlayerLadderAward || rankType == RankType.PlayerWeeklyAward||rankType==RankType.PlayerStarAward)
        {
            initPos = Vector3.up * 1.55f;
            offset = Vector3.down * 0.44f;
            singlePanelLine = 8f;
            baseBarNum = 8;
            initScollLength = 1f;
        }
    }

    void OnEnable()
    {
        closeBtn.OnClick += ClosePanel;
    }

    void OnDisable()
    {
        closeBtn.OnClick -= ClosePanel;
    }


    /// <summary>
    /// Hides the scroll area's object, not this component's own object.
    /// </summary>
    void ClosePanel()
    {
        scoll.gameObject.SetActive(false);
    }


}
