/*
 * Holds one mail: its ID, read state (0 unread, 1 read), source, text, validity window and
 * attached awards.
 */
using System;
using System.Collections.Generic;

public class MailData
{
    public long mailID;
    public int state;
    public MailSource mailSource;
    public string title;
    public string content;
    public string senderName;
    public long dbid;
    public DateTime startTime;
    public DateTime endTime;
    public List<Award> awardList = new List<Award>();
}
