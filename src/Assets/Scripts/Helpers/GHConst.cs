using UnityEngine;

public static class GHConst
{
    // 移出屏幕外的位置
    public static readonly Vector3 POS_OFF_SCREEN = new Vector3(-10000f, -10000f, 0f);
}
