/*
 * Keeps the list of pending friend applications in the friends panel. Start builds one
 * FriendApplyBar per entry taken from FriendSystem, and SortList stacks the bars, sets the scroll
 * length and updates the count shown on two hint dots. New requests arriving through the
 * FriendSystem.ApplyFriendReq event go to ReqHintManager and do not create bars here.
 * ResponseAddFriendReq handles an accept or reject: it removes the matching bar and data entry,
 * then sends the answer to the server through KBEMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendApplyManager : MonoBehaviour
{
    /// <summary>
    /// Set in InitFriendApplyList from FriendSystem. It stays null if Start skips initialization,
    /// and ResponseAddFriendReq removes answered entries from it.
    /// </summary>
    List<FriendApplyData> friendApplyList;

    public FriendApplyBar BarPre;
    public Transform Content;

    List<FriendApplyBar> friendApplyBarList = new List<FriendApplyBar>();
    /// <summary>
    /// Vertical distance in local units between neighbouring bars, used both for placing bars and
    /// for the scroll length.
    /// </summary>
    float BarOffsetY = 0.91f;
    public TextMesh NoApplyHintText;
    public UIScrollableArea_zh scroll;

    private int applyNum;
    /// <summary>
    /// Write-only. Negative values are clamped to 0 and the result is pushed to both hint dots, so
    /// they show the number of bars left after each SortList.
    /// </summary>
    private int ApplyNum
    {
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            applyNum = value;

            newApplyHint.GetComponent<NewMsgHintDot>().ValueOfMsg = applyNum;
            newApplyHint_MainMenu.GetComponent<NewMsgHintDot>().ValueOfMsg = applyNum;
        }
    }
    public Transform newApplyHint;
    public Transform newApplyHint_MainMenu;

    public static FriendApplyManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        FriendSystem.ApplyFriendReq += ApplyFriendReq;
    }
    void OnDisable()
    {
        FriendSystem.ApplyFriendReq -= ApplyFriendReq;
    }

    void Start()
    {
        // Without a KBEngine app instance no bars are built and friendApplyList stays unset.
        if (KBEngine.KBEngineApp.app == null)
        {
            return;
        }
        InitFriendApplyList();
    }

    void InitFriendApplyList()
    {
        friendApplyList = FriendSystem.friendApplyList;

        FriendApplyBar temp = null;
        for (int i = 0; i < friendApplyList.Count; i++)
        {
            // SetParent keeps the spawned bar's world position and scale, so SortList later resets
            // the local position and local scale.
            temp = BarPre.Spawn(transform.position + Vector3.forward);
            temp.transform.SetParent(Content);
            temp.applyerName = friendApplyList[i].name;
            temp.dbID = friendApplyList[i].dbID;

            friendApplyBarList.Add(temp);
        }
        SortList();
    }

    void SortList()
    {
        Vector3 v3 = Vector3.zero;
        for (int i = 0; i < friendApplyBarList.Count; i++)
        {
            // The first bar sits at y 1.7 and each later bar sits 0.91 lower, so index 2 lands at
            // 1.7 - 1.82 = -0.12.
            v3.y = 1.7f - i * BarOffsetY;
            friendApplyBarList[i].transform.localPosition = v3;
            friendApplyBarList[i].transform.localScale = Vector3.one;
        }
        NoApplyHintText.renderer.enabled = friendApplyBarList.Count == 0;

        // Up to five bars fit without scrolling (length 1.01). Seven bars give (7 - 5) * 0.91 +
        // 1.0 = 2.82.
        if (friendApplyBarList.Count > 5)
        {
            scroll.ContentLength = (friendApplyBarList.Count - 5) * BarOffsetY + 1.0f;
        }
        else
        {
            scroll.ContentLength = 1.01f;
        }
        ApplyNum = friendApplyBarList.Count;
    }

    /// <summary>
    /// Raised by FriendSystem for an incoming application. It only hands the name and dbID to
    /// ReqHintManager.
    /// </summary>
    public void ApplyFriendReq(FriendApplyData applyData)
    {
        ReqHintManager.instance.AddFriendReq(applyData.name, applyData.dbID);
    }
    /// <summary>
    /// Status 1 accepts and 0 rejects. With any other value the bar and the data entry are still
    /// removed, but no request is sent.
    /// </summary>
    public void ResponseAddFriendReq(long dbID, int status)
    {
        // Accepting someone already in friendDBIDList shows a warning, but the accept request is
        // still sent below. The lookup relies on friendDBIDList and friendInfoList sharing
        // indexes.
        if (status == 1 && FriendSystem.friendDBIDList.Contains(dbID))
        {
            ReaddFriendWarningMsg(FriendSystem.friendInfoList[FriendSystem.friendDBIDList.IndexOf(dbID)].name);
        }

        for (int i = 0; i < friendApplyBarList.Count; i++)
        {
            if (friendApplyBarList[i].dbID == dbID)
            {
                FriendApplyBar tempBar = friendApplyBarList[i];
                friendApplyBarList.RemoveAt(i);
                Destroy(tempBar.gameObject);
                // The remaining bars are re-laid out after each removal, so positions, scroll
                // length and ApplyNum follow the new count.
                SortList();
            }
        }

        for (int i = 0; i < friendApplyList.Count; i++)
        {
            if (friendApplyList[i].dbID == dbID)
            {
                friendApplyList.RemoveAt(i);
            }
        }

		if(status == 0)
		{
			MonoSingleton< KBEMgr >.Instance.reqFriendReject(dbID);
		}
		else if(status == 1)
		{
		    MonoSingleton< KBEMgr >.Instance.reqFriendAccept(dbID);
		}
    }
    void ReaddFriendWarningMsg(string name)
    {
        MsgHintManager.instance.CreateMsg("您与 " + name + " 已是好友，无需重新添加", name);
    }


}
