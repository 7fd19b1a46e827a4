/*
 * Slides a panel between an off and an on local X position with a 0.4 s DOTween move. A shown
 * panel closes when the user clicks outside both sprite areas, or swipes left inside ClickArea.
 * Each toggle also closes the quick-chat panel or opens the chat panel when a ChatPanelManager is
 * on the same object.
 */
using UnityEngine;

public class PlayerInfoPanelMove : MonoBehaviour {
	
	public float showOffPosX;
	public float showOnPosX;
	public float moveSpeed = 0.4f;
	public bool isShowPanel;
	public tk2dSprite ClickArea;
	public tk2dSprite ClickArea2;
	
	private float SlipOffsetX ;
	private float SlipOffsetY ;
	
	
	void Awake() {
		if (isShowPanel) {
			transform.localPosition = new Vector3 (showOnPosX, transform.localPosition.y, transform.localPosition.z);
		}else {
			transform.localPosition = new Vector3 (showOffPosX, transform.localPosition.y, transform.localPosition.z);
		}
    }
	
	void Update () {
		// A mouse press while the panel is shown closes it unless the world point lies inside
		// ClickArea or ClickArea2.
		if(Input.GetMouseButtonDown(0) &&isShowPanel ){
			Vector3 clickPosition =Input.mousePosition ;
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(clickPosition);
			if(!CheckClickPos(touchPos,ClickArea) && !CheckClickPos(touchPos,ClickArea2))
				ShowPanelBtnClickUp() ;
			
		}
		// Swipe distance builds up only from single-touch moves that happen while the panel is
		// shown and the touch is inside ClickArea.
		if(Input.touchCount == 1){
			if(Input.GetTouch(0).phase == TouchPhase.Moved){
				Vector2 touchPos = Input.GetTouch (0).position;
			
				Vector2 worldPos = (Vector2)Camera.main.ScreenToWorldPoint (touchPos);
				if(isShowPanel)
					if(CheckClickPos(worldPos,ClickArea)){
					SlipOffsetX += Input.GetTouch (0).deltaPosition.x ;
					SlipOffsetY += Input.GetTouch (0).deltaPosition.y ;
				}	
			}
			if(Input.GetTouch(0).phase == TouchPhase.Ended){
				
				// When the touch ends, the panel toggles if the horizontal distance beats the
				// vertical one and X is below minus Screen.width/100 (integer division). On a
				// 1280-pixel screen, a left swipe of more than 12 pixels closes it.
				if(Mathf.Abs(SlipOffsetX) > Mathf.Abs(SlipOffsetY))
					if(SlipOffsetX <-Screen.width /100 )
						ShowPanelBtnClickUp();
				// Both totals are cleared on every touch end, so each swipe is measured on its
				// own.
				SlipOffsetX = 0 ;
				SlipOffsetY = 0 ;
			}
		}
		
	}
	
	public void ShowPanelBtnClickUp(){
		isShowPanel = !isShowPanel ;
		ShowPanel(isShowPanel);
		if (gameObject.GetComponent<ChatPanelManager>() != null)
		{
			if (!isShowPanel)
				QuickChatControl.instance.CloseQuickChatPanel();
			else
				ChatControl.instance.OpenPanel();
		}
	}
	
	void ShowPanel(bool isShow){
		Vector3 destination = new Vector3 (showOffPosX, transform.localPosition.y, transform.localPosition.z);
		
		if (isShow) {
			destination.x = showOnPosX ;
		}
		// Running tweens on this object are killed without completing, so the new move starts from
		// wherever the panel is now.
		DG.Tweening.DOTween.Kill(gameObject, false);
		Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutExpo, 0.4f, destination,gameObject,true,0);
	}
	
	/// <summary>
	/// Tests x and y only, against the sprite centre plus or minus half its renderer bounds, and
	/// excludes the edges. With the centre at x 2 and width 4, only x strictly between 0 and 4
	/// counts.
	/// </summary>
	bool CheckClickPos(Vector3 ClickPoint ,tk2dSprite LimitArea){
		if (Mathf.Abs (LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x/2 ){
			if (Mathf.Abs (LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y/2 ){
				return true ;
			}
		}
		return false ;
	}
	
}
