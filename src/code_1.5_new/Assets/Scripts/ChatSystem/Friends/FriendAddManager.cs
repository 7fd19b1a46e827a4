/*
 * Add-friend panel. The search button sends the typed name to the server,
 * FriendSystem.SearchFriend delivers the results, and the add button requests friendship with the
 * remembered result. Only the first result is shown and stored in resultDBID, and the add button
 * is active only while there is at least one result. An empty search box shows a hint and sends
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//添加好友：按名字查找玩家，发送好友申请
public class FriendAddManager : MonoBehaviour
{
    public UITextInput_zh searchInput;
    public tk2dUIItem searchBtn;
    public tk2dUIItem addBtn;
    public TextMesh resultText;
    long resultDBID;

    public static FriendAddManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        searchBtn.OnClick += SearchBtnClick;
        addBtn.OnClick += AddBtnClick;
        FriendSystem.SearchFriend += SearchFriend;
    }

    void OnDisable()
    {
        searchBtn.OnClick -= SearchBtnClick;
        addBtn.OnClick -= AddBtnClick;
        FriendSystem.SearchFriend -= SearchFriend;
    }

    void SearchBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        if (searchInput.Text == string.Empty)
        {
            UIHintManager.instance.CreateHint("请输入玩家名字！");
            return;
        }
        MonoSingleton<KBEMgr>.Instance.reqFriendResearch(searchInput.Text);
    }

    void SearchFriend(List<object> searchDataList)
    {
        addBtn.gameObject.SetActive(searchDataList.Count > 0);
        if (searchDataList.Count == 0)
        {
            resultText.text = "未找到该玩家";
            return;
        }
        // Each result is a dictionary read by the keys dbid, name and level. Convert.ToInt64
        // accepts the boxed dbid whatever its numeric type.
        Dictionary<string, object> t = searchDataList[0] as Dictionary<string, object>;
        resultDBID = Convert.ToInt64(t["dbid"]);
        resultText.text = t["name"] + "  Lv." + t["level"];
    }

    void AddBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        ReqAddFriend(resultDBID);
    }

    /// <summary>
    /// The checks run in order: own DBID first, then the existing friend list. Only when both pass
    /// is the request sent, and the "sent" hint appears without waiting for any reply.
    /// </summary>
    public void ReqAddFriend(long dbid)
    {
        if (dbid == MonoSingleton<KBEMgr>.Instance.GetDBID())
        {
            UIHintManager.instance.CreateHint("不能添加自己为好友！");
        }
        else if (FriendSystem.friendDBIDList.Contains(dbid))
        {
            UIHintManager.instance.CreateHint("你们已是好友！");
        }
        else
        {
            MonoSingleton<KBEMgr>.Instance.reqFriendAdd(dbid);
            UIHintManager.instance.CreateHint("好友申请已发送！");
        }
    }
}
