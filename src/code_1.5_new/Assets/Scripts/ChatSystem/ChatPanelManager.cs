/*
 * Setting panelState also relabels channelText: RoomChat shows "房间" and any other value shows
 * "世界". Awake starts in WorldChat, and ChatControl reads the state to decide whether to spawn
 * bubbles.
 */
using UnityEngine;

//聊天面板（可滑出），显示当前频道
public class ChatPanelManager : MonoBehaviour
{
    public TextMesh channelText;
    ChatPanelState _panelState;
    public static ChatPanelManager instance;

    public ChatPanelState panelState
    {
        get { return _panelState; }
        set
        {
            _panelState = value;
            channelText.text = value == ChatPanelState.RoomChat ? "房间" : "世界";
        }
    }

    void Awake()
    {
        instance = this;
        panelState = ChatPanelState.WorldChat;
    }
}
