/*
 * A scene component that registers for the server's "onNoticeInfoReq" event in Start and
 * deregisters in OnDestroy. Each event replaces the static notice list, and other code reads it
 * through GetNoticeList.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoticeSystem : MonoBehaviour
{
    public static NoticeSystem instance;
    private static List<Dictionary<string, object>> noticeList = new List<Dictionary<string, object>>();

    private static List<int> noticeTypeList = new List<int>();
    
	void Awake()
    {
        // The last instance to wake overwrites this reference.
        instance = this;
    }
	void Start () 
    {
        InstallEvents();
    }

    private void InstallEvents()
    {
        KBEngine.Event.registerOut("onNoticeInfoReq", this, "onNoticeInfoReq");
    }

    void OnDestroy()
    {
        KBEngine.Event.deregisterOut(this);
    }

    public void onNoticeInfoReq(List<object> noticeData)
    {
        // The list is cleared first so it mirrors only the latest payload. An entry that is not a
        // string-keyed dictionary becomes null through the "as" cast.
        noticeList.Clear();
        for (int i = 0; i < noticeData.Count; i++)
        {
            Dictionary<string, object> notice = noticeData[i] as Dictionary<string, object>;
            noticeList.Add(notice);
        }
    }

    public static List<Dictionary<string, object>> GetNoticeList()
    {
        // Returns the live static list, so callers see later refreshes and any changes they make
        // themselves.
        return noticeList;
    }

    public static List<int> GetNoticeTypeList()
    {
        return noticeTypeList;
    }
}
