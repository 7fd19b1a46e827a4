/*
 * Scrolls the item grid vertically, one row per step. Update routes mouse press, hold and release.
 * A press inside ClickArea, when no DialogBox-tagged collider blocks it, records the start
 * positions. Dragging moves Content by the world-space y delta, and release turns the drag into
 * whole rows and tweens Content to that row. CurrenLine is clamped so three rows stay in view.
 */
using UnityEngine;
using DG.Tweening;
public class ClothesScrollView : MonoBehaviour
{
    public Transform Content;
    public int TotalLines = 3;
    private Vector3 ElementOffsetPos;
    Vector3 OffsetY = new Vector3(0f, 0f, 0f);
    private int currenLine;

    //滑动相关

    private Vector3 ObjInitPos;
    public Transform ClickArea;

    private bool IsClickDown;

    private Vector2 ButtonDownPos = Vector2.zero;

    private Vector2 ButtonSlidePos = Vector2.zero;

    private Vector2 ButtonInitWorldPos = Vector2.zero;


    private Vector2 ButtonSlideWorldPos = Vector2.zero;

    private Vector3 ObjSlidePos = Vector3.zero;

    public bool IsButtonAcceptClick = true;

    public static ClothesScrollView instance;


    public int CurrenLine
    {
        get
        {
            return currenLine;
        }
        set
        {
            if (value < 0)
            {
                currenLine = 0;
            }
            else if (value > TotalLines - 3)
            {
                currenLine = TotalLines - 3;
            }
            else
            {
                currenLine = value;
            }
        }
    }

    void Awake()
    {
        instance = this;
        // Fewer than three lines would make the upper bound of the clamp negative.
        if (TotalLines < 3)
        {
            TotalLines = 3;
        }
        // ClothesPreOffset.y is -0.85, so one line is 0.85 up.
        ElementOffsetPos = ClothesSceneManager.ClothesPreOffset.y * Vector3.down;

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {


            SlideButtonDown();
        }
        if (Input.GetMouseButton(0) && IsClickDown == true)
        {
            SlideObj();
        }
        if (Input.GetMouseButtonUp(0) && IsClickDown == true)
        {
            SlideButtonUp();
        }
    }
    void SlideButtonDown()
    {
        ButtonDownPos = Input.mousePosition;
        ButtonInitWorldPos = Camera.main.ScreenToWorldPoint(ButtonDownPos);
        // A drag starts only when the camera ray hits no dialog box and the press falls inside
        // ClickArea.
        if (CheckDialogBox() == true)
        {
            if (CheckClickPos(ButtonInitWorldPos, ClickArea) == true)
            {
                ObjInitPos = Content.localPosition;
                ObjSlidePos = ObjInitPos;
                // Stops any running snap tween so it doesn't fight the drag.
                DOTween.Kill(Content);
                IsClickDown = true;

            }
        }


    }
    void SlideObj()
    {
        ButtonSlidePos = Input.mousePosition;
        ButtonSlideWorldPos = Camera.main.ScreenToWorldPoint(ButtonSlidePos);
        if (CheckClickPos(ButtonSlideWorldPos, ClickArea) == true)
        {

            // Only y follows the pointer; x and z keep the values captured at the press.
            ObjSlidePos.y = ObjInitPos.y + (ButtonSlideWorldPos.y - ButtonInitWorldPos.y);
            Content.localPosition = ObjSlidePos;
        }
        // A drag over 0.1 world units enables ClickArea's collider, and release disables it again.
        if (Mathf.Abs(ButtonSlideWorldPos.y - ButtonInitWorldPos.y) > 0.1f)
        {
            //按钮的点击监听被关闭
            ClickArea.collider.enabled = true;
        }

    }
    void SlideButtonUp()
    {
        IsClickDown = false;
        ClickArea.collider.enabled = false;
        // Drags of 0.2 or less snap back to the current line. Otherwise the delta divided by the
        // row height is truncated and pushed one more row in the drag direction: dragging 1.0 up
        // gives (int)(1.0/0.85)+1 = 2 lines, and 1.0 down gives -2.
        if (Mathf.Abs(ButtonSlideWorldPos.y - ButtonInitWorldPos.y) > 0.2f)
        {

            if (ButtonSlideWorldPos.y - ButtonInitWorldPos.y > 0f)
            {
                ButtonUpCheckPos((int)((ButtonSlideWorldPos.y - ButtonInitWorldPos.y) / ElementOffsetPos.y) + 1);
            }
            else
            {
                ButtonUpCheckPos((int)((ButtonSlideWorldPos.y - ButtonInitWorldPos.y) / ElementOffsetPos.y) - 1);
            }

        }
        else
        {
            ButtonUpCheckPos(0);
        }

    }

    /// <summary>
    /// 检测对话框是否弹出
    /// </summary>
    /// <returns>true,弹出；false未弹出</returns>
    bool CheckDialogBox()
    {
        // The ray goes straight forward from the camera position for up to 10 units, and only the
        // first hit's tag is checked.
        Ray ray1 = new Ray(Camera.main.transform.position, Vector3.forward);
        RaycastHit rayhit;
        if (Physics.Raycast(ray1, out rayhit, 10))
        {
            if (rayhit.collider.CompareTag("DialogBox"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// 点击起始点是否在一定范围内
    /// </summary>
    /// <param name="ClickPoint"></param>
    /// <returns></returns>
    bool CheckClickPos(Vector3 ClickPoint, Transform LimitArea)
    {
        // Checks the point against the renderer's bounds size centred on the transform position;
        // points on an edge count as outside.
        if (Mathf.Abs(LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x / 2)
        {
            if (Mathf.Abs(LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y / 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检测人物展示部分是否归位
    /// </summary>
    /// <param name="Time"></param>
    void CheckCharacter(float Time)
    {
        // The target is the line number times the row height, passed to Util_zh.DoTweenHandle as
        // the eased move target over Time seconds.
        Vector3 TempPos = OffsetY + CurrenLine * ElementOffsetPos;
        DOTween.Kill(Content);
        Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutExpo, Time, TempPos, Content.gameObject, true, 0);
    }

    public void ButtonUpCheckPos(int index)
    {
        // Adds to the clamped line, so overscrolling stops at the first or last line.
        CurrenLine += index;
        CheckCharacter(0.3f);
    }

}
