/*
 * Moves a 3D room camera and the player slot transforms with tweens, between a fanned 3D layout
 * before matching and a flat row after it. ChangeState is the entry point: it stores the room
 * state, picks the layout and decides whether mouse input is accepted. While input is accepted, a
 * press inside ClickArea starts a horizontal drag that turns the camera's yaw and leans it
 * forward. Release returns position and rotation to the rest pose of the current state.
 */
using UnityEngine;
using System.Collections;

public class Camera3DCtrl : MonoBehaviour {

	public tk2dCamera Camera3D;
	public tk2dCamera Camera3DBG;
	private Transform[] roomPlayerPos;
	
	private Vector3[,] Vct3D;
	private Vector3[,] Vct2D;
	private Vector3 matchingCameraPos;
	
	private ROOMSTATE roomState;
	/// <summary>
	/// Mouse dragging is handled only while this is true. ChangeState sets it.
	/// </summary>
	private bool acceptInput = false;
	
	private Vector2 BtnDownPos = Vector2.zero;
	private Vector2 BtnSlidePos = Vector2.zero;
	private Vector2 BtnInitWorldPos = Vector2.zero;
	private Vector2 BtnSlideWorldPos = Vector2.zero;
	private Vector3 ObjInitPos ;
	private Vector3 ObjSlidePos = Vector3.zero;
	/// <summary>
	/// True only for a press that began inside ClickArea. It gates SlideObj and SlideBtnUp.
	/// </summary>
	private bool IsClickDown = false;
	private float slideTime = 0F;
	public Transform ClickArea;
	/// <summary>
	/// Working copy of the camera's euler angles. Only its y changes while dragging.
	/// </summary>
	private Vector3 cameraEulerAngles;
	
	public static Camera3DCtrl instance;
	
	void Awake () 
	{
		instance = this;	
	}
	
	// Use this for initialization
	void	Start () 
	{
		// Row 0 holds positions and row 1 rotations. Columns 0 to 3 are the player slots and
		// column 4 is the camera. The outer slots sit at x ±3.6 and the inner ones at ±1.2 with z
		// 0.7, turned about y by 330, 353, 7 and 30 degrees.
		Vct3D = new Vector3[2,5] { {Vector3.left * 3.6F, new Vector3(-1.2F,0F,0.7F), new Vector3(1.2F,0F,0.7F), Vector3.right * 3.6F,Vector3.back*9F},
								   {Vector3.up * 330F, Vector3.up * 353F, Vector3.up * 7F, Vector3.up * 30F,Vector3.zero} };
		
		// Flat layout: the slots sit in a row at x -3.6, -1.2, 1.2 and 3.6 with no rotation, and
		// the camera is at (0, 0.15, -8).
		Vct2D = new Vector3[2,5] { {Vector3.left * 3.6F, Vector3.left * 1.2F, Vector3.right * 1.2F, Vector3.right * 3.6F,new Vector3(0F,0.15F,-8F)},
								   {Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero,Vector3.zero} };	
		
		matchingCameraPos = new Vector3(0F,0.57F,-9F);
		
		// The layout loops index the tables by slot, so at most four entries fit before reaching
		// the camera column.
		roomPlayerPos = RoomPlayerManager.instance.roomPlayerPos;
		cameraEulerAngles = Camera3D.transform.localEulerAngles;
	}
		
	// Update is called once per frame
	void Update () 
 	{			   
		// Keys A, S and D trigger the 3D layout, the matching move and the flat layout directly,
		// whatever the room state.
		if (Input.GetKeyDown(KeyCode.A)) {
			ShowCharacterFor3D();
		}
		if (Input.GetKeyDown(KeyCode.S)) {
			MatchingMoveDown();
		}
		if (Input.GetKeyDown(KeyCode.D)) {
			ShowCharacterFor2D();
		}
		if(acceptInput)
		{
			if(Input.GetMouseButtonDown(0))
			{
				SlideBtnDown ();
			}
			// Drag and release only follow a press that SlideBtnDown accepted.
			if(Input.GetMouseButton(0) && IsClickDown)
			{
				SlideObj();	
			}
			if(Input.GetMouseButtonUp(0) && IsClickDown)
			{
				SlideBtnUp();	
			}
		}
	}
	
	public void Camera3DEnable(bool isShow = false)//关闭3D显示以提高游戏效率
	{
		Camera3D.gameObject.SetActive(isShow);
		Camera3DBG.gameObject.SetActive(isShow);
	}
	
