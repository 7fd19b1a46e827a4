/*
 * Drives the rank screen's two button groups, players and friends; each group has a main button
 * that opens a drop-down of sub-buttons. Picking a sub-button sets PanelIndex: player button i
 * gives i and friend button i gives i + 2. That value goes to RankManager, which switches the
 * visible rank panel, and a single cursor sprite moves under the picked button. The last-week and
 * award buttons show only for player panels and open RankManager window panels. Handlers are added
 * in OnEnable and removed in OnDisable, so re-enabling never attaches them twice.
 */
using UnityEngine;

public class RankBtnControl : MonoBehaviour {
    public tk2dUIItem playerMainRankBtn;
    public tk2dUIItem[] playerRankBtns;

    public tk2dUIItem friendMainRankBtn;
    public tk2dUIItem[] friendRankBtns;

    public tk2dUIItem lastWeekRankBtn;
    public tk2dUIItem rankAwardBtn;

    public Transform playerRankBtnContent;
    public Transform friendRankBtnContent;

    /// <summary>
    /// The friend group sits up when the player drop-down is closed and 1.12 lower when it is open,
    /// to make room for it.
    /// </summary>
    private Vector3 friendRankBtnsUpPos = Vector3.up * 1.42f;
    private Vector3 friendRankBtnsDownPos = Vector3.up * 0.3f;

    private int panelIndex = 0;
    private int PanelIndex
    {
        get { return panelIndex; }
        set 
        {
            panelIndex = value;
            RankManager.instance.PanelIndex = panelIndex;
            // Panels 0 and 1 are player panels, and only they show the last-week and award
            // buttons.
            lastWeekRankBtn.gameObject.SetActive(panelIndex < 2);
            rankAwardBtn.gameObject.SetActive(panelIndex < 2);

            // The main button of the active group gets BtnBG_0 and the other gets BtnBG_1.
            if (panelIndex < 2)
            {
                playerMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_0");
                friendMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_1");
            }
            else
            {
                playerMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_1");
                friendMainRankBtn.GetComponent<tk2dSprite>().SetSprite("BtnBG_0");
            }
        }
    }

    private int windowPanelIndex = 0;
    private int WindowPanelIndex
    {
        get { return windowPanelIndex; }
        set
        {
            windowPanelIndex = value;
            // RankManager opens the matching window panel on every assignment.
            RankManager.instance.WindowPanelIndex = windowPanelIndex;
        }
    }

    private bool isPlayerRankBtnOpen = false;
    private bool IsPlayerRankBtnOpen
    {
        get { return isPlayerRankBtnOpen; }
        set
        {
            isPlayerRankBtnOpen = value;

            // Assigning the cursor index to itself reruns its setter, which reselects that panel
            // and moves the shared cursor back into this group.
            if (isPlayerRankBtnOpen)
            {
                friendRankBtnContent.localPosition = friendRankBtnsDownPos;
                PlayerBtnCursorIndex = PlayerBtnCursorIndex;
            }
            else
            {
                friendRankBtnContent.localPosition = friendRankBtnsUpPos;
            }
            // Each drop-down panel is found by child name under its content transform.
            playerRankBtnContent.FindChild("PlayerBtnPanel").gameObject.SetActive(isPlayerRankBtnOpen);
        }
    }

    private bool isFriendRankBtnOpen = false;
    private bool IsFriendRankBtnOpen
    {
        get { return isFriendRankBtnOpen; }
        set
        {
            isFriendRankBtnOpen = value;
            if (isFriendRankBtnOpen)
            {
                // Same rerun as for the player group, but the friend group's own position is
                // handled only by the player toggle.
                FriendBtnCursorIndex = FriendBtnCursorIndex;
            }
            friendRankBtnContent.FindChild("FriendBtnPanel").gameObject.SetActive(isFriendRankBtnOpen);
        }
    }

    public Transform cursorSprite;

