/*
 * Shows one bar per cumulative diamond-purchase tier. InitData parses comma-separated target and
 * progress strings plus a gift list from the promotion and user dictionaries, then spawns and
 * fills the bars. Each tier's progress is the running total capped at its target, with -1 marking
 * a claimed reward. UpdatePrmData adds newly bought diamonds to the total and refreshes every bar.
 * GetAward marks a tier claimed and sends the rebuilt progress string to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrmBuyDiamond : PrmTask {
	public Transform barContent;
	public int taskCount;
	private int[] taskTargetValueArr;
	private int[] taskCurValueArr;
	public PrmBuyDiamondTaskBar buyDiamondBarPre;
	private PrmBuyDiamondTaskBar[] buyDiamondBarArr;
	private int buyDiamondValue;
	private Vector3 barInitPos = new Vector3(0,1.08f,0);
	private Vector2 barOffset = new Vector2(0,-0.93f);
	public UIScrollableArea_zh scroll;
	public tk2dUIItem wantBuyBtn;
	public static PrmBuyDiamond instance;
	private List<List<Award>> giftList = new List<List<Award>>();

	void Awake(){
		instance = this;
	}

	void OnEnable(){
		PrmDataSystem.UpdatePrmData += UpdatePrmData;
		wantBuyBtn.OnClick += BuyDiamoundBtnClick;
	}

	void OnDisable(){
		PrmDataSystem.UpdatePrmData -= UpdatePrmData;
		wantBuyBtn.OnClick -= BuyDiamoundBtnClick;
	}

	void UpdatePrmData(int type,float newData){
		//当前收到的钻石类型
		if(type == prmType){
				// The count restarts at 0 because each SetProgress call that lands exactly on its
				// target adds one back.
				CompleteNum = 0;
				buyDiamondValue += (int)newData;
				for(int i = 0; i < taskCount; i++){
					// Claimed tiers keep -1; the others take min(total, target).
					if(taskCurValueArr[i] >= 0){
						if(buyDiamondValue >= taskTargetValueArr[i]){
							taskCurValueArr[i] = taskTargetValueArr[i];
						}else{
							taskCurValueArr[i] = buyDiamondValue;
						}
					}
					buyDiamondBarArr[i].SetProgress(taskCurValueArr[i],taskTargetValueArr[i]);
				}
		}
	}

	void InitData(){
		buyDiamondValue = Convert.ToInt32(userDataDic["buyDiamondValue"]);
		string prmTargetValue = prmDataDic["taskTgt"] as string;
		string prmCurValue = userDataDic["taskCur"] as string;
		string[] TargetStrArr = prmTargetValue.Split(',');
		string[] CurStrArr = prmCurValue.Split(',');
		// The target string sets the tier count; taskCur and the gift list need at least as many
		// entries.
		taskCount = TargetStrArr.Length;
		taskTargetValueArr = new int[taskCount];
		taskCurValueArr = new int[taskCount];
		buyDiamondBarArr = new PrmBuyDiamondTaskBar[taskCount];
		for(int i = 0; i < taskCount; i++){
			taskTargetValueArr[i] = int.Parse(TargetStrArr[i]);
			taskCurValueArr[i] = int.Parse(CurStrArr[i]);
		}
		List<System.Object> gifts = prmDataDic["gift"] as List<System.Object>;
		string str = null;
		for(int i = 0; i < gifts.Count; i++){
			str = MiniJSON.Json.Serialize(gifts[i]);
			List<Award> gift = new List<Award>();
			Dictionary<string,System.Object> dic = Util_zh.JsonToDic(str);
			foreach (string key in dic.Keys) {
				Award award;
				award = new Award();
				// Each gift object maps award type numbers, given as string keys, to counts.
				award.awardType = (AwardType)(int)float.Parse (key);
				award.awardNum = Convert.ToInt32(dic[key]);
				gift.Add(award);
			}
			giftList.Add(gift);
		}
		HandleData();
	}

	void HandleData(){
		InitPanel();
	}

	void InitPanel(){
		PrmBuyDiamondTaskBar bar = null;
		CompleteNum = 0;
			
		for(int i = 0; i < taskCount; i++){
			//生成奖励条
			bar = buyDiamondBarPre.Spawn();
			bar.transform.SetParent(barContent);
			// Bars step down 0.93 units from y 1.08, so the third bar sits at 1.08 - 1.86 = -0.78.
			bar.transform.localPosition = barInitPos + i * Vector3.up * barOffset.y;
			bar.attribute.taskName = "累计充值 " + taskTargetValueArr[i] + " 钻石";
			if(taskCurValueArr[i] >= 0){
				// A total of 150 against targets 100 and 300 gives progress 100 (ready to claim)
				// and 150.
				if(buyDiamondValue >= taskTargetValueArr[i]){
					taskCurValueArr[i] = taskTargetValueArr[i];
				}else{
					taskCurValueArr[i] = buyDiamondValue;
				}
			}
			bar.SetIndex(i);
			bar.SetProgress(taskCurValueArr[i],taskTargetValueArr[i]);
			bar.attribute.awardList = giftList[i];
			buyDiamondBarArr[i] = bar;
		}
		//检测是否超出一屏
		if(taskCount < 4){
			scroll.ContentLength = 1.01f;
		}else{
			scroll.ContentLength = 0.67f - (taskCount - 3)*barOffset.y;
		}
	}

	public void GetAward(int index){
		//1.查看进度
		taskCurValueArr[index] = -1;
		CompleteNum--;
			// Passing 0 as the target keeps the bar's stored target; -1 switches it to claimed.
			buyDiamondBarArr[index].SetProgress(taskCurValueArr[index],0);
		//2.弹出获奖界面显示具体物品
		PromotionManager.instance.OpenGetAwardPanel(giftList[index]);
		//3.计算用于提交给服务器的数据并上传更新玩家数据
		string curTaskStr = string.Empty;
		for(int i = 0; i < taskCount; i++){
			curTaskStr = curTaskStr + taskCurValueArr[i] + ",";
		}
		// Drops the trailing comma, so [-1, 150] is sent as "-1,150".
		curTaskStr = curTaskStr.Remove(curTaskStr.Length - 1);
		PrmDataSystem.FreshUserOtherData(prmType,"taskCur",curTaskStr);
	}
	
	/// <summary>
	/// Closes the promotion window before opening the purchase flow.
	/// </summary>
	void BuyDiamoundBtnClick(){
		PromotionManager.instance.ClosePanel();
		UpBarManager.instance.BuyDiamondBtnClick();
	}

	void ShowPanel(bool isShow){
		if(isShow){
			transform.localPosition = Vector3.zero;
			//检测是否超出一屏
			if(taskCount < 4){
				scroll.ContentLength = 1.01f;
			}else{
				scroll.ContentLength = 0.67f - (taskCount - 3)*barOffset.y;
			}
		}else{
			transform.localPosition = Vector3.forward;
		}
	}

	public int[] GetTaskTargetValueArr(){
		return taskTargetValueArr;
	}
	
}
