/*
 * Connects the rank UI to RankSystem. FreshData requests six rank lists from KBEMgr. The
 * GetRankData event then passes each list to a panel chosen by rank type, user type and time type.
 * PanelIndex, set by RankBtnControl, switches between the four main panels and refreshes the
 * grade, current-rank and last-week-rank texts; RankCallBack refreshes those texts too.
 * WindowPanelIndex opens an overlay panel, and the event handlers are subscribed only while the
 * object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankManager : MonoBehaviour
{
    public RankScollBase[] rankPanels;
    public RankScollBase[] windowPanels;

    private int panelIndex = 0;
    public int PanelIndex
    {
        get { return panelIndex; }
        set 
        {
            // SwitchPanel runs before the field changes so it can hide the old panel; setting the
            // same index hides and then reshows it.
            SwitchPanel(panelIndex, value);
            panelIndex = value;

            
        }
    }

    private int windowPanelIndex = 0;
    public int WindowPanelIndex
    {
        get { return windowPanelIndex; }
        set
        {
            windowPanelIndex = value;
            OpenWindowPanel(windowPanelIndex);
        }
    }

    public tk2dTextMesh gradeText;
    public TextMesh curRankText;
    public TextMesh lastWeekRankText;

    /// <summary>
    /// This player's database id, which GradeRankBar compares to tint its own row.
    /// </summary>
    public long dbidOfme;

    int showRankNum = 50;
    int extraRankNum = 21;
    int myRank = 100;

    public static RankManager instance;
    void Awake()
    {
        instance = this;
        dbidOfme = MonoSingleton<KBEMgr>.Instance.GetDBID();
    }

    void OnEnable()
    {
        RankSystem.GetRankData += GetRankData;
        RankSystem.RankCallBack += GetRankCallBack;
    }

    void OnDisable()
    {
        RankSystem.GetRankData -= GetRankData;
        RankSystem.RankCallBack -= GetRankCallBack;
    }

    void GetRankData(int rankType, int userType, int timeType)
    {
        // Current lists go to rankPanels[rankType + userType * 2], so rankType 1 with userType 1
        // fills panel 3; any other time type fills windowPanels[rankType].
        if (timeType == 0)
        {
            rankPanels[rankType + userType * 2].SetDataBase(RankSystem.rankData[rankType, userType, timeType]);
        }
        else
        {
            windowPanels[rankType].SetDataBase(RankSystem.rankData[rankType, userType, timeType]);
        }
    }

    void GetRankCallBack()
    {
        // PanelIndex % 2 is the rank type, so panels 0 and 2 share one grade and rank entry and
        // panels 1 and 3 share the other. Column 0 holds the current rank and column 1 last
        // week's; a rank of 0 or less shows a fixed text instead of a number.
        gradeText.text = RankSystem.grade[PanelIndex % 2].ToString();

        if (RankSystem.rank[PanelIndex % 2, 0] <= 0)
        {
            curRankText.text = "无";
        }
        else
        {
            curRankText.text = RankSystem.rank[PanelIndex % 2, 0].ToString();
        }

        if (RankSystem.rank[PanelIndex % 2, 1] <= 0)
        {
            lastWeekRankText.text = "无";
        }
        else
        {
            lastWeekRankText.text = RankSystem.rank[PanelIndex % 2, 1].ToString();
        }
    }

    // Use this for initialization
    void Start()
    {
        FreshData();

        List<object> temp = new List<object>();
        for (int i = 0; i < 8; i++)
        {
            temp.Add(i);
        }
        // Award windows 2 and 3 receive the integers 0 to 7, which RankAwardBar.SetData takes as
        // its row index.
        windowPanels[2].SetDataBase(temp);
        windowPanels[3].SetDataBase(temp);
    }

    public void ReqFreshData()
    {
        StartCoroutine("waitForFresh");
    }

    IEnumerator waitForFresh()
    {
        // Shows the network hint for 0.3 seconds before requesting the data again.
        NetworkConnection.instance.HasNetHint(true);
        yield return new WaitForSeconds(0.3f);
        NetworkConnection.instance.HasNetHint(false);
        FreshData();
    }

    void FreshData()
    {
        // Arguments are rank type, user type and time type. Both rank types are requested for both
        // user types with time type 0, and for user type 0 with time type 1, which GetRankData
        // routes to windowPanels.
        MonoSingleton<KBEMgr>.Instance.reqGetRankData(0, 0, 0);
        MonoSingleton<KBEMgr>.Instance.reqGetRankData(1, 0, 0);

        MonoSingleton<KBEMgr>.Instance.reqGetRankData(0, 1, 0);
        MonoSingleton<KBEMgr>.Instance.reqGetRankData(1, 1, 0);
        MonoSingleton<KBEMgr>.Instance.reqGetRankData(0, 0, 1);
        MonoSingleton<KBEMgr>.Instance.reqGetRankData(1, 0, 1);
    }

    void SwitchPanel(int oldPanelIndex, int newPanelIndex)
    {
        // Out-of-range indexes are skipped, so an invalid old or new index still lets the other
        // side be hidden or shown.
        if (oldPanelIndex >= 0 && oldPanelIndex < rankPanels.Length)
        {
            rankPanels[oldPanelIndex].scoll.gameObject.SetActive(false);
        }
        if (newPanelIndex >= 0 && newPanelIndex < rankPanels.Length)
        {
            rankPanels[newPanelIndex].scoll.gameObject.SetActive(true);

            gradeText.text = RankSystem.grade[newPanelIndex % 2].ToString();

            if (RankSystem.rank[newPanelIndex % 2, 0] <= 0)
            {
                curRankText.text = "无";
            }
            else
            {
                curRankText.text = RankSystem.rank[newPanelIndex % 2, 0].ToString();
            }

            if (RankSystem.rank[newPanelIndex % 2, 1] <= 0)
            {
                lastWeekRankText.text = "无";
            }
            else
            {
                lastWeekRankText.text = RankSystem.rank[newPanelIndex % 2, 1].ToString();
            }

            // The last-week row is shown only for even panels, that is rank type 0.
            lastWeekRankText.transform.parent.gameObject.SetActive(newPanelIndex%2 != 1);
        }
    }

    void OpenWindowPanel(int windowPanelIndex)
    {
        // Only activates the window; nothing here deactivates a window panel.
        if (windowPanelIndex >= 0 && windowPanelIndex < windowPanels.Length)
        {
            windowPanels[windowPanelIndex].scoll.gameObject.SetActive(true); 
        }
    }
}
