/*
 * Drives the main UI screens: a screen in Sences is shown by moving it to the origin and hidden by
 * returning it to the position cached in Awake. CurrentSenceNum tracks the visible screen.
 * SwitchSence updates the title bar, the back-button record, the 3D room camera and the chat
 * panel. BackBtnClick and the Escape key walk back through each screen's recorded previous screen.
 * The static refuseExitScene blocks leaving screen 7, and screenOffsetScale gives an aspect-ratio
 * factor.
 */
using UnityEngine;
using System.Collections;

public class UISceneManager : MonoBehaviour
{
	public GameObject obj;
	
	public int CurrentSenceNum;
	public Transform[] Sences;
	public tk2dSprite BG;
	
	/**
     * 切换场景隐藏和显示的位置
     */
	private Vector3[] SwitchSceneInitPos;
	private Vector3 SwitchSceneShowOnPos = Vector3.zero;
	
	private AudioSource audioSource;
	
	string[] scenesName = new string[]{"主界面", "角色", "任务", "设置", "商城", "关卡选择", "关卡准备", "匹配房间", "游戏大厅", "战力"};
	public static UISceneManager Instance;
	
	
	//当3d房间中有功能（选人物，。。。）不能退出当前场景，为reifleExitScene 置true
	public static bool _refuseExitScene;
	public GameObject refuseInputPanel;
	/// <summary>
	/// 999 marks the value as not yet computed. The getter computes it once from the screen aspect,
	/// and assigning 999 forces a recompute.
	/// </summary>
	private static float _screenOffsetScale = 999f;
	public static float screenOffsetScale {
		get {
			if(_screenOffsetScale == 999f) {
				float ratio32 = 1.5f;
				float ratioEdge = 1f;
				// Maps the aspect to a factor around 3:2: 1.8 gives 1, 1.3 gives -1 and 1.5 gives
				// 0. E.g. 16:9 (1.778) gives 0.278 / 0.3 ≈ 0.93, and 4:3 (1.333) gives -0.167 /
				// 0.2 ≈ -0.83. Ratios beyond those edges go past ±1.
				float ratioCurr = (float)Screen.width/Screen.height;
				if(ratioCurr > ratio32) {
					ratioEdge = 1.8f;
					_screenOffsetScale = ( ratioCurr - ratio32 ) / ( ratioEdge - ratio32 );
				}else if( ratioCurr < ratio32) {
					ratioEdge = 1.3f;
					_screenOffsetScale = ( ratioCurr - ratio32 ) / ( ratio32 - ratioEdge );
				}else {
					_screenOffsetScale = 0;
				}
			}
			return _screenOffsetScale;
		}
		set {
			_screenOffsetScale = value;
		}
	}

	public static bool refuseExitScene {
		get { 
			return _refuseExitScene; 
		}
		set { 
			_refuseExitScene = value; 
		}
	}
	
	void Awake()
	{
		Instance = this;
		refuseExitScene = false;
		TemporaryData.GetInstance().InitialData();
		AccountInformation.GetInstance();
		GlobalData.GetData();
		ResourceLoading.GetInstance();
		SwitchSceneInitPos = new Vector3[Sences.Length];
		for (int i = 0; i < Sences.Length; i++)
		{
			SwitchSceneInitPos[i] = Sences[i].localPosition;
		}
		//进入场景
		MonoSingleton<KBEMgr>.Instance.reqEnterScene(0, -1);//房间号
		//场景过场遮罩
		Transform mask = transform.FindChild("Mask");
		mask.gameObject.SetActive(true);
		// The mask fades from opaque over 0.2 s and is destroyed just after, at 0.3 s.
		Util_zh.AlphaTo(mask.gameObject, 1f, 0, 0.2f);
		Destroy(mask.gameObject, 0.3f);
	}
	
	void Start() {
		audioSource = GetComponent<AudioSource>();
		audioSource.Play();
		StartCoroutine("ShowMainScene");
	}
	
	IEnumerator ShowMainScene() {
		yield return 1;
		CurrentSenceNum = 0;
		Sences[CurrentSenceNum].localPosition = SwitchSceneShowOnPos;
		Sences[CurrentSenceNum].GetComponent<SenceModuleMove>().Move();
	}
	
	
	//直接切换场景
	public void SwitchSence(int NextSence)
	{
		SwitchSence(CurrentSenceNum, NextSence);
	}
	
