using UnityEngine;

/// <summary>
/// 游戏中排名显示的一项：角色与其名字栏序号（按值复制）
/// </summary>
public struct MyRole
{
    public Transform roleTrans;
    public int rankNum;
}
