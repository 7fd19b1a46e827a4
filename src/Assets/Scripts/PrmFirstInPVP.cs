/*
 * Uses the same tier-bar layout as the diamond-purchase promotion, counting first places in
 * competitive mode from userDataDic's getFirstValue. InitData parses comma-separated targets,
 * progress and the gift list. InitPanel caps each unclaimed tier's progress at its target and
 * spawns its bar. GetAward marks a tier -1, opens the award panel and uploads the rebuilt progress
 * string. This class subscribes to no progress event, so values only change through InitData and
 * GetAward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//活动之竞技模式获得第一名
public class PrmFirstInPVP : PrmTask {
	public Transform barContent;
	public int taskCount;
	private int[] taskTargetValueArr;
	private int[] taskCurValueArr;
	public PrmFirstInPVPTaskBar getFirstBarPre;
	private PrmFirstInPVPTaskBar[] getFirstBarArr;
	private int giveGiftValue;
	private Vector3 barInitPos = new Vector3(0,0.9f,0);
	private Vector2 barOffset = new Vector2(0,-0.93f);
	public UIScrollableArea_zh scroll;
	private List<List<Award>> giftList = new List<List<Award>>();
	public static PrmFirstInPVP instance;
	
	void Awake(){
		instance = this;
	}
	
	void InitData(){
		Debug.Log(MiniJSON.Json.Serialize(userDataDic));
		giveGiftValue = Convert.ToInt32(userDataDic["getFirstValue"]);
		string prmTargetValue = prmDataDic["taskTgt"] as string;
		string prmCurValue = userDataDic["taskCur"] as string;
		string[] TargetStrArr = prmTargetValue.Split(',');
		string[] CurStrArr = prmCurValue.Split(',');
		// The target string sets the tier count; taskCur and the gift list need at least as many
		// entries.
		taskCount = TargetStrArr.Length;
		taskTargetValueArr = new int[taskCount];
		taskCurValueArr = new int[taskCount];
		getFirstBarArr = new PrmFirstInPVPTaskBar[taskCount];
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
				// Gift keys are award type numbers as strings; the values are counts.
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
		PrmFirstInPVPTaskBar bar = null;
		CompleteNum = 0;
		
		for(int i = 0; i < taskCount; i++){
			//生成奖励条
			bar = getFirstBarPre.Spawn();
			bar.transform.SetParent(barContent);
			// Bars step down 0.93 units from y 0.9, so the second bar sits at -0.03.
			bar.transform.localPosition = barInitPos + i * Vector3.up * barOffset.y;
			bar.attribute.taskName = "竞技模式获得 " + taskTargetValueArr[i] + " 次第一名";
			// Claimed tiers (-1) stay as they are. Two first places against targets 1 and 5 give 1
			// (ready to claim) and 2.
			if(taskCurValueArr[i] >= 0){
				if(giveGiftValue >= taskTargetValueArr[i]){
					taskCurValueArr[i] = taskTargetValueArr[i];
				}else{
					taskCurValueArr[i] = giveGiftValue;
				}
			}
			bar.SetIndex(i);
			bar.SetProgress(taskCurValueArr[i],taskTargetValueArr[i]);
			bar.attribute.awardList = giftList[i];
			getFirstBarArr[i] = bar;
		}
		//检测是否超出一屏
		if(taskCount < 3){
			scroll.ContentLength = 1.01f;
		}else{
			scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
		}
	}
	
	public void GetAward(int index){
		//1.查看进度
		taskCurValueArr[index] = -1;
		CompleteNum--;
		// A target of 0 keeps the stored one, and -1 shows the bar as claimed.
		getFirstBarArr[index].SetProgress(taskCurValueArr[index],0);
		//2.弹出获奖界面显示具体物品
		PromotionManager.instance.OpenGetAwardPanel(giftList[index]);
		//3.计算用于提交给服务器的数据并上传更新玩家数据
		string curTaskStr = string.Empty;
		for(int i = 0; i < taskCount; i++){
			curTaskStr = curTaskStr + taskCurValueArr[i] + ",";
		}
		// Removes the trailing comma before upload, so [-1, 2] becomes "-1,2".
		curTaskStr = curTaskStr.Remove(curTaskStr.Length - 1);
		PrmDataSystem.FreshUserOtherData(prmType,"taskCur",curTaskStr);
	}
	
	/// <summary>
	/// Opens the gift info panel at the given position with that tier's awards.
	/// </summary>
	public void GiftBoxBtnClick(int index, Vector3 pos){
		PromotionManager.instance.ShowGiftBoxInfoPanel(pos,giftList[index]);
	}

	void ShowPanel(bool isShow){
		if(isShow){
			transform.localPosition = Vector3.zero;
			//检测是否超出一屏
			if(taskCount < 3){
				scroll.ContentLength = 1.01f;
			}else{
				scroll.ContentLength = 1.07f - barOffset.y * (taskCount - 3);
			}
		}else{
			transform.localPosition = Vector3.forward;
		}
	}
	
	public PrmFirstInPVPTaskBar[] GetBarArr (){
		return getFirstBarArr;
	}
	
}
