/*
 * Binds three mail events from the KBEngine event system to handlers that log the payload and pass
 * it unchanged to the static MailSystem. InstallEvents must run before these events arrive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;
 
public class KBEMail : KBEBase
{
    public KBEMail()
    {
    }

    public override void InstallEvents()
    {
        KBEngine.Event.registerOut("onMailReadReq", this, "onMailReadReq");
        KBEngine.Event.registerOut("onReveiveMailResp", this, "onReveiveMailResp");
        KBEngine.Event.registerOut("onMailInfoReq", this, "onMailInfoReq");
    }

    public void onMailReadReq(System.Collections.Generic.Dictionary<string, object> mail, Int32 errorcode)
    {
        // The error code is only logged here and is passed on unchecked, so MailSystem decides how
        // to handle non-zero codes.
        Debug.Log("errorcode : " + System.Convert.ToInt32(errorcode));
		MailSystem.onMailReadReq(mail, errorcode);
    }

    public void onReveiveMailResp(System.Collections.Generic.Dictionary<string, object> mail)
    {
        Debug.Log("mail : " + Json.Serialize(mail));
        MailSystem.onReveiveMailResp(mail);
    }

    public void onMailInfoReq(System.Collections.Generic.List<object> mails)
    {
        Debug.Log("private mail count : " + mails.Count);
        MailSystem.onMailInfoReq(mails);
    }
}
