//好友面板页签序号（FriendPanelControl.panels）：0 好友列表（邀请时在此勾选）
public enum FRIENDPANEL
{
    FRIEND_INVITE
}
