//好友申请
public class FriendApplyData
{
    public string name;
    public long dbID;
    public int level;
}
