/*
 * Slides a panel sideways between two local X positions and fades a background object in step with
 * it. Awake places the panel to match the inspector's isShowPanel flag. Presses on either button
 * flip the flag and call ShowPanel. ShowPanel stops any running iTween, moves the panel over 0.3 s
 * and puts the close button's collider on the side that matches the state. When hiding, the move's
 * completion callback CloseBG turns the background off. Button handlers are added in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using System.Collections;

public class PanelOnOffMove : MonoBehaviour {
	
	public tk2dUIItem showShowPanelBtn ;
	public tk2dUIItem closePanelBtn ;
	public GameObject BG ;
	
	
	public float showOffPosX;
	public float showOnPosX;
	public float moveSpeed = 0.4f;
	public bool isShowPanel;
	
	private float SlipOffsetX ;
	private float SlipOffsetY ;
	
	
	void Awake() {
		if (isShowPanel) {
			transform.localPosition = new Vector3 (showOnPosX, transform.localPosition.y, transform.localPosition.z);
			// The collider centre sits 3.2 units right when shown and 3.2 units left when hidden,
			// and ShowPanel applies the same rule on every toggle.
			closePanelBtn.GetComponent<BoxCollider>().center=Vector3.right *3.2f;
		}else {
			transform.localPosition = new Vector3 (showOffPosX, transform.localPosition.y, transform.localPosition.z);
			closePanelBtn.GetComponent<BoxCollider>().center=Vector3.left *3.2f;
		}
    }
	
	void OnEnable() {
        showShowPanelBtn.OnUp += ShowPanelBtnClickUp;
		// The show button toggles on release and the close button toggles on press, but both call
		// the same toggle.
		closePanelBtn.OnDown += ShowPanelBtnClickUp;
    }

    void OnDisable() {
        showShowPanelBtn.OnUp -= ShowPanelBtnClickUp;
		closePanelBtn.OnDown -= ShowPanelBtnClickUp;
    }
	
	void ShowPanelBtnClickUp(){
		isShowPanel = !isShowPanel ;
		ShowPanel(isShowPanel);
	}

	
	public void ShowPanel(bool isShow){
		Vector3 destination = new Vector3 (showOffPosX, transform.localPosition.y, transform.localPosition.z);
		
		// Stopping first keeps a rapid second press from stacking a second MoveTo on top of one
		// still running.
		iTween.Stop(gameObject);
		Hashtable Parameters=new Hashtable();
		
		if (isShow) {
			destination.x = showOnPosX ;
			isShowPanel = true;
			closePanelBtn.GetComponent<BoxCollider>().center=Vector3.right *3.2f;
			BG.SetActive(true);
			Util_zh.AlphaTo(BG,0.0f,0.4f,0.1f);
		}else {
			closePanelBtn.GetComponent<BoxCollider>().center=Vector3.left *3.2f;
			Util_zh.AlphaTo(BG,0.4f,0.0f,0.3f);
			// iTween calls CloseBG on this object once the 0.3 s move ends, so the background
			// stays active while its 0.3 s fade plays.
			Parameters.Add ("oncomplete","CloseBG");
			Parameters.Add("oncompletetarget", this.gameObject);
		}
		// The chat panel is opened only when a ChatPanelManager sits on the same object and the
		// panel ends up shown.
		if (gameObject.GetComponent<ChatPanelManager>() != null)
		{
			if (isShowPanel)
				ChatControl.instance.OpenPanel();
		}
		Parameters.Add("time",0.3f);
		Parameters.Add ("position", destination);
		Parameters.Add ("isLocal", true);
		iTween.MoveTo (this.gameObject, Parameters);
	}
	
	void CloseBG(){
		BG.SetActive(false);
	}
	
}
