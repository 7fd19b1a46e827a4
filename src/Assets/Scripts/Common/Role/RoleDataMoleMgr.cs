/*
 * Observable model of the selected character and its level. Each setter ignores an unchanged
 * value; otherwise it stores the value and dispatches an update event keyed "RoleID" or "Level"
 * with the old and new values, which RoleManager listens to.
 */
using UnityEngine;

public class RoleDataMoleMgr : BaseModel
{
    private BaseCharacterID roleID;
    private int level;

    public RoleDataMoleMgr() { }
    public BaseCharacterID RoleID
    {
        get { return roleID; }
        set
        {
            if (roleID == value) return;
            ValueUpdateEventArgs e = new ValueUpdateEventArgs();
            e.key = "RoleID";
            e.oldValue = roleID;
            e.newValue = value;
            roleID = value;
            DispatchValueUpdateEvent(e);
        }
    }

    public int Level
    {
        get { return level; }
        set
        {
            if (level == value) return;
            ValueUpdateEventArgs e = new ValueUpdateEventArgs();
            e.key = "Level";
            e.oldValue = level;
            e.newValue = value;
            level = value;
            DispatchValueUpdateEvent(e);
        }
    }
}
