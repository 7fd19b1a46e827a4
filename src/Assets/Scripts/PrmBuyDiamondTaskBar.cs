/*
 * A single tier bar. SetProgress sorts progress into in progress, ready to claim or claimed,
 * toggles the claim button and state sprite, and reports back to PrmBuyDiamond.instance, which
 * must already exist.
 */
using UnityEngine;

public class PrmBuyDiamondTaskBar : PrmTaskBarMod {
	public tk2dTextMesh payText;

	void OnEnable(){
		getAwardBtn.OnClick += GetAward;
	}
	
	void OnDisable(){
		getAwardBtn.OnClick -= GetAward;
	}
	
	void GetAward(){
		PrmBuyDiamond.instance.GetAward(barIndex);
	}
	
	void Start () {
		InitAward();
	}
	
	/// <summary>
	/// Relies on attribute.awardList being set before Start. Award types other than coin, diamond
	/// and manual keep their current sprite, and awardSprites and awardNumTexts need one entry per
	/// award.
	/// </summary>
	void InitAward(){
		for(int i = 0; i < attribute.awardList.Count; i++){
			if(attribute.awardList[i].awardType == AwardType.coin){
				awardSprites[i].SetSprite("coin");
			}else if(attribute.awardList[i].awardType == AwardType.diamond){
				awardSprites[i].SetSprite("diamond");
			}else if(attribute.awardList[i].awardType == AwardType.manual){
				awardSprites[i].SetSprite ("GiftBox_big");
			}
			awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
		}
	}

	public void SetIndex(int index){
		barIndex = index;
		payText.text = PrmBuyDiamond.instance.GetTaskTargetValueArr()[barIndex] + "Y";
	}

	public void SetProgress(float curVaule,float totalValue = 0){
		// A total of 0 means reuse the stored target.
		if(totalValue == 0){
			totalValue = attribute.targetValue;
		}else{
			attribute.targetValue = totalValue;
		}

		// A value above the target matches no branch and leaves the bar unchanged.
		if(curVaule >= 0 && curVaule < totalValue){
			attribute.curValue = curVaule;
			attribute.completeState = PrmTaskState.InProgress;
			getAwardBtn.gameObject.SetActive(false);
			completeStateSprite.renderer.enabled = true;
			completeStateSprite.SetSprite("GetAwardState_-1");
		}else if(curVaule == totalValue){
			attribute.curValue = curVaule;
			attribute.completeState = PrmTaskState.CompleteNoGet;
			getAwardBtn.gameObject.SetActive(true);
			completeStateSprite.renderer.enabled = false;
			// Each ready-to-claim call raises the owner's CompleteNum, which is why callers reset
			// it before refreshing all bars.
			PrmBuyDiamond.instance.CompleteNum++;
		}else if(curVaule < 0){
			attribute.curValue = curVaule;
			attribute.completeState = PrmTaskState.CompleteGot;
			getAwardBtn.gameObject.SetActive(false);
			completeStateSprite.renderer.enabled = true;
			completeStateSprite.SetSprite("GetAwardState_1");
			//type为累计充值，判断是否最后一个已领取，如果是则代表已完成
			if(barIndex == PrmBuyDiamond.instance.taskCount - 1){
				PrmBuyDiamond.instance.CompletePrm();
			}
		}
	}
}
