/*
 * Chat controller that links the input box, the chat and friend events, and the display panels.
 * SendMsg routes on friendDBID. A nonzero value sends a private note to the selected friend and
 * echoes it into the history locally. Zero posts to world channel 2 with no local echo. Every
 * shown line goes through AddMsg, which keeps at most maxMsgNum lines, redraws msgText and puts
 * the line on ChatMsgPanel. OpenPanel just rebuilds msgText from the list.
 */
using UnityEngine;
using System.Collections.Generic;

//聊天：世界/房间消息走频道 2，好友私聊走好友留言；房间里发言的玩家头上冒气泡
public class ChatControl : MonoBehaviour
{
    const int worldChannel = 2;
    const int maxMsgNum = 8;

    public UITextInput_zh msgInput;
    public tk2dUIItem sendBtn;
    public TextMesh msgText;
    public RoomChatBubble bubblePre;

    List<string> msgList = new List<string>();
    long friendDBID;
    string friendName;

    public static ChatControl instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        sendBtn.OnClick += SendBtnClick;
        ChatSystem.ReceiveWorldMessage += ReceiveWorldMessage;
        ChatSystem.ReceiveFriendMessage += ReceiveFriendMessage;
        FriendManager.SelectFriend += SelectFriend;
    }

    void OnDisable()
    {
        sendBtn.OnClick -= SendBtnClick;
        ChatSystem.ReceiveWorldMessage -= ReceiveWorldMessage;
        ChatSystem.ReceiveFriendMessage -= ReceiveFriendMessage;
        FriendManager.SelectFriend -= SelectFriend;
    }

    public void OpenPanel()
    {
        msgText.text = string.Join("\n", msgList.ToArray());
    }

    public void EnterOrLeaveRoom(bool isEnter)
    {
        // Entering or leaving a room drops the private-chat target and clears the history. isEnter
        // is not read.
        friendDBID = 0;
        msgList.Clear();
        OpenPanel();
    }

    public void CharacterClickSend(string msg)
    {
        SendMsg(msg);
    }

    public void SendMsg(string msg)
    {
        if (friendDBID != 0)
        {
            MonoSingleton<KBEMgr>.Instance.reqFriendSendNote(friendDBID, msg);
            AddMsg("[好友 " + friendName + "] " + GlobalData.mainPlayerName + ": " + msg);
        }
        else
        {
            MonoSingleton<KBEMgr>.Instance.reqSendMessage(worldChannel, 0, msg);
        }
    }

    void SendBtnClick()
    {
        // Empty input is ignored, and the box is cleared only after the message is sent.
        if (msgInput.Text == string.Empty)
            return;
        SendMsg(msgInput.Text);
        msgInput.Text = string.Empty;
    }

    void SelectFriend(long dbid, string name)
    {
        friendDBID = dbid;
        friendName = name;
        ChatPanelManager.instance.GetComponent<PanelOnOffMove>().ShowPanel(true);
    }

    void ReceiveWorldMessage(long dbid, string name, string message)
    {
        if (ChatPanelManager.instance.panelState == ChatPanelState.RoomChat)
        {
            // Checks the four room seats, 0 to 3. Every seat whose DBID matches the sender gets a
            // bubble spawned one unit up and one unit back from the player.
            for (int i = 0; i < 4; i++)
            {
                RoomPlayerObj player = RoomPlayerManager.instance.GetRoomPlayerObj(i);
                if (player != null && player.DBID == dbid)
                {
                    RoomChatBubble bubble = bubblePre.Spawn(player.transform.position + Vector3.up + Vector3.back);
                    bubble.SetBubble(message);
                }
            }
        }
        // Messages starting with ":/" are quick-chat codes such as ":/QW_02". They can appear as
        // bubbles but are kept out of the history.
        if (!message.StartsWith(":/"))
            AddMsg(name + ": " + message);
    }

    void ReceiveFriendMessage(long dbid, string name, string message)
    {
        AddMsg("[好友] " + name + ": " + message);
    }

    void AddMsg(string msg)
    {
        msgList.Add(msg);
        // The oldest line is dropped once a ninth is added, leaving 8.
        if (msgList.Count > maxMsgNum)
            msgList.RemoveAt(0);
        OpenPanel();
        ChatMsgPanel.instance.ShowMsg(msg);
    }
}
