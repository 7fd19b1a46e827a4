/// <summary>
/// WorldChat is 0, the default. In RoomChat, ChatControl spawns bubbles.
/// </summary>
public enum ChatPanelState
{
    WorldChat,
    RoomChat
}