	public void SwitchSence(int PreviousScene, int NextSence)
	{
		SwitchSence(CurrentSenceNum, NextSence, false);
	}
	/**
     * 切换场景
     * PreviousScene 切换场景前的背景图的序号
     * NextScene 切换场景后的背景图的序号
     */
	public void SwitchSence(int PreviousScene, int NextSence, bool isBack)
	{
		// NextSence also indexes scenesName, so it must be below that array's 10 entries.
		UpBarManager.instance.ShowSceneName(scenesName[NextSence]);
		Sences[PreviousScene].localPosition = SwitchSceneInitPos[PreviousScene];
		Sences[PreviousScene].GetComponent<SenceModuleMove>().isShowOn = false;
		Sences[NextSence].localPosition = SwitchSceneShowOnPos;
		Sences[NextSence].GetComponent<SenceModuleMove>().isShowOn = true;
		// The rest runs only on a real change; switching to the current screen just repositions
		// the screens and refreshes the bar.
		if(CurrentSenceNum != NextSence) {
			CurrentSenceNum = NextSence;
			// Going back leaves the target's record untouched, so the back chain is not rewritten.
			if(!isBack ) {
				Sences[NextSence].GetComponent<PreviousSceneRecord>().PreviousSceneNum = PreviousScene;
			}
			// Screen 7 uses the 3D camera in place of the 2D background: leaving it restores BG,
			// and entering it swaps back to the camera.
			if(PreviousScene == 7) {
				BG.renderer.enabled = true;
				Camera3DCtrl.instance.Camera3DEnable(false);
			}
			Sences[NextSence].GetComponent<SenceModuleMove>().Move();
			UpBarManager.instance.ShowBackButton(Sences[NextSence].GetComponent<PreviousSceneRecord>().HasBackButton);
			
			if(CurrentSenceNum == 0) {
				MainSenceManager.instance.FreshCharacter ();
			}else if(CurrentSenceNum == 7) {
				BG.renderer.enabled = false;
				Camera3DCtrl.instance.Camera3DEnable(true);
			}
			// The chat panel shows only on screens 0 and 7; on other screens it is moved 5 units
			// left.
			if(CurrentSenceNum == 0 || CurrentSenceNum == 7) {
				ChatMsgPanel.instance.transform.localPosition = Vector3.zero;
			}else {
				ChatMsgPanel.instance.transform.localPosition = Vector3.left * 5f;
			}
		}
		UpBarManager.instance.ShowUpperMenuBar();
	}
	
	/**
     * 返回按钮
     * */
	
	
	public void BackBtnClick()
	{
		// Leaving screen 7 is refused while refuseExitScene is set; otherwise the room is left
		// first.
		if(CurrentSenceNum ==7) {
			if(refuseExitScene) {
				RoomControl.instance.RefuseExitHint();
				return;
			}else {
				RoomPlayerManager.instance.ReqLeaveRoom();
				RoomControl.instance.ExitRoom();
			}
		}
		
		int tempSceneNum = Sences[CurrentSenceNum].GetComponent<PreviousSceneRecord>().PreviousSceneNum;
		// On screen 1 at page 4, back runs PetBtnClick instead of changing screens.
		if(CurrentSenceNum == 1 && CharacterSenceManager.instance.CurrentPageNum == 4 ) {
			CharacterSenceManager.instance.PetBtnClick();
			return;
		}
		// Breaks two-screen loops: if screen 2's previous is 4 and screen 4's previous is 2, back
		// from 2 goes to 0.
		if(Sences[tempSceneNum].GetComponent<PreviousSceneRecord>().PreviousSceneNum == CurrentSenceNum) {
			tempSceneNum = 0;
		}
		SwitchSence(CurrentSenceNum, tempSceneNum, true);
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(CurrentSenceNum == 0) 
			{
				// Escape on screen 0 exits the app, through the SDK when in Qudao login mode.
				if(GlobalData.loadMode == LoginMode.Qudao)
				{
					TJSDK.Instance.YiJieSDK.Exit();
				}
				else
				{
					Application.Quit();
				}
			}
			else
			{
				BackBtnClick();
			}
		}
	}
}