	public void ChangeState(ROOMSTATE state)
	{
		roomState = state;
		// Each state also sets whether drags are accepted and where ClickArea sits: raised 0.5
		// before matching and at zero while matching. completeMatch leaves it where it was.
		switch(roomState)
		{
			case ROOMSTATE.empty :
				ShowCharacterFor3D();
				acceptInput = false;
				ClickArea.localPosition = Vector3.up * 0.5F;
				break;
			case ROOMSTATE.readyMatch :
				ShowCharacterFor3D();
				acceptInput = true;
				ClickArea.localPosition = Vector3.up * 0.5F;
				break;
			case ROOMSTATE.isMatching:				
				MatchingMoveDown();
				acceptInput = true;
				ClickArea.localPosition = Vector3.zero;
				break;
			case ROOMSTATE.completeMatch:
				StartCoroutine( WaitForShowCharacterFor2D());
				acceptInput = false;
				break;
			default :
				acceptInput = false;
				break;
		}		
	}
	
	IEnumerator WaitForShowCharacterFor2D()
	{
		yield return new WaitForSeconds(0.1F);
		ShowCharacterFor2D();
	}
	//匹配前  3D显示角色
	void ShowCharacterFor3D()
	{
		float time = 0.5F;
		DG.Tweening.Ease ease = DG.Tweening.Ease.OutBack;
		// The camera jumps to the matching position first, so the tween always runs from (0, 0.57,
		// -9) down to (0, 0, -9).
		Camera3D.transform.localPosition = matchingCameraPos;
		for(int i = 0; i < roomPlayerPos.Length; i++)//位置调整
		{
			Util_zh.DoTweenHandle(mITweenType.MoveTo, ease,time,Vct3D[0,i],roomPlayerPos[i].gameObject,true);
			Util_zh.DoTweenHandle(mITweenType.RotateTo, ease,time,Vct3D[1,i],roomPlayerPos[i].gameObject,false);
		}
		Util_zh.DoTweenHandle(mITweenType.MoveTo, ease,time,Vct3D[0,4],Camera3D.gameObject,true);
		Util_zh.DoTweenHandle(mITweenType.RotateTo, ease,time,Vct3D[1,4],Camera3D.gameObject,false);
	}
	//匹配完成后  2D显示角色
	public void ShowCharacterFor2D()
	{
		// Slower and elastic, compared with the 0.5 s OutBack of the 3D layout.
		float time = 1.5F;
		DG.Tweening.Ease ease = DG.Tweening.Ease.OutElastic;
		for(int i = 0; i < roomPlayerPos.Length; i++)//位置调整
		{
			Util_zh.DoTweenHandle(mITweenType.MoveTo,ease,time,Vct2D[0,i],roomPlayerPos[i].gameObject,true);
			Util_zh.DoTweenHandle(mITweenType.RotateTo, ease,time,Vct2D[1,i],roomPlayerPos[i].gameObject,false);
		}
		Util_zh.DoTweenHandle(mITweenType.MoveTo,ease,time,Vct2D[0,4],Camera3D.gameObject,true);
		Util_zh.DoTweenHandle(mITweenType.RotateTo, ease,time,Vct2D[1,4],Camera3D.gameObject,false);
	}
	//匹配等待时  相机拉近
	void MatchingMoveDown()
	{
		float time = 0.5F;
		DG.Tweening.Ease ease = DG.Tweening.Ease.OutBack;
		// Reverse of ShowCharacterFor3D's camera move: it snaps to (0, 0, -9) and rises 0.57 to
		// matchingCameraPos.
		Camera3D.transform.localPosition = Vct3D[0,4];
		Util_zh.DoTweenHandle(mITweenType.MoveTo,ease,time,matchingCameraPos,Camera3D.gameObject,true);
	}
	//接受输入
	void SlideBtnDown()
	{
		slideTime = 0F;
		BtnDownPos = Input.mousePosition;
		// Press and drag positions go through Camera.main, not Camera3D, so ClickArea is tested in
		// the main camera's world.
		BtnInitWorldPos = Camera.main.ScreenToWorldPoint(BtnDownPos);
		if(CheckClickPos(BtnInitWorldPos,ClickArea))
		{
			// Stores half the negated current yaw so SlideObj can rebuild yaw as -2 × x. The drag
			// therefore continues from wherever the camera is already turned.
			ObjInitPos.x = -Camera3D.transform.localEulerAngles.y/2F;
			ObjSlidePos = ObjInitPos;
            // Kills DOTween tweens whose target is Camera3D before the manual drag starts.
            DG.Tweening.DOTween.Kill(Camera3D, false);
			IsClickDown = true;
			SlapStartCheckPos();
		}
	}
	
