/*
 * Plain data holders for a listed friend and for a friend being added.
 */
using System;
public class FriendData
{
    public string name;
    public long dbID;
    public int state;
    public int level;
    public int friendBarIndex;
    public DateTime giftTime;
}

public class FriendAddData
{
    public string name;
    public long dbID;
    public int level;
}
