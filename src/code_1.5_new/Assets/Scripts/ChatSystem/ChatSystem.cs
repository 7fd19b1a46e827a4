/*
 * Static relay from network callbacks to UI listeners: world-channel text goes straight to
 * ReceiveWorldMessage, while a friend note is unpacked from its dictionary and its text passed
 * through StringToUniCode.FromUnicodeString before ReceiveFriendMessage fires.
 */
using System;
using System.Collections.Generic;

public class ChatSystem
{
    public delegate void OnReceiveMessageEvent(long dbid, string name, string message);

    public static event OnReceiveMessageEvent ReceiveWorldMessage;
    public static event OnReceiveMessageEvent ReceiveFriendMessage;

    //世界频道消息
    public static void onReceiveMessageFromWorld(long dbid, string name, string message)
    {
        // With no subscriber the message is dropped.
        if (ReceiveWorldMessage != null)
            ReceiveWorldMessage(dbid, name, message);
    }

    //好友留言 {dbid, name, text}
    public static void onReceiveMessageFromFriend(Dictionary<string, object> note)
    {
        if (ReceiveFriendMessage != null)
            ReceiveFriendMessage(Convert.ToInt64(note["dbid"]), note["name"] as string, StringToUniCode.FromUnicodeString(note["text"] as string));
    }
}
