/*
 * Runs a horizontal carousel of five elements, numbered 0 to 4, held under content. Update turns a
 * mouse press inside ClickArea into a drag that moves content along x. On release,
 * ButtonUpCheckPos picks a target element, updates CurrentElementNum and tweens content there. The
 * arrow buttons call the same method with a step of one. Every element change passes through the
 * CurrentElementNum setter, which clamps it, toggles the arrows, saves it to PlayerPrefs and
 * informs ChapterLevelManager; slideTime carries the drag duration into the snap duration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class ChapterLevelSrollView : MonoBehaviour {

	public Transform content;
	public Vector3 ElementOffsetPos=new Vector3(-10,0,0);
	/// <summary>
	/// Content position for element 0; each further element adds ElementOffsetPos to it.
	/// </summary>
	private Vector3 Offset=new Vector3(0,-0.65f,-0.01f);
	public Transform  ClickArea;
	
	public int currentElementNum;
	/// <summary>
	/// Values are clamped to 0..4, so setting 7 stores 4. The PlayerPrefs save and the
	/// ChapterLevelManager call happen only when the clamped value differs from the stored one, so
	/// setting the current element again changes nothing but the arrows.
	/// </summary>
	public int CurrentElementNum{
		get{
			return currentElementNum;}
		set{
			if(value<0){
				value=0;}
			else if(value>4){
				value=4;}
			
			if(value==0){
				BothArrowBtns[0].gameObject.SetActive(false);}
			else if(value==4){
				BothArrowBtns[1].gameObject.SetActive(false);}
			else{
				BothArrowBtns[0].gameObject.SetActive(true);
				BothArrowBtns[1].gameObject.SetActive(true);}
			if(value!=currentElementNum){
				currentElementNum=value;
				PlayerPrefs.SetInt("ChapterLevel_CurrentElementNum",currentElementNum);
				ChapterLevelManager.instance.ShowCuttrentChapterNum(currentElementNum);	}
		}
		
	}
	
	private Vector3 ObjInitPos;
	private Vector3 ElementLocalPos;
	Vector2 ButtonDownPos=Vector2.zero;
	Vector2 ButtonSlidePos=Vector2.zero;
	Vector2 ButtonInitWorldPos=Vector2.zero;
	Vector2 ButtonSlideWorldPos=Vector2.zero;
	bool IsClickDown=false;
	Vector3 ObjSlidePos=Vector3.zero;
	
	private SenceModuleMove senceModuleMove;
	
	
	public tk2dUIItem[] BothArrowBtns;
	
	private float slideTime=0;//拖动时间
	
	public static ChapterLevelSrollView instance;
	void Awake()
	{
		instance=this;
		// Needs a SenceModuleMove on the parent object; Update reads its isShowOn flag every frame
		// before handling input.
		senceModuleMove=transform.parent.GetComponent<SenceModuleMove>();
		Offset=new Vector3(0,-0.65f,-0.01f);
		
	}
	void OnEnable()
	{
		// Adding here and removing in OnDisable keeps exactly one handler per button across enable
		// cycles.
		for(int i=0;i<BothArrowBtns.Length;i++)
		{
			BothArrowBtns[i].OnClickUIItem+=BothBtnClick;
		}
	}
	void OnDisable()
	{
		for(int i=0;i<BothArrowBtns.Length;i++)
		{
			BothArrowBtns[i].OnClickUIItem-=BothBtnClick;
		}
	}
	void Start () {
		// Restores the saved element through the setter, so arrows and ChapterLevelManager follow
		// the restored value.
		CurrentElementNum=PlayerPrefs.GetInt("ChapterLevel_CurrentElementNum",0);
		//判断回弹
		StartCoroutine("waitForCheckPos");
	}
	
	//屏幕适配
	void ScreenAdaptation()
	{
		float ScreenOffset=UISceneManager. screenOffsetScale;
		if(ScreenOffset>0)
		{
			
		}
		else if(ScreenOffset<0)
		{
			ScreenOffset=-ScreenOffset;
			
			// For example, a screenOffsetScale of -1 reduces each axis of the scale by 0.1;
			// positive offsets leave the scale unchanged.
			transform.localScale-=Vector3.one*0.1f*ScreenOffset;	//这里变小了
			
		}
	}
	IEnumerator waitForCheckPos()
	{
		// yield return 1 waits one frame, then a zero step snaps content to the restored element
		// with the minimum 0.3 s tween.
		yield return 1;
		ButtonUpCheckPos(0);
	}
	void Update () {
		if(senceModuleMove.isShowOn)
		{
			if(Input.GetMouseButtonDown(0))
			{
				SlideButtonDown();
				
			}
			// Drag and release only act when the press began inside ClickArea, because only that
			// case sets IsClickDown.
			if(Input.GetMouseButton(0)&&IsClickDown==true)
			{
				SlideObj();
				
			}
			if(Input.GetMouseButtonUp(0)&&IsClickDown==true)
			{
				SlideButtonUp();
				
			}
		}
	}
	
	//左右按键按下实现滑动
	void BothBtnClick(tk2dUIItem btn)
	{
		// ButtonUpCheckPos multiplies this by 1.5, so arrow moves take 0.6 s.
		slideTime=0.4f;
		if(btn==BothArrowBtns[0])
		{
			ButtonUpCheckPos(-1);
		}
		else if(btn==BothArrowBtns[1])
		{
			ButtonUpCheckPos(1);
		}
	}
	
	
	//确定位置
	public void ConfirmPos()
	{
		// With the default ElementOffsetPos, element 2 gives (-20, -0.65, -0.01).
		content.localPosition=(Vector3)(Offset+CurrentElementNum*ElementOffsetPos);
	}
	
	
	//单指按下
	void SlideButtonDown()
	{
		slideTime=0;
		ButtonDownPos=(Vector2)Input.mousePosition;
		ButtonInitWorldPos=(Vector2)Camera.main.ScreenToWorldPoint(ButtonDownPos);
		
		if(CheckClickPos(ButtonInitWorldPos,ClickArea)==true)
		{
			ObjInitPos=content.localPosition;
			ObjSlidePos=ObjInitPos;
			// Stops a running snap tween so it does not keep moving content against the drag.
			DOTween.Kill(content,false);
			
			IsClickDown=true;
		}
		
	}
	
	//物体随指针移动
	void SlideObj()
	{
		ButtonSlidePos=(Vector2)Input.mousePosition;
		ButtonSlideWorldPos=(Vector2)Camera.main.ScreenToWorldPoint(ButtonSlidePos);
		if(CheckClickPos(ButtonSlideWorldPos,ClickArea)==true)
		{
			// Only x follows the pointer, by its world-space movement since the press; y and z
			// keep the press-time values, and slideTime grows only while the pointer stays inside
			// ClickArea.
			ObjSlidePos.x=ObjInitPos.x+(ButtonSlideWorldPos.x-ButtonInitWorldPos.x);
			content.localPosition=ObjSlidePos;
			slideTime+=Time.deltaTime;
		}
		// Once the pointer has moved more than 0.05 world units sideways, the ClickArea collider
		// is switched on; SlideButtonUp switches it off again.
		if(Mathf.Abs(ButtonSlideWorldPos.x-ButtonInitWorldPos.x)>0.05f)
		{
			ClickArea.collider.enabled=true;
		}
	}
	//单指弹开
	void SlideButtonUp()
	{
		IsClickDown=false;
		ClickArea.collider.enabled=false;
		
		//判断回弹动作
		if(Mathf.Abs(ButtonSlideWorldPos.x-ButtonInitWorldPos.x)>0.2f)
		{
			if(ButtonSlideWorldPos.x-ButtonInitWorldPos.x>0)
			{
				ButtonUpCheckPos((int)((ButtonInitWorldPos.x-ButtonSlideWorldPos.x)/ElementOffsetPos.x)-1);
				
			}
			else
			{
				ButtonUpCheckPos((int)((ButtonInitWorldPos.x-ButtonSlideWorldPos.x)/ElementOffsetPos.x)+1);
				
			}
		}
		else
		{
			ButtonUpCheckPos(0);
		}
		
		
		
		
	}
	
	
	//检测单指有没有点在一个区域
	bool CheckClickPos(Vector3 ClickPoint,Transform LimitArea)
	{
		// Axis-aligned test around the transform position using the renderer's bounds size; the
		// comparisons are strict, so a point exactly on an edge counts as outside.
		if(Mathf.Abs(LimitArea.transform.position.x-ClickPoint.x)<(LimitArea.renderer.bounds.size.x/2))
		{
			if(Mathf.Abs(LimitArea.transform.position.y-ClickPoint.y)<(LimitArea.renderer.bounds.size.y/2))
			{
				return true;
			}
		}
		
		return false;
	}
	
	
	//左右移动
	void ButtonUpCheckPos(int index)
	{
		
		// For example, a 0.1 s drag gives 0.15, raised to 0.3; a 2 s drag gives 3, lowered to 2.5.
		slideTime*=1.5f;	//弹回时间放慢
		if(slideTime<=0.3f)
		{	//时间不能小于0.3s
			
			slideTime=0.3f;
		}
		else if(slideTime>2.5f)
		{	//时间不能大于2.5s
			slideTime=2.5f;
		}
		
		
		
		// Goes through the setter, so the result is clamped: at element 4 a step of +1 stays at 4
		// and content just snaps back.
		CurrentElementNum+=index;
		Vector3 MoveTo=Offset+CurrentElementNum*ElementOffsetPos;
		
		
		
		//DoTween
		DOTween.Kill(content,false);
		// The tween runs for slideTime with an OutBack ease toward MoveTo, after any earlier tween
		// on content was killed without being completed.
		Util_zh.DoTweenHandle(mITweenType.MoveTo,Ease.OutBack, slideTime,MoveTo,content.gameObject,true,0);
		
	}
	
	
}
