using UnityEngine;

/// <summary>
/// 网络信息：与服务器的往返时间（毫秒，字符串）
/// </summary>
public class HUDFPS : MonoBehaviour
{
    public static string TripTime = "0";
}
