/// <summary>
/// Tween operation kinds chosen by callers such as Util_zh.DoTweenHandle.
/// </summary>
public enum mITweenType
{
    MoveTo,
    MoveAdd,
    RotateTo,
    ScaleTo
}
