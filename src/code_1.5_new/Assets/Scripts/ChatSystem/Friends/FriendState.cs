//好友栏状态，按此排序（在线在前）；FriendManager 以 2 为离线。服务器 state 0 离线，1 在线，2 游戏中，由 FriendBar.SetState 换算
public enum FriendState
{
    Online,
    InGame,
    Offline
}
