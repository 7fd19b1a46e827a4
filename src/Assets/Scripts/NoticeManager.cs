/*
 * Builds the notice window from two parallel lists, notice dictionaries and type numbers, spawning
 * one pooled button and one pooled panel per entry. Each type indexes noticeNameArr to pick sprite
 * names, and the list position becomes both the button name suffix and the panel's noticeIndex.
 * ShowPanelIndex keeps one panel in front with its button highlighted, and clicks map a button
 * back to its index. OpenPanel and ClosePanel tween the window in and out; closing ends by moving
 * it aside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class NoticeManager : MonoBehaviour {
	public Transform BtnContent;
	public Transform panelContent;
	public UIScrollableArea_zh BtnScroll;
	private float BtnOffsetY = 0.9f;
	public Notice noticePres;//提前初始化对象池
	public tk2dUIItem noticeBtnPre;
	private List<Notice> noticeObjList;
	private List<tk2dUIItem> noticeBtnList;
	private List<int> noticeTypeList;
	public GameObject panel;
	public GameObject MaskBG;
	public tk2dUIItem closeBtn;
	public static NoticeManager instance;

	private int showPanelIndex = -1;

	private string[] noticeNameArr = new string[]{"SignIn","Freshman","BuyDiamond","GiveGift","PayDiamond"};

	/// <summary>
	/// Selecting a new index hides the old panel (none while the index is still -1), swaps the
	/// button sprites, then shows the new panel. The list indexer throws for an out-of-range value.
	/// </summary>
	private int ShowPanelIndex{
		get{
			return showPanelIndex;
		}
		set{
			if(showPanelIndex != value && noticeObjList[value] != null){
				if(showPanelIndex >= 0 && noticeObjList[showPanelIndex] != null){
					noticeObjList[showPanelIndex].showPanel(false);
				}
				SwitchBtn(showPanelIndex,value);
				showPanelIndex = value;
				noticeObjList[showPanelIndex].showPanel(true);
			}
		}
	}

	void Awake(){
		instance = this;
		// Pools are created here so they exist before Start spawns from them.
		noticePres.CreatePool();
		noticeBtnPre.CreatePool();
	}
	
	void OnEnable(){
		closeBtn.OnClick += ClosePanel;
	}

	void OnDisable(){
		closeBtn.OnClick -= ClosePanel;
	}
	
	public List<tk2dUIItem> GetPrmBtnList(){
		return noticeBtnList;
	}

	//判断是否显示公告的新活动提示
	public void JudgeShowNewHint(){
		for(int i = 0; i < noticeObjList.Count; i++){	
			if(noticeObjList[i].CompleteNum > 0){
				break;
			}
		}
	}
	
	void Start () {
		GetNoticeList();
	}

	/// <summary>
	/// Detaches the click handler from each spawned button.
	/// </summary>
	void OnDestroy(){
		if(noticeBtnList != null){
			for(int i = 0; i < noticeBtnList.Count; i++){
				noticeBtnList[i].OnClickUIItem -= NoticeBtnClick;
			}
		}
	}

	void GetNoticeList(){
		List<int> prmTypeList = PrmDataSystem.GetPrmTypeList();
		List<Dictionary<string,object>> NoticeDicList = NoticeSystem.GetNoticeList();
		CreateNoticeObjs(prmTypeList,NoticeDicList);
	}

	void TestData1(){
		// Feeds one hand-built notice of type 0 through the same path as server data.
		List<Dictionary<string,object>> NoticeDicList = new List<Dictionary<string,object>>();
		List<int> prmTypeList = new List<int>();
		Dictionary<string,object> noticeDic = new Dictionary<string,object>();
		noticeDic.Add("id",0);noticeDic.Add("state",0);noticeDic.Add("type",0);
		noticeDic.Add("name","公告1");
		noticeDic.Add("title","标题1");
		noticeDic.Add("content","标题1");
		NoticeDicList.Add(noticeDic);
		prmTypeList.Add(0);
		CreateNoticeObjs(prmTypeList,NoticeDicList);
		Debug.Log("TestData1 notice data : " + MiniJSON.Json.Serialize(noticeDic));
	}

	void CreateNoticeObjs(List<int> typeList,List<Dictionary<string,object>> dicList){
		tk2dUIItem btn;
		Notice noticeObj;
		noticeObjList = new List<Notice>();
		noticeBtnList = new List<tk2dUIItem>();
		noticeTypeList = typeList;
		// With no notices both lists stay empty and no panel is selected.
		if(dicList.Count == 0)return;
		for(int i = 0; i < dicList.Count; i++){
			//生成按钮
			btn = noticeBtnPre.Spawn();
			btn.transform.SetParent(BtnContent);
			// Buttons stack downward 0.9 units from y 1.57, so the third sits at 1.57 - 1.8 =
			// -0.23.
			btn.transform.localPosition = new Vector3(0,1.57f - BtnOffsetY * noticeBtnList.Count,0);
			btn.GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_0");
			// typeList[i] must be a valid index into noticeNameArr, 0 to 4.
			btn.transform.FindChild("Name").GetComponent<tk2dSprite>().SetSprite("PrmBtnText_" + noticeNameArr[typeList[i]] + "_0");
			btn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("PrmBtnSprite_" + noticeNameArr[typeList[i]]);
			btn.name = "PrmBtn_" + i;
			btn.OnClickUIItem += NoticeBtnClick;
			noticeBtnList.Add(btn);
			//生成对应面板
			noticeObj = noticePres.Spawn();
			noticeObjList.Add(noticeObj);
			noticeObj.transform.SetParent(panelContent);
			// New panels start at z 1, behind; selection moves the active one to z 0.
			noticeObj.transform.localPosition = Vector3.forward;
			noticeObj.noticeIndex = i;
			noticeObj.AnalysisData(dicList[i]);
		}
		//检测是否超出一屏
		if(noticeBtnList.Count < 5){
			BtnScroll.ContentLength = 1.01f;
		}else{
			BtnScroll.ContentLength = 0.55f + BtnOffsetY*(noticeBtnList.Count - 4);
		}
		
		ShowPanelIndex = 0;
	}

	void NoticeBtnClick(tk2dUIItem btn){
		for(int i = 0; i < noticeBtnList.Count; i++){
			if(btn == noticeBtnList[i]){
				ShowPanelIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// The selected button uses the _1 background and text sprites; the others use _0.
	/// </summary>
	void SwitchBtn(int oldValue,int newValue){
		if(noticeBtnList[newValue] != null){
			if(oldValue >= 0 && noticeBtnList[oldValue] != null){
				noticeBtnList[oldValue].GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_0");
				noticeBtnList[oldValue].transform.FindChild("Name").GetComponent<tk2dSprite>().SetSprite("PrmBtnText_" + noticeNameArr[noticeTypeList[oldValue]] + "_0");
			}
			noticeBtnList[newValue].GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_1");
			noticeBtnList[newValue].transform.FindChild("Name").GetComponent<tk2dSprite>().SetSprite("PrmBtnText_" + noticeNameArr[noticeTypeList[newValue]] + "_1");
		}
	}
		
	//打开自己的界面
	public void OpenPanel(){
		// Pops the window in from 20% scale and fades the mask from 0 to 0.5.
		panel.transform.localScale = new Vector3(0.2f,0.2f,1);
		transform.localPosition = Vector3.back*0.6f;
		Util_zh.AlphaTo(MaskBG,0,0.5f,0.1f);
		Util_zh.DoTweenHandle(mITweenType.ScaleTo,Ease.OutBack,0.35f,Vector3.one,panel);
	}
	
	//关闭自己的界面
	public void ClosePanel(){
		Util_zh.AlphaTo(MaskBG.gameObject,0.5f,0f,0.3f);
		Hashtable ht = new Hashtable();
		ht.Add("easeType", iTween.EaseType.easeInBack);
		ht.Add("time",0.2f);
		ht.Add("scale",new Vector3(0.2f,0.2f,1));
		// iTween calls HidePanel on this object when the shrink finishes.
		ht.Add("oncomplete","HidePanel");
		ht.Add("oncompletetarget",gameObject);
		iTween.ScaleTo(panel,ht);
	}
	
	void HidePanel(){
		// Parks the window off to the side rather than deactivating it.
		transform.localPosition = new Vector3(12f,0f,1f);
	}
}
