/*
 * Builds and maintains the scrolling friend list: one FriendBar per FriendData in
 * FriendSystem.friendInfoList, kept current by FriendSystem's add, delete and status events. Every
 * change ends in SortList. SortList orders the bars by state value, positions them, writes each
 * bar's slot back into FriendData.friendBarIndex, and refreshes the online/total label and the
 * scroll length. An invite mode, switched by IsInviting, broadcasts InviteFriend so that each bar
 * changes its buttons. The dbIDs the user selects collect in inviteList and are later sent as team
 * invites. All server requests go through KBEMgr.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders bars by the integer from getState, ascending. List.Sort is not stable, so bars with equal
/// state can change order between sorts.
/// </summary>
class myComparer_Friend : IComparer<FriendBar>
{
    public int Compare(FriendBar x, FriendBar y)
    {
        return x.getState().CompareTo(y.getState());
    }
}

public class FriendManager : MonoBehaviour
{
    bool isInviting = false;
    /// <summary>
    /// The setter broadcasts the new mode to every bar first, then swaps the four invite buttons.
    /// Leaving invite mode empties inviteList. SortList runs last because layout and scroll length
    /// depend on the mode.
    /// </summary>
    public bool IsInviting
    {
        get
        {
            return isInviting;
        }
        set
        {
            isInviting = value;
            TriggerInviteFriend(isInviting);

            inviteSendBtn.gameObject.SetActive(isInviting);
            inviteAllBtn.gameObject.SetActive(isInviting);
            inviteCancelBtn.gameObject.SetActive(isInviting);
            inviteSelectBtn.gameObject.SetActive(!isInviting);
            if (isInviting == false)
            {
                inviteList.Clear();
                InviteListCount = 0;
            }
            SortList();
        }
    }
    myComparer_Friend friendBarComparer;

    public FriendBar friendBarPre;
    public Transform Content;

    List<FriendBar> friendBarList = new List<FriendBar>();

    /// <summary>
    /// Taken from FriendSystem. Each FriendData.friendBarIndex points to its bar's slot in
    /// friendBarList, and each bar's friendListIndex points back into this list.
    /// </summary>
    List<FriendData> friendInfoList;

    public TextMesh friendOnlineStateText;
    public TextMesh NoFriendHintText;

    int _friendTotalNum;
    /// <summary>
    /// The setter clamps negatives to 0, shows the empty hint only at 0, and rewrites the label
    /// using the current online count, for example "3/10".
    /// </summary>
    private int friendTotalNum
    {
        get { return _friendTotalNum; }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            _friendTotalNum = value;
            NoFriendHintText.renderer.enabled = _friendTotalNum == 0;
            friendOnlineStateText.text = friendOnlineNum + "/" + _friendTotalNum;
        }
    }

    int _friendOnlineNum;
    /// <summary>
    /// The setter mirrors friendTotalNum, so whichever value changes, the label keeps the
    /// "online/total" form.
    /// </summary>
    private int friendOnlineNum
    {
        get { return _friendOnlineNum; }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            _friendOnlineNum = value;
            friendOnlineStateText.text = _friendOnlineNum + "/" + friendTotalNum;
        }
    }

    public tk2dUIItem inviteSelectBtn;
    public tk2dUIItem inviteSendBtn;
    public tk2dUIItem inviteAllBtn;
    public tk2dUIItem inviteCancelBtn;
    int inviteListCount = 0;
    public int InviteListCount
    {
        set
        {
            inviteListCount = value;
        }
    }
    public Material headMaterial;
    private List<long> inviteList = new List<long>();
    public UIScrollableArea_zh scroll;
    /// <summary>
    /// Counted by SortList while inviting: the bars not pushed back, whose length drives the scroll
    /// area in invite mode.
    /// </summary>
    private int enableInviteNum;
    bool isInviteAll = false;
    /// <summary>
    /// Turning it off also empties inviteList. InviteEventBtnsClick therefore copies the list
    /// before toggling.
    /// </summary>
    public bool IsInviteAll
    {
        get
        {
            return isInviteAll;
        }
        set
        {
            isInviteAll = value;
            if (isInviteAll)
            {
                inviteAllBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cancel");
            }
            else
            {
                inviteAllBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("selectAll");
                inviteList.Clear();
                InviteListCount = 0;
            }
        }
    }

    public static FriendManager instance;
    public delegate void SelectFriendEvent(long friendDBID, string receiverName);
    public static event SelectFriendEvent SelectFriend;
    public delegate void InviteFriendEvent(bool inviteState);
    public static event InviteFriendEvent InviteFriend;

    /// <summary>
    /// Static so that any FriendBar can raise it. The null check skips the call when nothing is
    /// subscribed.
    /// </summary>
    public static void TriggerSelectFriend(long friendDBID, string receiverName)
    {
        if (SelectFriend != null)
        {
            SelectFriend(friendDBID, receiverName);
        }
    }
    public static void TriggerInviteFriend(bool inviteState)
    {
        if (InviteFriend != null)
        {
            InviteFriend(inviteState);
        }
    }

    float friendBarOffsetY = 0.91f;
    private System.DateTime timeOfToday;
    private System.DateTime dtStart;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        FriendSystem.AddFriend += onAddFriend;
        FriendSystem.DeleteFriend += onDeleteFriend;
        FriendSystem.FriendStatus += onFriendStatus;

        inviteSelectBtn.OnClickUIItem += InviteEventBtnsClick;
        inviteSendBtn.OnClickUIItem += InviteEventBtnsClick;
        inviteAllBtn.OnClickUIItem += InviteEventBtnsClick;
        inviteCancelBtn.OnClickUIItem += InviteEventBtnsClick;
    }
    void OnDisable()
    {
        FriendSystem.AddFriend -= onAddFriend;
        FriendSystem.DeleteFriend -= onDeleteFriend;
        FriendSystem.FriendStatus -= onFriendStatus;

        inviteSelectBtn.OnClickUIItem -= InviteEventBtnsClick;
        inviteSendBtn.OnClickUIItem -= InviteEventBtnsClick;
        inviteAllBtn.OnClickUIItem -= InviteEventBtnsClick;
        inviteCancelBtn.OnClickUIItem -= InviteEventBtnsClick;
    }

    void Start()
    {
        timeOfToday = DateTime.Today;
        friendBarComparer = new myComparer_Friend();
        InitFriendList();
    }

    void InitFriendList()
    {
        friendInfoList = FriendSystem.friendInfoList;
        friendTotalNum = friendInfoList.Count;

        FriendBar temp = null;
        // Runs before SortList, so friendBarIndex equals i for now. Each bar keeps i as
        // friendListIndex, its link back to this FriendData.
        for (int i = 0; i < friendTotalNum; i++)
        {
            friendInfoList[i].friendBarIndex = i;

            temp = friendBarPre.Spawn(transform.position + Vector3.forward);
            temp.transform.SetParent(Content);
            temp.friendName = friendInfoList[i].name;
            temp.dbID = friendInfoList[i].dbID;
            temp.SetState(friendInfoList[i].state);

            temp.friendListIndex = i;
            temp.level = friendInfoList[i].level;
            // DateTime.Today has no time part, so only a giftTime stamped as a date on the current
            // day hides the gift button.
            if (friendInfoList[i].giftTime == DateTime.Today)
            {
                temp.HasGiveGift = true;
            }
            else
            {
                temp.HasGiveGift = false;
            }

            friendBarList.Add(temp);
        }
        SortList();
    }

    void InsertFriendToList(FriendData friendData)
    {
        // Assumes friendData is already the last entry of friendInfoList, so its index and the new
        // bar's friendListIndex match while both lists have the same length.
        friendData.friendBarIndex = friendInfoList.Count - 1;

        FriendBar temp = null;

        temp = friendBarPre.Spawn(transform.position + Vector3.forward);

        temp.transform.SetParent(Content);
        temp.friendName = friendData.name;
        temp.dbID = friendData.dbID;
        temp.friendListIndex = friendBarList.Count;
        temp.level = friendData.level;
        temp.SetState(friendData.state);
        if (friendData.giftTime == DateTime.Today)
        {
            temp.HasGiveGift = true;
        }
        else
        {
            temp.HasGiveGift = false;
        }
        friendBarList.Add(temp);

        friendTotalNum++;
        SortList();
    }

    void DeleteFriendFromList(long dbID)
    {
        for (int i = 0; i < friendBarList.Count; i++)
        {
            if (friendBarList[i].dbID == dbID)
            {
                friendTotalNum--;
                GameObject tempObj = friendBarList[i].gameObject;
                // The loop continues after Remove without adjusting i, and SortList runs once
                // after all matches.
                friendBarList.Remove(friendBarList[i]);
                Destroy(tempObj);
            }
        }
        SortList();
    }

    void SortList()
    {
        // Sorting by state value comes first, so the indexes written below reflect the final
        // order.
        friendBarList.Sort(friendBarComparer);

        Vector3 v3 = Vector3.zero;
        enableInviteNum = 0;

        int onlineCount = 0;
        for (int i = 0; i < friendBarList.Count; i++)
        {
            // The first bar sits at y 1.38 and each later bar 0.91 lower, so index 3 lands at 1.38
            // - 2.73 = -1.35.
            v3.y = 1.38f - i * friendBarOffsetY;

            // Bars whose state value is not 2 are counted for the first number of the label.
            if (friendBarList[i].getState() != 2)
            {
                onlineCount++;
            }

            if (IsInviting)
            {
                // In invite mode bars with state value 1 or 2 are placed at z 2 and are not
                // counted. Every other bar stays at z 0 and is counted as invitable.
                if (friendBarList[i].getState() == 1 || friendBarList[i].getState() == 2)
                {
                    v3.z = 2;
                }
                else
                {
                    v3.z = 0;
                    enableInviteNum++;
                }
            }
            else
            {
                v3.z = 0;
            }

            friendBarList[i].transform.localPosition = v3;
            friendBarList[i].transform.localScale = Vector3.one;

            // Keeps the FriendData-to-bar link current after sorting. GetFriendBarByDBID,
            // onFriendStatus and FreshFriendListForEnterOrLeaveRoom index friendBarList through
            // it.
            friendInfoList[friendBarList[i].friendListIndex].friendBarIndex = i;
        }

        friendOnlineNum = onlineCount;

        if (IsInviting)
        {
            // Four bars fit without scrolling. Six invitable bars give (6 - 4) * 0.91 + 1.0 =
            // 2.82; four or fewer use 1.01.
            if (enableInviteNum > 4)
            {
                scroll.ContentLength = (enableInviteNum - 4) * friendBarOffsetY + 1.0f;
            }
            else
            {
                scroll.ContentLength = 1.01f;
            }
        }
        else
        {
            if (friendTotalNum > 4)
            {
                scroll.ContentLength = (friendTotalNum - 4) * friendBarOffsetY + 1.0f;
            }
            else
            {
                scroll.ContentLength = 1.01f;
            }
        }
    }

    void ReaddFriendWarningMsg(string name)
    {
        MsgHintManager.instance.CreateMsg("您与 " + name + " 已是好友，无需重新添加", name);
    }
    void BeFriendMsg(string name)
    {
        MsgHintManager.instance.CreateMsg("您与 " + name + " 已成为好友", name);
    }
    void DeleteFriendMsg(string name)
    {
        MsgHintManager.instance.CreateMsg("您与 " + name + " 已解除好友关系", name);
    }
    /// <summary>
    /// status picks one of two words from the array, so only 0 and 1 are valid.
    /// </summary>
    void FriendStateMsg(int friendIDX, int status)
    {
        string[] stateStrArr = { "下线", "上线" };
        MsgHintManager.instance.CreateMsg("您的好友" + friendInfoList[friendIDX].name + "已" + stateStrArr[status], friendInfoList[friendIDX].name);
    }

    /// <summary>
    /// Copies each FriendData.state onto its bar through friendBarIndex and re-sorts, so the list
    /// picks up state changes stored in friendInfoList.
    /// </summary>
    public void FreshFriendListForEnterOrLeaveRoom()
    {
        for (int i = 0; i < friendTotalNum; i++)
        {
            friendBarList[friendInfoList[i].friendBarIndex].SetState(friendInfoList[i].state);
        }
        SortList();
    }

    void InviteEventBtnsClick(tk2dUIItem btn)
    {
        if (btn == inviteSelectBtn)
        {
            IsInviting = true;
        }
        else if (btn == inviteSendBtn)
        {
            // An empty selection only shows a hint and keeps the panel open.
            if (inviteList.Count == 0)
            {
                UIHintManager.instance.CreateHint("尚未邀请任何好友！");
                return;
            }
            for (int i = 0; i < inviteList.Count; i++)
            {
                ReqInviteFriendToRoom(inviteList[i]);
            }
            // If the current scene number is not 7, the code switches to scene 7 and asks
            // RoomPlayerManager to enter a room after the invites are sent. Otherwise it only
            // closes the panel.
            if (UISceneManager.Instance.CurrentSenceNum != 7)
            {
                UISceneManager.Instance.SwitchSence(7);
                RoomPlayerManager.instance.ReqEnterRoom(PVPMODE.normal, true, 1);
            }
            FriendPanelControl.instance.ClosePanel();
        }
        else if (btn == inviteAllBtn)
        {
            // Copied before the toggle, because switching IsInviteAll off clears inviteList, and
            // the copy is still needed to un-mark those bars.
            List<long> previousInvites = new List<long>(inviteList);
            IsInviteAll = !IsInviteAll;

            if (IsInviteAll)
            {
                for (int i = 0; i < friendBarList.Count; i++)
                {
                    // Adds every bar with a state value other than 2 that is not already marked.
                    // Bars marked earlier are already in inviteList through AddOrDeleteInvite, so
                    // nothing is added twice.
                    if ((friendBarList[i].getState() != 2) && (friendBarList[i].IsInvited == false))
                    {
                        friendBarList[i].JudgeInvite(true, true);
                        inviteList.Add(friendBarList[i].dbID);
                    }
                }
                InviteListCount = inviteList.Count;
            }
            else
            {
                for (int j = 0; j < previousInvites.Count; j++)
                {
                    for (int i = 0; i < friendBarList.Count; i++)
                    {
                        if (friendBarList[i].dbID == previousInvites[j])
                        {
                            // isCtrl true only clears each bar's flag. inviteList was already
                            // emptied by the IsInviteAll setter.
                            friendBarList[i].JudgeInvite(true, false);
                        }
                    }
                }
            }
        }
        else if (btn == inviteCancelBtn)
        {
            // Both flags are cleared, so the lists are emptied and the all button shows its select
            // sprite again.
            IsInviting = false;
            IsInviteAll = false;
        }
    }
    /// <summary>
    /// Called from FriendBar.JudgeInvite. The Contains checks keep each dbID in the list at most
    /// once and make removing an absent id a no-op.
    /// </summary>
    public void AddOrDeleteInvite(bool isAdd, long friendDBID)
    {
        if (isAdd)
        {
            if (!inviteList.Contains(friendDBID))
            {
                inviteList.Add(friendDBID);
            }
        }
        else
        {
            if (inviteList.Contains(friendDBID))
            {
                inviteList.Remove(friendDBID);
            }
        }
        this.InviteListCount = inviteList.Count;
    }

    public string GetNameByDBID(long dbid)
    {
        if (FriendSystem.friendDBIDList.Contains(dbid))
        {
            // Relies on friendDBIDList and friendInfoList sharing indexes. An unknown dbid gets a
            // fixed placeholder string.
            return friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbid)].name;
        }
        else
        {
            return "无此好友";
        }
    }
    public FriendBar GetFriendBarByDBID(long dbid)
    {
        if (FriendSystem.friendDBIDList.Contains(dbid))
        {
            // Goes from dbid to FriendData index to the bar slot recorded by the last SortList. It
            // returns null when dbid is not a friend.
            return friendBarList[friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbid)].friendBarIndex];
        }
        else
        {
            return null;
        }
    }


	public void ReqDeleteFriend(long dbID)
	{
		MonoSingleton< KBEMgr >.Instance.reqFriendDel(dbID);
	}


    #region 好友祝福
    public void ReqFriendBless(long dbID)
    {
		MonoSingleton< KBEMgr >.Instance.reqFriendBless(dbID);

        // Stamps today's date so that bars rebuilt later the same day start with HasGiveGift set.
        friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbID)].giftTime = DateTime.Today;

        UIHintManager.instance.CreateHint("已发送好友礼包！");
    }
    #endregion

    #region 好友组队
    public void ReqInviteFriendToRoom(long friendDBID)
    {
		MonoSingleton< KBEMgr >.Instance.reqAddFriendToTeam(friendDBID);
    }
    public void ReqAcceptFriendInvite(long dbid, int status)
    {
		MonoSingleton< KBEMgr >.Instance.reqResFriendInvite(status, dbid);
    }
    public void ReqLeaveTeam(long dbid)
    {
		MonoSingleton< KBEMgr >.Instance.reqLeaveTeam(dbid);
    }
    public void ReqMatchPlayer(long dbid, int status)
    {
		MonoSingleton< KBEMgr >.Instance.reqMatch(dbid, status);
    }
    #endregion

    public void onAddFriend(FriendData friendData)
    {
        BeFriendMsg(friendData.name);
        InsertFriendToList(friendData);
    }
    public void onDeleteFriend(string playerName, long dbID)
    {
        DeleteFriendMsg(playerName);
        DeleteFriendFromList(dbID);
    }
    /// <summary>
    /// friendIDX indexes friendInfoList. A status 1 message appears only if the bar's current state
    /// value is 2, while status 0 always produces one. The new state is then applied and the list
    /// re-sorted.
    /// </summary>
    public void onFriendStatus(int friendIDX, int status)
    {
        if (status == 1)
        {
            if (friendBarList[friendInfoList[friendIDX].friendBarIndex].getState() == 2)
            {
                FriendStateMsg(friendIDX, 1);
            }
        }
        else if(status == 0)
        {
            FriendStateMsg(friendIDX, 0);
        }
        friendBarList[friendInfoList[friendIDX].friendBarIndex].SetState(status);
        SortList();
    }
}
