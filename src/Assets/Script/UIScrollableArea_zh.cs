/*
 * Scrolls a content transform along one axis. Setting ContentLength or Value recomputes the target
 * offset. The container then moves only by the change since the last applied offset, so any
 * position set elsewhere is kept.
 */
using UnityEngine;

//本项目版的 tk2dUIScrollableArea：ContentLength 内容长度，Value 为 0..1 的滚动位置
public class UIScrollableArea_zh : MonoBehaviour
{
    public Transform contentContainer;
    public bool isHorizontal;
    public float VisibleAreaLength = 1f;
    private float contentLength;
    private float value;
    private float appliedOffset;

    public float ContentLength
    {
        set
        {
            contentLength = value;
            SetContentPos();
        }
    }

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            SetContentPos();
        }
    }

    void SetContentPos()
    {
        if (contentContainer == null)
            return;
        // The scrollable distance is content length minus visible length, with a floor of 0. For
        // example, length 3, visible 1 and Value 0.5 give an offset of 1.
        float offset = value * Mathf.Max(0f, contentLength - VisibleAreaLength);
        contentContainer.localPosition += (isHorizontal ? Vector3.left : Vector3.up) * (offset - appliedOffset);
        appliedOffset = offset;
    }
}