	void SlideObj()
	{
		slideTime += Time.deltaTime;
		BtnSlidePos = Input.mousePosition;
		BtnSlideWorldPos = Camera.main.ScreenToWorldPoint(BtnSlidePos);
		if(CheckClickPos(BtnSlideWorldPos,ClickArea))
		{
			// Yaw changes by -2 degrees per world unit dragged. From yaw 0, dragging 0.5 units
			// right gives x 0.5 and yaw -1. Outside ClickArea the last yaw is kept.
			ObjSlidePos.x = ObjInitPos.x + (BtnSlideWorldPos.x - BtnInitWorldPos.x);
			cameraEulerAngles.y = -ObjSlidePos.x*2F;
			Camera3D.transform.localEulerAngles = cameraEulerAngles;
		}
		// A horizontal move beyond 0.05 world units enables ClickArea's collider, and SlideBtnUp
		// disables it again.
		if(Mathf.Abs(BtnSlideWorldPos.x - BtnInitWorldPos.x) > 0.05F)
		{
			ClickArea.collider.enabled = true;			
		}
	}
	
	void SlideBtnUp()
	{//滑动太快，响应不及时，防止连续响应
		IsClickDown = false;
		ClickArea.collider.enabled = false;
		SlapEndCheckRotate();
		
	}
	
	bool CheckClickPos(Vector3 ClickPoint, Transform LimitArea)
	{
		// Axis-aligned test against the renderer bounds centred on the transform, ignoring z.
		// Points exactly on the edge count as outside.
		if(Mathf.Abs(LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x /2F)
		{
			if(Mathf.Abs(LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y /2F)
			{
				return true;
			}
		}
		return false;
	}
	//按下时机位位置判断   匹配完成后向前倾  其他时间向后倾
	void SlapStartCheckPos()
	{
		float time = 0.5F;
		// The lean sets the camera's z to 0.3 past the 3D rest depth of -9, giving -8.7, in every
		// state. x and y follow the current state's rest pose.
		float dis = 0.3F;		
		DG.Tweening.Ease ease = DG.Tweening.Ease.OutBack;
		Vector3 pos = Vector3.zero;
		
		switch(roomState)
		{
			case ROOMSTATE.readyMatch:
				pos = new Vector3(Vct3D[0,4].x,Vct3D[0,4].y,Vct3D[0,4].z + dis);
				break;
			case ROOMSTATE.isMatching:
				pos = new Vector3(matchingCameraPos.x,matchingCameraPos.y,Vct3D[0,4].z + dis);
				break;
			case ROOMSTATE.completeMatch:
				// After matching the rest depth is -8, so here the press moves the camera from -8
				// to -8.7.
				pos = new Vector3(Vct2D[0,4].x,Vct2D[0,4].y,Vct3D[0,4].z + dis);
				break;
			default:
				pos = new Vector3(Vct3D[0,4].x,Vct3D[0,4].y,Vct3D[0,4].z + dis);
				break;
		}
		
		Util_zh.DoTweenHandle(mITweenType.MoveTo,ease,time,pos,Camera3D.gameObject);		
	}
	//放开效果  回位lean
	void SlapEndCheckRotate()
	{
		float time = 0.5F;
		DG.Tweening.Ease ease = DG.Tweening.Ease.OutBack;
		Vector3 pos = Vector3.zero;
		// Each state's rest pose matches the layout that state shows. Rotation tweens back to
		// zero, undoing the yaw from the drag.
		switch(roomState)
		{
			case ROOMSTATE.readyMatch:
				pos = Vct3D[0,4];
				break;
			case ROOMSTATE.isMatching:
				pos = matchingCameraPos;
				break;
			case ROOMSTATE.completeMatch:
				pos = Vct2D[0,4];
				break;
			default:
				pos = Vct3D[0,4];
				break;
		}		
		Util_zh.DoTweenHandle(mITweenType.MoveTo,ease,time,pos,Camera3D.gameObject);
		Util_zh.DoTweenHandle(mITweenType.RotateTo,ease,time,Vector3.zero,Camera3D.gameObject,true);
	}
}
