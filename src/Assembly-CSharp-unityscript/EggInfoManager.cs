/*
 * Drives the egg detail panel: buying eggs, starting a hatch, paying diamonds to finish one, and
 * opening a hatched egg into a pet. The selected egg lives in curEgg, set by taps or by
 * EggManager, and FreshPanelInfo shows one action button for its state. A purchase runs a
 * coroutine that blocks input and scene exit while pooled particles play, then adds the egg
 * through EggManager.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EggInfoManager  : MonoBehaviour
{

	EggItem curEgg;
	public tk2dUIItem StartHatchEggBtn;
	public tk2dUIItem[] BuyEggBtns;
	public tk2dSprite[] eggPriceSprites;
	public TextMesh[] eggPriceTexts;
	public tk2dUIItem FinishHatchEggBtn;
	public tk2dUIItem OpenEggBtn;

	public TextMesh EggInfoText;
	public tk2dSprite selectEggFrame;

	public GameObject buyEggContent;
	public ParticleSystem buyEggParticlePre;
	ParticleSystem tempbuyEggParticle;

	public ParticleSystem eggHitParticlePre;
	ParticleSystem tempEggHitParticle;

	public EggBreakAni eggBreakAniPre;

	int HatchPrice;
	public TextMesh HatchPriceText;
	
	public static EggInfoManager instance;
	
	void Awake ()
	{
		instance = this;
		ScreenAdaptation ();

		buyEggParticlePre.CreatePool ();
		eggHitParticlePre.CreatePool ();
		eggBreakAniPre.CreatePool ();
	}

	void ScreenAdaptation ()
	{
		float screenScale = UISceneManager.screenOffsetScale;
		// Only a negative screenOffsetScale changes anything: for -0.5 the panel shrinks by 0.05
		// on each axis and moves 0.05 left; zero or positive leaves it as placed.
		if (screenScale > 0) {

		} else if (screenScale < 0) {

			screenScale = screenScale * (-1);

			transform.localScale -= Vector3.one * 0.1f * screenScale;
			transform.localPosition += Vector3.left * 0.1f * screenScale;
		}
	}

	void OnEnable ()
	{
		for (int i = 0; i < BuyEggBtns.Length; i++) {
			BuyEggBtns [i].OnClickUIItem += BuyEggBtnClick;
		}

		StartHatchEggBtn.OnClick += StartHatchEggBtnClick;
		FinishHatchEggBtn.OnClick += FinishHatchEggBtnClick;
		OpenEggBtn.OnClick += OpenEggBtnClick;
	}

	void OnDisable ()
	{
		for (int i = 0; i < BuyEggBtns.Length; i++) {
			BuyEggBtns [i].OnClickUIItem -= BuyEggBtnClick;
		}

		StartHatchEggBtn.OnClick -= StartHatchEggBtnClick;
		FinishHatchEggBtn.OnClick -= FinishHatchEggBtnClick;
		OpenEggBtn.OnClick -= OpenEggBtnClick;
	}
	
	void Start ()
	{
		// Fills the first three price slots from nestData, so the price arrays and nestData need
		// at least three entries.
		for(int i = 0; i < 3; i++)
		{
			eggPriceSprites[i].SetSprite(Singleton<LoadingResources>.Instance.nestData[i].currency.ToString());
			eggPriceTexts[i].text = Singleton<LoadingResources>.Instance.nestData[i].price.ToString();
		}

	}
	
	public void SetCurEgg (EggItem setEgg)
	{
		curEgg = setEgg;
		EggBtnClick (curEgg);
	}
	
	public EggItem GetCurEgg ()
	{
		return curEgg;
	}

	public void EggBtnClick (EggItem eggClick)
	{
		selectEggFrame.renderer.enabled = true;
		curEgg = eggClick;
		selectEggFrame.transform.position = eggClick.transform.position + Vector3.back * 0.02f;
		FreshPanelInfo ();
	}

	public void FreshPanelInfo ()
	{
		int eggState = curEgg.GetState ();
		
		// All three buttons are hidden first so only the one matching the state is shown; a state
		// outside 0-3 leaves all hidden.
		StartHatchEggBtn.gameObject.SetActive (false);
		FinishHatchEggBtn.gameObject.SetActive (false);
		OpenEggBtn.gameObject.SetActive (false);
		
		if (eggState == 0) {
			// 买蛋
			EggInfoText.text = string.Empty;
		} else if (eggState == 1) {
			// 可孵化
			EggInfoText.text = string.Empty;
			StartHatchEggBtn.gameObject.SetActive (true);
		} else if (eggState == 2) {
			// 正在孵化
			FinishHatchEggBtn.gameObject.SetActive (true);
			EggInfoText.text = curEgg.infoText.text;
			// Cost to finish now is remaining hours plus one, times the quality's hatchPrice: 2
			// hours left at 10 each gives 30. The value is kept for FinishHatchEggBtnClick.
			HatchPrice = (curEgg.GetComponent <EggHatchTimer> ().GetRestHours () + 1) * Singleton<LoadingResources>.Instance.nestData [(int)curEgg.eggQuality].hatchPrice;
			HatchPriceText.text = HatchPrice.ToString ();
		} else if (eggState == 3) {
			// 可打开
			EggInfoText.text = string.Empty;
			OpenEggBtn.gameObject.SetActive (true);
		}
	}

	bool JugePriceEnough (string PriceType, int NeedPrice)
	{
		// Gold and Coin share the Gold balance, Diamond and Diamonds share Diamonds; the result is
		// whether that balance was at least NeedPrice, and any other currency name returns false.
		switch (PriceType) {
		case "Gold":
		case "Coin": 
			if (AccountInformation.GetInstance ().Gold >= NeedPrice) {
				AccountInformation.GetInstance ().Gold = -NeedPrice;
				return true;
			} else {
				AccountInformation.GetInstance ().Gold = -NeedPrice;
				return false;
			}
			break;

		case "Diamond":
		case "Diamonds":
			if (AccountInformation.GetInstance ().Diamonds >= NeedPrice) {
				AccountInformation.GetInstance ().Diamonds = -NeedPrice;
				return true;
			} else {
				AccountInformation.GetInstance ().Diamonds = -NeedPrice;
				return false;
			}
			break;
		default:
			break;
		}
		return false;
	}

	IEnumerator showBuyEggEffect (int curBuyEggIndex)
	{
		// Input and scene exit stay blocked for the first 1.5 seconds, until the egg is added and
		// its hit effect has started.
		UISceneManager.refuseExitScene = true;
		UISceneManager.Instance.refuseInputPanel.SetActive (true);

		tempbuyEggParticle = buyEggParticlePre.Spawn ();
		tempbuyEggParticle.transform.SetParent (BuyEggBtns [curBuyEggIndex].transform.parent);
		tempbuyEggParticle.transform.localPosition = new Vector3 (0f, 0.1f, -0.1f);
		tempbuyEggParticle.transform.localScale = new Vector3 (-0.1f, 0.03f, -0.1f);

		yield return new WaitForSeconds (1f);

		// 走购买逻辑
		EggManager.instance.AddEgg ((EggQuality)curBuyEggIndex);
		FreshPanelInfo ();

		tempEggHitParticle = eggHitParticlePre.Spawn ();
		// AddEgg appends the new egg, so index EggToltalNum - 1 is the egg just bought.
		tempEggHitParticle.transform.parent = EggManager.instance.GetEggItem (EggManager.instance.EggToltalNum - 1).transform;
		tempEggHitParticle.transform.localPosition = Vector3.back * 1f;
		tempEggHitParticle.transform.localScale = Vector3.one;

		float screenScale = UISceneManager.screenOffsetScale;
		if (screenScale > 0) {
			
		} else if (screenScale < 0) {
			
			screenScale = screenScale * (-1);

			ParticleSystem eggEffect1 = tempEggHitParticle.transform.FindChild ("EggEquip")
				.GetComponent <ParticleSystem> ();
			// With a negative offset scale the child effect shrinks 15% per unit: -0.4 multiplies
			// startSize by 0.94.
			eggEffect1.startSize *= 1f - 0.15f * screenScale;
		}

		yield return new WaitForSeconds (0.5f);

		UISceneManager.refuseExitScene = false;
		UISceneManager.Instance.refuseInputPanel.SetActive (false);

		if (tempbuyEggParticle != null) {
			Destroy (tempbuyEggParticle.gameObject);
		}

		yield return new WaitForSeconds (2.5f);
		if (tempEggHitParticle != null) {
			Destroy (tempEggHitParticle.gameObject);
		}
	}

	public void BuyEggBtnClick (tk2dUIItem btn)
	{
		for (int i = 0; i < BuyEggBtns.Length; i++) {
			// Button i buys an egg of quality i at nestData[i]'s price; the effect and purchase
			// report run only when the price check passes.
			if (btn == BuyEggBtns [i])
			if (JugePriceEnough (Singleton<LoadingResources>.Instance.nestData [i].currency.ToString (), Singleton<LoadingResources>.Instance.nestData [i].price)) 
			{
				StartCoroutine (showBuyEggEffect (i));
				MonoSingleton<TJSDK>.Instance.Collector.OnPurchase("egg" + i, 1, Singleton<LoadingResources>.Instance.nestData[i].price);
			}
		}
	}

	void StartHatchEggBtnClick ()
	{
		// The egg, its timer and MountSystemManager are all set to state 2 before the panel
		// refreshes to show the finish button.
		curEgg.SetStateNum (2);
		curEgg.GetComponent <EggHatchTimer> ().StartHatch ();

		MountSystemManager.instance.SetEggState (curEgg.eggNum, 2);

		FreshPanelInfo ();
	}

	public void FinishHatchEggBtnClick ()
	{
		// HatchPrice is the value FreshPanelInfo computed when this egg was last shown in state 2;
		// on success the timer stops and the egg opens at once.
		if (JugePriceEnough ("Diamond", HatchPrice)) {
			curEgg.GetComponent <EggHatchTimer> ().StopCountHatchRestTime (true);
			OpenEggBtnClick ();
			MonoSingleton<TJSDK>.Instance.Collector.OnPurchase("立即孵化坐骑蛋", 1, HatchPrice);
		}

	}
	
	void OpenEggBtnClick ()
	{
		UISoundMgr.instance.PlayPetHatchSound ();

		eggBreakAniPre.SetEggQuality (curEgg.eggQuality);
		eggBreakAniPre.Spawn (new Vector3 (0,0,-1f));

		PetManager.instance.CreateNewPet (curEgg.eggQuality);
		// eggNum is read before DeleteEgg, which renumbers the remaining eggs and selects the
		// first one.
		MountSystemManager.instance.SellOneEgg (curEgg.eggNum);
		EggManager.instance.DeleteEgg (curEgg.eggNum);

	}
}
