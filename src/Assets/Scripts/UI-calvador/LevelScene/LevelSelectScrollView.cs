/*
 * Runs a horizontal level-selection carousel. In Update, a mouse press inside ClickArea starts a
 * drag that moves Content along x. On release, the drag distance picks a step of -1, 0 or +1
 * level. ButtonUpCheckPos then clamps the level, and CheckCharacter tweens Content with iTween to
 * the slot for that level. The side buttons step the same way, CheckBothButton hides whichever
 * side has no further level, and the level index picks the name sprite. On enable, the panel snaps
 * Content to the current level and slides in from InitPos + MoveOffset, using InitPos captured in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LevelSelectScrollView : MonoBehaviour {

	/// <summary>
	/// Row of level elements that is dragged and tweened; its local position encodes the selected
	/// level.
	/// </summary>
	public Transform Content;
	/// <summary>
	/// Helper transform placed at the target local position so that its world position can serve as
	/// the iTween target.
	/// </summary>
	public Transform TargetTrans;
	public tk2dUIItem[] LevelButtons;					//Level按钮
	public int currentLevelNum;							//当前关卡数
	private Vector3 ObjInitPos;							//物体初始位置
	public tk2dSprite ClickArea;						//点击区域
	private bool IsClickDown;							//是否在点击中
	public tk2dSprite LevelNameSprite;					//关卡名称Sprite
	public tk2dUIItem LeftButton;
	public tk2dUIItem RightButton;
	/// <summary>
	/// Spacing between levels: level n sits at OffsetY - n * ElementOffsetPos, so level 2 is at
	/// (-6.4, 0, -0.03).
	/// </summary>
	public Vector3 ElementOffsetPos = new Vector3(3.2f, 0, 0);		//元素位置偏移
	public Vector3 OffsetY = new Vector3(0, 0, -0.03f);				//元素Y位置游侧
	
	private Vector2 ButtonDownPos = Vector2.zero;					//按钮点击位置
	private Vector2 ButtonSlidePos = Vector2.zero;					//按钮滑动位置
	private Vector2 ButtonInitWorldPos = Vector2.zero;				//点击世界坐标
	private Vector2 ButtonSlideWorldPos = Vector2.zero;				//滑动点世界坐标
	private Vector3 ObjSlidePos = Vector3.zero;						//物体滑动位置
	private Vector3 InitPos;
	/// <summary>
	/// Offset from InitPos where the panel waits before sliding in and where it ends after sliding
	/// out.
	/// </summary>
	public Vector3 MoveOffset = new Vector3(0, -7.5f, 0);
	public tk2dUIItem BackButton;
	public static LevelSelectScrollView instance;


	/// <summary>
	/// 获取或设置当前关卡
	/// </summary>
	public int CurrentLevelNum{
		get{
			return currentLevelNum;
		}
		// A negative value stores 0, and every assignment refreshes the level name sprite through
		// LevelNameJudge.
		set{
			if(value < 0){
				currentLevelNum = 0;
			}
			else if(value > LevelButtons.Length-1){
				value = LevelButtons.Length-1;
			}
			else{
				currentLevelNum = value;
			}
			LevelNameJudge(CurrentLevelNum);
		}
	}

	
	void Awake(){
		instance = this;
		// Captured once, so each slide-in returns to the same resting position.
		InitPos = transform.position;
	}

	void OnEnable () {
		CheckCharacterAtStart();
		// Handlers added here are removed in OnDisable, so each enable/disable pair leaves one
		// subscription per button.
		LeftButton.OnClickUIItem += BothSideButtonClick;
		RightButton.OnClickUIItem += BothSideButtonClick;
		BackButton.OnClick += BackButtonClick;
		for (int i = 0; i < LevelButtons.Length; i++) {
			LevelButtons[i].OnClickUIItem += LevelButtonClick;
		}
	}
	
	void OnDisable(){
		LeftButton.OnClickUIItem -= BothSideButtonClick;
		RightButton.OnClickUIItem -= BothSideButtonClick;
		BackButton.OnClick -= BackButtonClick;
		for (int i = 0; i < LevelButtons.Length; i++) {
			LevelButtons[i].OnClickUIItem -= LevelButtonClick;
		}
	}
	// Update is called once per frame
	void Update () {
		// Move and release are handled only while IsClickDown is true, which SlideButtonDown sets
		// only for presses inside ClickArea.
		if(Input.GetMouseButtonDown(0)){
			SlideButtonDown();
		}
		
		if(Input.GetMouseButton(0) && IsClickDown){
			SlideObj();
		}
		
		if(Input.GetMouseButtonUp(0) && IsClickDown){
			SlideButtonUp();
		}
	}
	
	
	/// <summary>
	/// 滑动按钮鼠标按下.
	/// </summary>
	void SlideButtonDown(){
		ButtonDownPos = Input.mousePosition;
		// Converted to world space so the press can be compared with ClickArea's renderer bounds
		// in the x/y plane.
		ButtonInitWorldPos = (Vector2)Camera.main.ScreenToWorldPoint(ButtonDownPos);
		if(CheckClickPos(ButtonInitWorldPos, ClickArea)){
			ObjInitPos = Content.position;
			ObjSlidePos = ObjInitPos;
			// Stops any snap tween still running so it does not fight the drag.
			iTween.Stop(Content.gameObject);
			IsClickDown = true;
		}
	}
	
	/// <summary>
	/// 滑动按钮鼠标移动.
	/// </summary>
	void SlideObj(){
		ButtonSlidePos = Input.mousePosition;
		ButtonSlideWorldPos = (Vector2)Camera.main.ScreenToWorldPoint(ButtonSlidePos);
		if(CheckClickPos(ButtonSlideWorldPos, ClickArea)){
			// Only x follows the pointer. For example, a press at x 1.0 with Content at -3.2, then
			// a move to x 1.5, puts Content at -2.7.
			ObjSlidePos.x = ObjInitPos.x + (ButtonSlideWorldPos.x-ButtonInitWorldPos.x);
			Content.position = ObjSlidePos;
			
		}
		
		// A move of more than 0.05 world units enables the ClickArea collider; SlideButtonUp
		// disables it again.
		if(Mathf.Abs(ButtonSlideWorldPos.x - ButtonInitWorldPos.x) > 0.05f)
			ClickArea.collider.enabled = true;
	}
	
	/// <summary>
	/// 滑动按钮鼠标抬起.
	/// </summary>
	void SlideButtonUp(){
		IsClickDown = false;
		ClickArea.collider.enabled = false;
		// A drag of more than 0.2 units steps one level: dragging right (positive delta) selects
		// the previous level, dragging left the next. Shorter drags re-snap to the current level.
		if(Mathf.Abs(ButtonSlideWorldPos.x - ButtonInitWorldPos.x) > 0.2f){
			if(ButtonSlideWorldPos.x - ButtonInitWorldPos.x > 0){
				ButtonUpCheckPos(-1);
			}
			else{
				ButtonUpCheckPos(1);
			}
		}else{
			ButtonUpCheckPos(0);
		}
		CheckBothButton();
	}
	
	
	#region 检测位置

	/// <summary>
	/// 检查点是否在区域内
	/// </summary>
	/// <param name="ClickPoint">Click point.</param>
	/// <param name="LimitArea">Limit area.</param>
	bool CheckClickPos(Vector3 ClickPoint, tk2dSprite LimitArea){
		// Axis-aligned test around the sprite's transform position using half the renderer size.
		// Points exactly on an edge fail because the comparisons are strict.
		if(Mathf.Abs((LimitArea.transform.position.x -ClickPoint.x)) < LimitArea.renderer.bounds.size.x / 2.0f){
			if(Mathf.Abs((LimitArea.transform.position.y -ClickPoint.y)) < LimitArea.renderer.bounds.size.y / 2.0f){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 载入时对角色和位置进行校准
	/// </summary>
	void CheckCharacterAtStart(){
		// Snaps without a tween; for example, level 3 gives local (-9.6, 0, -0.03).
		Content.localPosition = OffsetY - CurrentLevelNum * ElementOffsetPos;
		CheckBothButton();
		LevelNameJudge(CurrentLevelNum);
		MoveIn(true);
	}
	
	/// <summary>
	/// 检查目标位置的元素
	/// </summary>
	void CheckCharacter(float time_1, float time_2){
		TargetTrans.localPosition = OffsetY - CurrentLevelNum * ElementOffsetPos;
		Hashtable hash = new Hashtable();
		hash.Add("easeType", iTween.EaseType.easeOutCirc);
		hash.Add("time", time_1);
		hash.Add("position", TargetTrans.position);
		// iTween sends CheckElementsScale to this object on each update of the move.
		hash.Add("onupdate", "CheckElementsScale");
		hash.Add("onupdatetarget", this.gameObject);
		iTween.MoveTo(Content.gameObject, hash);
	}
	
	/// <summary>
	/// 滑动按钮抬起时位置检查
	/// </summary>
	public void ButtonUpCheckPos(int index){

		// Steps through the property, then clamps again to 0..LevelButtons.Length-1 before the 0.5
		// s tween.
		CurrentLevelNum += index;
		
		if(CurrentLevelNum < 0){
			CurrentLevelNum = 0;
		}else if(CurrentLevelNum > LevelButtons.Length - 1){
			CurrentLevelNum = LevelButtons.Length - 1;
		}
		
		CheckCharacter(0.5f, 0.3f);
	}
	
	#endregion
	
	
	#region 状态
	/// <summary>
	/// 两侧按钮单幂事件
	/// </summary>
	void BothSideButtonClick(tk2dUIItem button){
		
		if(button == LeftButton){
			ButtonUpCheckPos(-1);
		}else if(button == RightButton){
			ButtonUpCheckPos(1);
		}
		CheckBothButton();
	}
	
	/// <summary>
	/// 检查两端元素可否点击
	/// </summary>
	void CheckBothButton(){
		// Hides the left button at level 0 or the right button at the last level, then re-shows
		// either side that still has levels beyond it.
		if(CurrentLevelNum <= 0){
			LeftButton.gameObject.SetActive(false);
		}else if(CurrentLevelNum >= LevelButtons.Length - 1){
			RightButton.gameObject.SetActive(false);
		}
		
		if(CurrentLevelNum < LevelButtons.Length - 1 && !RightButton.gameObject.activeSelf){
			RightButton.gameObject.SetActive(true);
		}
		
		if(CurrentLevelNum > 0 && !LeftButton.gameObject.activeSelf){
			LeftButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// 关卡按钮事件
	/// </summary>
	void LevelButtonClick(tk2dUIItem button){
		for (int i = 0; i < LevelButtons.Length; i++) {
			if(button == LevelButtons[i]){
				return;
			}
		}
	}
	
	void LevelNameJudge(int index){
		string nameStr = null;
		// Indexes 0 to 5 each select a sprite name; any other index leaves nameStr null, which is
		// passed to SetSprite.
		switch (index)
        {
            case 0:
                nameStr = "1_0007_新手上路";
                break;
			case 1:
				nameStr = "1_0013_新手快跑";
				break;
            case 2:
				nameStr = "1_0012_赛前小试";
			    break;
			case 3:
				nameStr = "1_0008_沙滩选拔";
				break;
			case 4:
				nameStr = "1_0009_丛林夺宝";
				break;
			case 5:
				nameStr = "1_0011_丛林挑战赛";
				break;
			default:
			break;
		}
		LevelNameSprite.SetSprite(nameStr);
	}

	/// <summary>
	/// Deactivates at once, without the slide-out tween that MoveIn(false) would play.
	/// </summary>
	void BackButtonClick(){
		gameObject.SetActive(false);
	}

	/// <summary>
	/// When true, the panel jumps to the offset and tweens back to InitPos with Ease.OutBack over
	/// 0.7 s. When false, it tweens out to the offset over 0.5 s, and HideObj then deactivates it.
	/// </summary>
	void MoveIn(bool isEnter){
		if(isEnter){
			transform.position  = InitPos + MoveOffset;
			Util_zh.DoTweenHandle(mITweenType.MoveTo,DG.Tweening.Ease.OutBack,0.7f,InitPos,gameObject,false,0.01f);
		}else{
			transform.position  = InitPos;
			Hashtable hash = new Hashtable();
			hash.Add("easeType", iTween.EaseType.easeOutCirc);
			hash.Add("delay", .01f);
			hash.Add("time", 0.5f);
			hash.Add("oncomplete", "HideObj");
			hash.Add("oncompletetarget", this.gameObject);
			hash.Add("position", InitPos + MoveOffset);
			iTween.MoveTo(gameObject, hash);
		}
	}

	void HideObj(){
		gameObject.SetActive(false);
	}
	#endregion
}
