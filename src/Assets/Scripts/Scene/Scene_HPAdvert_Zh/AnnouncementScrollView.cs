/*
 * Drags the announcement Content up and down with the mouse, and springs it back inside the range
 * 0 to ContentMaxOffset_Y with iTween. A drag starts only when the press lands inside ClickArea.
 * While the button is held, Content follows the vertical world-space delta from the press point.
 * Release tweens Content back if it went past either limit. AnnouncementManager drives the same
 * view through ContentMove, SlideButtonUp and ContentMaxOffset_Y.
 */
using UnityEngine;

public class AnnouncementScrollView : MonoBehaviour {

    public Transform Content;

    public Transform TargetTrans;

    /// <summary>
    /// Upper scroll limit in Content's local y; the lower limit is 0. AnnouncementManager raises
    /// and lowers it as rows open and close.
    /// </summary>
    public float ContentMaxOffset_Y = 0f;

    private Vector2 ButtonDownPos = Vector2.zero;
    private Vector2 ButtonSlidePos = Vector2.zero;
    private Vector2 ButtonInitWorldPos = Vector2.zero;
    private Vector2 ButtonSlideWorldPos = Vector2.zero;
    private Vector3 ObjInitPos;
    private Vector3 ObjSlidePos = Vector3.zero;
    public bool IsButtonAcceptClick = true;

    public tk2dSprite ClickArea;
    private bool IsClickDown = false;

    public static AnnouncementScrollView instance;
    public int currenLine;
    /// <summary>
    /// Clamps assignments to 0 through TotalLines: −3 stores 0, and 15 stores 10 with the default
    /// total.
    /// </summary>
    public int CurrenLine
    {
        get { return currenLine; }
        set { 
            if(value < 0)
            {
                currenLine = 0;
            }
            else if(value > TotalLines)
            {
                currenLine = TotalLines;
            }
            else
            {
                currenLine = value;
            }
        }
    }

    int totalLines = 10;
    int TotalLines
    {
        get { return totalLines; } 
        set 
        { 
            totalLines = value;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void ButtonClick(tk2dUIItem button)
    {
        // TargetTrans serves as a helper: its local position is set in Content's parent space, and
        // its world position is passed to iTween.MoveTo. A button at y −0.2 gives a target y of
        // 1.0.
        TargetTrans.localPosition = new Vector3(0, 0f + 0.8f - button.transform.localPosition.y, 0);
        iTween.MoveTo(Content.gameObject, TargetTrans.position, 0.3f);
    }

    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            SlideButtonDown();
        }
        // IsClickDown is set only when the press started inside ClickArea, so drags that begin
        // elsewhere are ignored.
        if (Input.GetMouseButton(0) && IsClickDown)
        {
            SlideObj();
        }
        if (Input.GetMouseButtonUp(0) && IsClickDown)
        {
            SlideButtonUp();
        }
    }



    void SlideButtonDown()
    {
        ButtonDownPos = Input.mousePosition;
        ButtonInitWorldPos = Camera.main.ScreenToWorldPoint(ButtonDownPos);
        if (CheckClickPos(ButtonInitWorldPos, ClickArea))
        {
            ObjInitPos = Content.position;
            ObjSlidePos = ObjInitPos;
            // Stops any running spring or move tween so it does not fight the drag.
            iTween.Stop(Content.gameObject);
            IsClickDown = true;
        }
    }

    void SlideObj()
    {
        ButtonSlidePos = Input.mousePosition;
        ButtonSlideWorldPos = Camera.main.ScreenToWorldPoint(ButtonSlidePos);
        if (CheckClickPos(ButtonSlideWorldPos, ClickArea))
        {
            // Only y follows the pointer; x and z keep the values captured at press time.
            ObjSlidePos.y = ObjInitPos.y + (ButtonSlideWorldPos.y - ButtonInitWorldPos.y);
            Content.position = ObjSlidePos;
        }
        // Once the pointer has moved more than 0.05 world units vertically, ClickArea's collider
        // is enabled; SlideButtonUp disables it again.
        if (Mathf.Abs(ButtonSlideWorldPos.y - ButtonInitWorldPos.y) > 0.05f)
        {
            ClickArea.collider.enabled = true;
        }
    }

    public void SlideButtonUp()
    {
        IsClickDown = false;
        ClickArea.collider.enabled = false;
        iTween.Stop(Content.gameObject);
        // Snaps back only when Content is outside the range 0 to ContentMaxOffset_Y; a release
        // inside the range leaves Content where it is.
        if (Content.localPosition.y > ContentMaxOffset_Y)
        {
            TargetTrans.localPosition = new Vector3(0, ContentMaxOffset_Y, 0);
            iTween.MoveTo(Content.gameObject, TargetTrans.position, 0.3f);
        }
        else if (Content.localPosition.y < 0)
        {
            TargetTrans.localPosition = new Vector3(0, 0, 0);
            iTween.MoveTo(Content.gameObject, TargetTrans.position, 0.3f);
        }
    }



    bool CheckClickPos(Vector3 ClickPoint, tk2dSprite LimitArea)
    {
        // Axis-aligned test against the sprite's renderer bounds, centred on its transform and
        // ignoring z; points exactly on an edge count as outside.
        if (Mathf.Abs(LimitArea.transform.position.x - ClickPoint.x) < (LimitArea.renderer.bounds.size.x / 2))
        {
            if (Mathf.Abs(LimitArea.transform.position.y - ClickPoint.y) < (LimitArea.renderer.bounds.size.y / 2))
            {
                return true;
            }
        }
        return false;
    }

    public void ContentMove(Vector3 Offset)
    {
        // Adds the offset to the current position, clamps the result to the range 0 to
        // ContentMaxOffset_Y, then tweens there over 0.3 s after stopping any earlier tween.
        TargetTrans.localPosition = Content.localPosition + Offset;

        if (TargetTrans.localPosition.y > ContentMaxOffset_Y)
        {
            TargetTrans.localPosition = new Vector3(0, ContentMaxOffset_Y, 0);
        }
        else if (TargetTrans.localPosition.y < 0)
        {
            TargetTrans.localPosition = new Vector3(0, 0, 0);
        }

        {
            iTween.Stop(Content.gameObject);
            iTween.MoveTo(Content.gameObject, TargetTrans.position, 0.3f);
        }
    }
}
