/*
 * Keeps friends, pending friend applications and recent players in static lists, and fills them
 * from server callbacks while raising static events. friendInfoList and friendDBIDList are kept
 * parallel by FriendListAdd and FriendListRemove, so the same index refers to the same friend in
 * both. Removal and status handlers therefore find a friend's index by dbid and then index into
 * friendInfoList. Init clears all four lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class FriendSystem
{
    public delegate void OnApplyFriendReqEvent(FriendApplyData applyData);
    public delegate void OnAddFriendEvent(FriendData friendData);
    public delegate void OnDeleteFriendEvent(string playerName, long dbID);
    public delegate void OnSearchFriendEvent(List<object> searchDataList);
    public delegate void OnFriendStatusEvent(int friendIDX,int status);
    
    //好友数据列表
    public static List<FriendData> friendInfoList = new List<FriendData>();
    //好友申请列表
    public static List<FriendApplyData> friendApplyList = new List<FriendApplyData>();
    /// <summary>
    /// Parallel to friendInfoList: the entry at index i is the dbID of friendInfoList[i]. Change
    /// both lists only through FriendListAdd and FriendListRemove.
    /// </summary>
    public static List<long> friendDBIDList = new List<long>();

    public static List<FriendAddData> recentPlayerDataList = new List<FriendAddData>();
    public static event OnApplyFriendReqEvent ApplyFriendReq;
    public static event OnAddFriendEvent AddFriend;
    public static event OnDeleteFriendEvent DeleteFriend;
    public static event OnSearchFriendEvent SearchFriend;
    public static event OnFriendStatusEvent FriendStatus;
    
    /// <summary>
    /// Recomputed as the local-time 1970 epoch at the start of each friend-list response.
    /// </summary>
    private static DateTime dtStart;

    public static void TriggerOnApplyFriendReq(FriendApplyData applyData)
    {
        if (ApplyFriendReq != null)
            ApplyFriendReq(applyData);
    }
    public static void TriggerOnAddFriend(FriendData friendData)
    {
        if (AddFriend != null)
            AddFriend(friendData);
    }
    public static void TriggerOnDeleteFriend(string playerName, long dbID)
    {
        if (DeleteFriend != null)
            DeleteFriend(playerName, dbID);
    }

    public static void TriggerOnSearchFriend(List<object> searchDataList)
    {
        if (SearchFriend != null)
            SearchFriend(searchDataList);
    }

    public static void TriggerOnFriendStatus(int friendIDX, int status)
    {
        if (FriendStatus != null)
            FriendStatus(friendIDX, status);
    }
    public static void Init()
    {
        friendInfoList.Clear();
        friendDBIDList.Clear();
        friendApplyList.Clear();
        recentPlayerDataList.Clear();
    }
    //上线时向服务器静态数据初始化friendInfoList列表
    public static void onFriendListResp(List<object> friends)
    {
        dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        string name = null;
        long dbid = 0;
        int level = 0;
        int state = 0;
        DateTime temporaryGiftTime = dtStart;
        for (int i = 0; i < friends.Count; i++)
        {
            Dictionary<string, object> t = friends[i] as Dictionary<string, object>;
            //玩家好友数据
            FriendData friendData = new FriendData();
            name = t["name"] as string;
            dbid = Convert.ToInt64(t["dbid"]);
            level = Convert.ToInt32(t["level"]);
            state = Convert.ToInt32(t["state"]);
            // giftTime is seconds counted from the 1970 epoch.
            int t0 = Convert.ToInt32(t["giftTime"]);
            temporaryGiftTime = dtStart.AddSeconds(t0);
            // Only the date is kept, so a converted time of 14:30 becomes midnight of the same
            // day.
            friendData.giftTime = new DateTime(temporaryGiftTime.Year, temporaryGiftTime.Month, temporaryGiftTime.Day);
            friendData.name = name;
            friendData.dbID = dbid;
            friendData.level = level;
            friendData.state = state;
            // The position within this response, not within friendInfoList.
            friendData.friendBarIndex = i;
            FriendListAdd(friendData);
         
        }
    }
    public static void FriendListAdd(FriendData friendData)
    {
        friendInfoList.Add(friendData);
        friendDBIDList.Add(friendData.dbID);
    }

    /// <summary>
    /// Removes the matching object reference from the info list and the first matching id from the
    /// id list.
    /// </summary>
    public static void FriendListRemove(FriendData friendData)
    {
        friendInfoList.Remove(friendData);
        friendDBIDList.Remove(friendData.dbID);
    }

    //请求添加好友列表中添加请求
    public static void OnApplyFriendReq(object resp)
    {
        // A repeat application from a dbID already in the list raises the event but is not stored
        // again, so the list holds at most one entry per dbID.
        Dictionary<string, object> t = resp as Dictionary<string, object>;
        FriendApplyData applyData = new FriendApplyData();
        applyData.name = t["name"] as string;
        applyData.dbID = Convert.ToInt64(t["dbid"]);
        applyData.level = Convert.ToInt32(t["level"]);
        for (int i = 0; i < friendApplyList.Count; i++)
        {
            if (applyData.dbID == friendApplyList[i].dbID)
            {
                //添加请求消息列表中dbID不是唯一 信息
                TriggerOnApplyFriendReq(applyData);
                return;
            }
        }
        //添加请求消息列表
        friendApplyList.Add(applyData);
        TriggerOnApplyFriendReq(applyData);
    }
    
    //成为好友后针对好友申请列表添加
    public static void onFriendListAddResp(List<object> friends)
    {
        dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        string name = null;
        long dbid = 0;
        int level = 0;
        int state = 0;
        DateTime temporaryGiftTime = dtStart;
        for (int i = 0; i < friends.Count; i++)
        {
            Dictionary<string, object> t = friends[i] as Dictionary<string, object>;
            //玩家好友数据
            FriendData friendData = new FriendData();
            name = t["name"] as string;
            dbid = Convert.ToInt64(t["dbid"]);
            level = Convert.ToInt32(t["level"]);
            state = Convert.ToInt32(t["state"]);
            int t0 = Convert.ToInt32(t["giftTime"]);
            temporaryGiftTime = dtStart.AddSeconds(t0);
            friendData.giftTime = new DateTime(temporaryGiftTime.Year, temporaryGiftTime.Month, temporaryGiftTime.Day);
            friendData.name = name;
            friendData.dbID = dbid;
            friendData.level = level;
            friendData.state = state;
            // The count before appending, which is the index this friend will occupy after
            // FriendListAdd.
            friendData.friendBarIndex = friendInfoList.Count;
            if (friendDBIDList.Contains(friendData.dbID))
                return;
            FriendListAdd(friendData);
            TriggerOnAddFriend(friendData);
        }
    }
    //输出玩家好友后删除好友列表
    public static void onFriendListRemoveResp(Int64 dbID)
    {
        // The delete event is raised before removal, so handlers can still find the friend in both
        // lists.
        if (friendDBIDList.Contains(dbID))
        {
            int idx = friendDBIDList.IndexOf(dbID);
            TriggerOnDeleteFriend(friendInfoList[idx].name, dbID);
            FriendListRemove(friendInfoList[idx]);
        }
    }
    //改变玩家状态（登录、退出……）
    public static void onFriendStatus(Int64 dbid, int status)
    {
        if (friendDBIDList.Contains(dbid))
        {
            // idx is valid in friendInfoList because the two lists are parallel.
            int idx = friendDBIDList.IndexOf(dbid);
            // Listeners run before the new status is stored, so during the event
            // friendInfoList[idx].state still holds the previous status.
            TriggerOnFriendStatus(idx, status);
            friendInfoList[idx].state = status;
        }
    }
}
