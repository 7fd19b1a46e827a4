//好友状态，与服务器 state 一致：0 离线，1 在线，2 游戏中
public enum FriendState
{
    Offline,
    Online,
    InGame
}
