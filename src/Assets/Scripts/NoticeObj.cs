/*
 * Fills the title and content text when Notice sends InitData, and moves the panel to z 0 when
 * shown or z 1 when hidden.
 */
using UnityEngine;

//公告本身
public class NoticeObj : Notice {
	public TextMesh titleText;
	public TextMesh contentText;
	
	void InitData(){
		HandleData();
	}
	
	void HandleData(){
		
		InitPanel();
	}
	
	void InitPanel(){
		titleText.text = noticeTitle;
		contentText.text = noticeContent;
	}

	void ShowPanel(bool isShow){
		if(isShow){
			transform.localPosition = Vector3.zero;
		}else{
			transform.localPosition = Vector3.forward;
		}
	}
}
