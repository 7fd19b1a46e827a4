/*
 * Static relay: OnTriggerOnDisableConnect raises onDisableConnect for every subscriber and does
 * nothing when none are attached.
 */
using UnityEngine;

/// <summary>
/// 游戏内网络事件的转发：断线时通知各角色控制
/// </summary>
public class GameControl : MonoBehaviour
{
    public delegate void NetworkEvent();

    public static event NetworkEvent onDisableConnect;

    public static void OnTriggerOnDisableConnect()
    {
        if (onDisableConnect != null)
        {
            onDisableConnect();
        }
    }
}
