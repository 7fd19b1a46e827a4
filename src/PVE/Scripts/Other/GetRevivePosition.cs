using UnityEngine;

/// <summary>
/// 挂在陷阱（钉子、坑）上：角色死于此处时在 getPosition 处复活
/// </summary>
public class GetRevivePosition : MonoBehaviour
{
    public GameObject getPosition;
}
