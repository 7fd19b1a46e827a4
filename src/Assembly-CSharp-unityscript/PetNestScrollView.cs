/*
 * Scrolls the nest content vertically in lines of 1.77 units: while the module is shown, a press
 * inside ClickArea starts a drag that moves the content with the pointer, and release snaps it by
 * tween to a line index clamped between 0 and TotalLines.
 */
using UnityEngine;
using DG.Tweening;

public class PetNestScrollView : MonoBehaviour
{
	public static PetNestScrollView instance;
	public Transform Content;
	
	int currenLine;

	public int CurrenLine {
		get {
			return currenLine;
		}
		set {
			// Clamps to 0..TotalLines without moving anything; callers tween afterwards.
			if (value < 0)
				currenLine = 0;
			else if (value > TotalLines)
				currenLine = TotalLines;
			else
				currenLine = value;
		}
	}
	
	int totalLines; 

	int TotalLines {
		get {
			return totalLines;
		}
		set {
			// When lines are added the view scrolls forward by the added count.
			if (value > totalLines) {
				ButtonUpCheckPos(value-totalLines);
			}
			totalLines = value;
		}
	}

	Vector3 ElementOffsetPos = new Vector3 (0f, 1.77f, 0f);
	Vector3 OffsetY = new Vector3 (0, 0f, -0.03f);
	Vector3 ObjInitPos;
	Vector2 ButtonDownPos = Vector2.zero;
	Vector2 ButtonSlidePos = Vector2.zero;
	Vector2 ButtonInitWorldPos = Vector2.zero;
	Vector2 ButtonSlideWorldPos = Vector2.zero;
	Vector3 ObjSlidePos = Vector3.zero;

	public bool IsButtonAcceptClick = true;
	public tk2dSprite ClickArea;
	bool IsClickDown;

	SenceModuleMove senceModuleMove;
	void Awake ()
	{
		instance = this;
		senceModuleMove = GetComponent<SenceModuleMove> ();
	}
	public void CheckTotaleLines (int NestNum)
	{


		// Four nests fit without scrolling, then each two more add a line: 9 nests give (9-4)/2 =
		// 2.
		if (NestNum > 4) {
			TotalLines = (NestNum - 4) / 2;
		} else {
			TotalLines = 0;
		}
	}

	void Update ()
	{
		if (senceModuleMove.isShowOn) {
			if (Input.GetMouseButtonDown (0)) {
				SlideButtonDown ();
			}
			
			if (Input.GetMouseButton (0)) {
				if (IsClickDown == true) {
					SlideObj ();
				}
			}
			
			if (Input.GetMouseButtonUp (0)) {
				if (IsClickDown == true) {
					SlideButtonUp ();
				}
			}
		}
	}

	void SlideButtonDown ()
	{
		ButtonDownPos = Input.mousePosition;
		ButtonInitWorldPos = Camera.main.ScreenToWorldPoint (ButtonDownPos);

		if (CheckClickPos (ButtonInitWorldPos, ClickArea)) {
			ObjInitPos = Content.localPosition;
			ObjSlidePos = ObjInitPos;
			DOTween.Kill (Content);
			IsClickDown = true;
		}
	}

	void SlideObj ()
	{
		ButtonSlidePos = Input.mousePosition;
		ButtonSlideWorldPos = Camera.main.ScreenToWorldPoint (ButtonSlidePos);

		if (CheckClickPos (ButtonSlideWorldPos, ClickArea)) {

			// Only the y of the content follows the pointer, offset from where the drag began.
			ObjSlidePos.y = ObjInitPos.y + (ButtonSlideWorldPos.y - ButtonInitWorldPos.y);

			Content.localPosition = ObjSlidePos;
		}

		// ClickArea's collider is turned on once the drag passes 0.1 units and off again on
		// release.
		if (Mathf.Abs (ButtonSlideWorldPos.y - ButtonInitWorldPos.y) > 0.1f) {
			ClickArea.collider.enabled = true;
		}
	}



	void SlideButtonUp ()
	{
		IsClickDown = false;
		ClickArea.collider.enabled = false;
		// Drags over 0.3 units move one line more than the whole spacings covered: +2.0 gives
		// (int)(2.0/1.77)+1 = 2 lines, -2.0 gives -2; shorter drags snap back to the current line.
		if (Mathf.Abs (ButtonSlideWorldPos.y - ButtonInitWorldPos.y) > 0.3f) {
			if (ButtonSlideWorldPos.y - ButtonInitWorldPos.y > 0) {
				ButtonUpCheckPos ((int)((ButtonSlideWorldPos.y - ButtonInitWorldPos.y) / ElementOffsetPos.y) + 1);
			} else {
				ButtonUpCheckPos ((int)((ButtonSlideWorldPos.y - ButtonInitWorldPos.y) / ElementOffsetPos.y) - 1);
			}
		} else {
			ButtonUpCheckPos (0);
		}
	}

	bool CheckClickPos (Vector3 ClickPoint, tk2dSprite LimitArea)
	{
		// Tests the point against the sprite's bounds centred on its transform, ignoring z.
		if (Mathf.Abs (LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x / 2f) {
			if (Mathf.Abs (LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y / 2f) {
				return true;
			}
		}
		return false;
	}

	void CheckCharacter (float time)
	{
		Vector3 targetPos = OffsetY + CurrenLine * ElementOffsetPos;

		// A running tween is killed first so this snap target wins.
		DOTween.Kill (Content);
		Util_zh.DoTweenHandle (mITweenType.MoveTo, Ease.OutExpo, time, 
		                       targetPos, Content.gameObject, true, 0f);
	}

	public void ButtonUpCheckPos (int index)
	{
		CurrenLine += index;
		CheckCharacter (0.3f);
	}


	
}
