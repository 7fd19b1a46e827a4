/*
 * Builds the egg items from save data and lays them out in pages of twelve, six per row, on a
 * content transform that tweens sideways between pages. Adding an egg opens the last page;
 * deleting one renumbers and repositions every remaining egg so eggNum equals its list index, then
 * reselects the first egg or clears the info panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EggManager : MonoBehaviour
{
	List<EggItem> eggItemList;
	public EggItem eggItemPre;
	EggItem tempEggItem;
	int eggToltalNum;
	public int EggToltalNum {
		get {
			return eggToltalNum;
		}
		set {
			eggToltalNum = value;
			// Integer division gives the page count: 13 eggs give 12/12+1 = 2, and 0 eggs give
			// -1/12+1 = 1.
			totalPage = (eggToltalNum - 1) / 12 + 1;
		}
	}

	int _totalPage = 1;
	int totalPage {
		get {
			return _totalPage;
		}
		set {
			if (value != _totalPage) {

				if (value <= 0) {
					value = 1;
				}
				_totalPage = value;

				// Reassigning curPage re-clamps it to the new page count and refreshes the arrows
				// and position.
				curPage = _curPage;
			}

		}
	}

	int _curPage;
	int curPage {
		get {
			return _curPage;
		}
		set {
			if (value >= totalPage) {
				value = totalPage - 1;
			}

			_curPage = value;
			leftBtn.gameObject.SetActive (_curPage > 0);
			rightBtn.gameObject.SetActive (_curPage < totalPage - 1);

			// Pages are 4.68 apart, matching CheckEggPos: page 1 moves content to x = 1.58 - 4.68
			// = -3.10.
			Util_zh.DoTweenHandle (mITweenType.MoveTo, Ease.OutBack, 0.5f, 
			                       new Vector3 (1.58f - 4.68f * _curPage, 0.4f, 0f), 
			                       eggsContent.gameObject, true, 0f);
		}
	}

	public Transform eggsContent;
	
	public tk2dUIItem leftBtn;
	public tk2dUIItem rightBtn;
	
	Vector3 eggPos = Vector3.zero;
	
	public static EggManager instance;
	
	void Awake ()
	{
		instance = this;
		ScreenAdaptation ();
		eggItemPre.CreatePool ();
		eggItemList = new List<EggItem> ();
	}

	void ScreenAdaptation ()
	{
		float screenScale = UISceneManager.screenOffsetScale;
		if (screenScale > 0) {

		} else if (screenScale < 0) {
			
			screenScale = screenScale * (-1);
			
			transform.localScale -= Vector3.one * 0.1f * screenScale;
		}
	}

	void OnEnable ()
	{
		leftBtn.OnDownUIItem += LeftRightBtnClick;
		rightBtn.OnDownUIItem += LeftRightBtnClick;
	}

	void OnDisable ()
	{
		leftBtn.OnDownUIItem -= LeftRightBtnClick;
		rightBtn.OnDownUIItem -= LeftRightBtnClick;
	}
	
	void Start ()
	{
		StartCoroutine ("InitEgg");
	}
	
	IEnumerator InitEgg ()
	{
		// Waits one frame before reading save data and selecting the first egg.
		yield return 1;
		EggToltalNum = LoadingSaveData.GetInstance().eggData.Count;
		if (EggToltalNum > 0) {
			for (int i = 0; i < EggToltalNum; i++) {
				CreateEgg (i, LoadingSaveData.GetInstance().eggData[i]);
			}
			
			// 默认默认显示第一个蛋
			EggInfoManager.instance.SetCurEgg (eggItemList [0]);
		}
	}
	
	void CreateEgg (int index, EggData eggData)
	{
		tempEggItem = eggItemPre.Spawn ();
		tempEggItem.transform.parent = eggsContent;
		
		tempEggItem.transform.localPosition = CheckEggPos (index);
		tempEggItem.transform.localScale = Vector3.one;
		
		tempEggItem.eggQuality = (EggQuality)eggData.quality;
		tempEggItem.SetStateNum (eggData.state);

		tempEggItem.eggNum = index;
		tempEggItem.name = "Egg_" + index;
		eggItemList.Add (tempEggItem);
	}
	
	Vector3 CheckEggPos (int index)
	{
		// Index 13: column 13%6 = 1, page 13/12 = 1, so x = 0.78 - 1.95 + 4.68 = 3.51; row
		// (13/6)%2 = 0, so y = 0.
		eggPos.x = 0.78f * (index % 6) - 1.95f + (index / 12) * 4.68f;
		eggPos.y = -0.96f * ((index / 6) % 2);
		return eggPos;
	}
	
	public void AddEgg (EggQuality quality)
	{
		EggToltalNum++;
		curPage = totalPage - 1;
		
		MountSystemManager.instance.BuyOneEgg ((int)quality);
		
		// CreateEgg reads the save entry at the new last index, after BuyOneEgg has run.
		CreateEgg (EggToltalNum - 1, LoadingSaveData.GetInstance().eggData[EggToltalNum - 1]);
		
		EggInfoManager.instance.EggBtnClick (eggItemList [EggToltalNum - 1]);
	}
	
	public void DeleteEgg (int index)
	{
		EggToltalNum--;
		tempEggItem = eggItemList [index];
		eggItemList.RemoveAt (index);
		
		Destroy (tempEggItem.gameObject);
		
		// Removing shifts later eggs down, so positions, eggNum and names are rewritten from each
		// list index.
		for (int i = 0; i < eggItemList.Count; i++) {
			eggItemList [i].transform.localPosition = CheckEggPos (i);
			eggItemList [i].eggNum = i;
			eggItemList [i].name = "Egg_" + i;
		}

		if(eggItemList.Count > 0){
			EggInfoManager.instance.SetCurEgg (eggItemList [0]);
		}else{
			EggInfoManager.instance.selectEggFrame.renderer.enabled = false;
			EggInfoManager.instance.OpenEggBtn.gameObject.SetActive(false);
			EggInfoManager.instance.EggInfoText.text = string.Empty;
		}
	}
	
	public EggItem GetEggItem (int index)
	{
		// A null entry falls back to the first egg.
		if (eggItemList [index] != null) {
			return eggItemList [index];
		}
		return eggItemList [0];
	}
	
	void LeftRightBtnClick (tk2dUIItem btn)
	{
		if (btn == leftBtn) {
			curPage--;
			
		} else if (btn == rightBtn) {
			curPage++;

		}
	}
}
