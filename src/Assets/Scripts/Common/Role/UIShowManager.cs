//界面显示事件：角色、角色等级、坐骑等级数据变化时通知显示层
public class UIShowManager
{
    /// <summary>
    /// These are static events, so a subscriber stays referenced until it unsubscribes itself.
    /// </summary>
    public delegate void OnRoleEvent(RoleAttribute roleAttribute);
    public delegate void OnRoleLevelEvent(RoleDataManager roleData);
    public delegate void OnMountEvent(object mountLevelData, int mountLevel);

    public static event OnRoleEvent RoleEvent;
    public static event OnRoleLevelEvent RoleLevelEvent;
    public static event OnMountEvent MountEvent;

    public static void OnTriggerRoleEvent(RoleAttribute roleAttribute)
    {
        // Each trigger does nothing when there are no subscribers, because invoking a null event
        // would throw.
        if (RoleEvent != null)
            RoleEvent(roleAttribute);
    }

    public static void OnTriggerRoleLevelEvent(RoleDataManager roleData)
    {
        if (RoleLevelEvent != null)
            RoleLevelEvent(roleData);
    }

    public static void OnTriggerMountEvent(object mountLevelData, int mountLevel)
    {
        if (MountEvent != null)
            MountEvent(mountLevelData, mountLevel);
    }
}