    private int playerBtnCursorIndex = 0;
    private int PlayerBtnCursorIndex
    {
        get { return playerBtnCursorIndex; }
        set
        {
            playerBtnCursorIndex = value;
            PanelIndex = playerBtnCursorIndex;
            // The cursor is reparented under the chosen button and placed 0.01 forward in that
            // button's local space.
            cursorSprite.SetParent(playerRankBtns[playerBtnCursorIndex].transform);
            cursorSprite.localPosition = Vector3.forward * 0.01f;
        }
    }

    private int friendBtnCursorIndex = 0;
    private int FriendBtnCursorIndex
    {
        get { return friendBtnCursorIndex; }
        set
        {
            friendBtnCursorIndex = value;
            // The offset of 2 makes friend buttons 0 and 1 select panels 2 and 3, matching
            // RankManager's rankType + userType * 2.
            PanelIndex = friendBtnCursorIndex + 2;
            cursorSprite.SetParent(friendRankBtns[friendBtnCursorIndex].transform);
            cursorSprite.localPosition = Vector3.forward * 0.01f;
        }
    }

    void OnEnable()
    {
        // The main buttons share the sub-button handlers, which tell them apart by comparing the
        // sender.
        playerMainRankBtn.OnDownUIItem += PlayerRankBtnsClick;
        friendMainRankBtn.OnDownUIItem += FriendRankBtnsClick;
        lastWeekRankBtn.OnDown += LastWeekRankBtnClick;
        rankAwardBtn.OnDown += RankAwardBtnClick;

        for (int i = 0; i < playerRankBtns.Length; i++)
        {
            playerRankBtns[i].OnDownUIItem += PlayerRankBtnsClick;
        }

        for (int i = 0; i < friendRankBtns.Length; i++)
        {
            friendRankBtns[i].OnDownUIItem += FriendRankBtnsClick;
        }
    }

    void OnDisable()
    {
        playerMainRankBtn.OnDownUIItem -= PlayerRankBtnsClick;
        friendMainRankBtn.OnDownUIItem -= FriendRankBtnsClick;
        lastWeekRankBtn.OnDown -= LastWeekRankBtnClick;
        rankAwardBtn.OnDown -= RankAwardBtnClick;

        for (int i = 0; i < playerRankBtns.Length; i++)
        {
            playerRankBtns[i].OnDownUIItem -= PlayerRankBtnsClick;
        }

        for (int i = 0; i < friendRankBtns.Length; i++)
        {
            friendRankBtns[i].OnDownUIItem -= FriendRankBtnsClick;
        }
    }

    void PlayerRankBtnsClick(tk2dUIItem btn)
    {
        // The main button toggles the drop-down; any other sender selects its matching index, and
        // a sender not in the array changes nothing.
        if (btn == playerMainRankBtn)
        {
            IsPlayerRankBtnOpen = !IsPlayerRankBtnOpen;
        }
        else
        {
            for (int i = 0; i < playerRankBtns.Length; i++)
            {
                if (btn == playerRankBtns[i])
                {
                    PlayerBtnCursorIndex = i;
                }
            }
        }
    }

    void FriendRankBtnsClick(tk2dUIItem btn)
    {
        if (btn == friendMainRankBtn)
        {
            IsFriendRankBtnOpen = !IsFriendRankBtnOpen;
        }
        else
        {
            for (int i = 0; i < friendRankBtns.Length; i++)
            {
                if (btn == friendRankBtns[i])
                {
                    FriendBtnCursorIndex = i;
                }
            }
        }
    }

    void LastWeekRankBtnClick()
    {
        // Last-week windows use indexes 0 and 1 and award windows use 2 and 3; on friend panels
        // both buttons are hidden and the click is ignored.
        if (PanelIndex < 2)
        {
            WindowPanelIndex = PanelIndex;
        }
    }

    void RankAwardBtnClick()
    {
        if (PanelIndex < 2)
        {
            WindowPanelIndex = PanelIndex + 2;
        }
    }
}
