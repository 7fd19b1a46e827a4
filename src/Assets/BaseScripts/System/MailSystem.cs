/*
 * Turns server mail payloads into MailData objects, keeping system mails and friend mails in two
 * static lists. onMailInfoReq rebuilds both lists from a full mail list. onReveiveMailResp parses
 * a single new mail, appends it and raises ReceiveMail. onMailReadReq only forwards a mail id and
 * error code to MailReadReq listeners. Time fields are seconds counted from the 1970 epoch, added
 * to dtStart.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MailSystem 
{
    //邮件通知
    public delegate void OnReceiveMailEvent(MailData mailData);
    //邮件读取状态回调
	public delegate void OnMailReadReqEvent(Int64 mailID,int errorcode);
    
	public static List<MailData> sysMailList = new List<MailData>();
    public static List<MailData> frdMailList = new List<MailData>();

    public static event OnReceiveMailEvent ReceiveMail;
	public static event OnMailReadReqEvent MailReadReq;


    
    /// <summary>
    /// The 1970 epoch converted to local time once, when the class initializes. For example, a time
    /// field of 86400 yields one day after this value.
    /// </summary>
    private static DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

	public static void TriggerOnReceiveMail(MailData mailData)
    {
        // The null check makes raising the event a no-op when nobody has subscribed.
        if (ReceiveMail != null)
            ReceiveMail(mailData);
    }

	public static void TriggerOnMailReadReq(Int64 mailID,int errorcode)
    {
        if (MailReadReq != null)
			MailReadReq(mailID,errorcode);
    }
    /// <summary>
    /// 接收邮件（收到新邮件）
    /// </summary>
   public static void  onReveiveMailResp(Dictionary<string, object> mailObj)
    {
        MailData mailData = new MailData();
        string jsonStr = string.Empty;
        // The reason field selects the source: 0 is a system mail and MailSource.frd is a friend
        // mail.
        mailData.mailSource = (MailSource)Convert.ToInt32 (mailObj["reason"]);
        mailData.mailID = Convert.ToInt64(mailObj["id"]);
        mailData.title = StringToUniCode.FromUnicodeString(mailObj["title"] as string);
        mailData.content = StringToUniCode.FromUnicodeString(mailObj["text"] as string);

        int t0 = Convert.ToInt32(mailObj["time"]);
        mailData.startTime = dtStart.AddSeconds(t0);
        t0 = Convert.ToInt32(mailObj["timeout"]);
        mailData.endTime = dtStart.AddSeconds(t0);
        // The attachment is JSON whose keys are numeric award-type codes and whose values are
        // counts. For example, {"3":50} adds one Award with type (AwardType)3 and count 50. An
        // empty string adds no awards, and a non-numeric key makes Int32.Parse throw.
        jsonStr = mailObj["attachment"].ToString();
        if (jsonStr != string.Empty)
        {
            Dictionary<string, object> infoDic = Util_zh.JsonToDic(jsonStr);
            foreach (string key in infoDic.Keys)
            {
                Award t;
                t = new Award();
                t.awardType = (AwardType)(Int32.Parse(key));
                t.awardNum = Convert.ToInt32(infoDic[key]);
                mailData.awardList.Add(t);
            }
        }
        // System mails keep from_name as the sender name.
        if ((int)mailData.mailSource == 0)
        {
            mailData.senderName = StringToUniCode.FromUnicodeString(mailObj["from_name"] as string);
            sysMailList.Add(mailData);
        }
        else if (mailData.mailSource == MailSource.frd)
        {
            // A friend mail's from_name holds "name,dbid". For example, "Amy,1234" sets senderName
            // "Amy" and dbid 1234.
            string temp = StringToUniCode.FromUnicodeString(mailObj["from_name"] as string);
            string[] dbidArry = temp.Split(',');
            mailData.senderName = dbidArry[0];
            mailData.dbid = long.Parse(dbidArry[1]);
            frdMailList.Add(mailData);
        }

        // Raised for every parsed mail, including a source that went into neither list.
        TriggerOnReceiveMail(mailData);
    }
   /// <summary>
   /// 邮件读取请求(读取单个邮件成功或者失败的回调)
   /// </summary>
   public static void onMailReadReq(Dictionary<string, object> mail, int errorcode)
   {
       // Only the id is read from the mail dictionary; the error code is passed through unchanged.
       long mailID = Convert.ToInt64(mail["id"]);

	   TriggerOnMailReadReq(mailID,errorcode);
   }
   
   /// <summary>
   /// 邮件读取请求,进来读所有邮件
   /// </summary>
   public static void onMailInfoReq(List<object> mails)
   {
       // Both lists are emptied before rebuilding, so mails missing from this payload disappear.
       // No ReceiveMail event is raised on this path.
       sysMailList.Clear();
       frdMailList.Clear();
       string jsonStr = string.Empty;
       for (int i = 0; i < mails.Count; i++)
       {
           Dictionary<string, object> result = mails[i] as Dictionary<string, object>;
           MailData mailData = new MailData();
           mailData.state = Convert.ToInt32(result["state"]);
           mailData.mailID = Convert.ToInt64(result["id"]);
           // Mails with state 2 are skipped after only their state and id are parsed, and are kept
           // in neither list.
           if (mailData.state == 2)
               continue;
           mailData.mailSource = (MailSource)Convert.ToInt32(result["reason"]);
           mailData.title = StringToUniCode.FromUnicodeString(result["title"] as string);
           mailData.content = StringToUniCode.FromUnicodeString(result["text"] as string);

           int t0 = Convert.ToInt32(result["time"]);
           mailData.startTime = dtStart.AddSeconds(t0);
           t0 = Convert.ToInt32(result["timeout"]);
           mailData.endTime = dtStart.AddSeconds(t0);

           jsonStr = result["attachment"].ToString();
           if(jsonStr != string.Empty)
           {
               Dictionary<string, object> infoDic = Util_zh.JsonToDic(jsonStr);
               foreach (string key in infoDic.Keys)
               {
                   Award t;
                   t = new Award();
                   t.awardType = (AwardType)(Int32.Parse(key));
                   t.awardNum = Convert.ToInt32(infoDic[key]);
                   mailData.awardList.Add(t);
               }
           }


           if((int)mailData.mailSource == 0)
           {
               mailData.senderName = StringToUniCode.FromUnicodeString(result["from_name"] as string);
               sysMailList.Add(mailData);
           }
           else if (mailData.mailSource == MailSource.frd)
           {
               string temp = StringToUniCode.FromUnicodeString(result["from_name"] as string);
               string[] dbidArry = temp.Split(',');
               mailData.senderName = dbidArry[0];
               mailData.dbid = long.Parse(dbidArry[1]);
               frdMailList.Add(mailData);
           }
       }
   }
}
