/*
 * Shows a reward popup: each ShowAward overload fades in a mask, pops the panel in with a scale
 * tween, and lays out one sprite and caption per award in a row centred on x = 0. With isAddAward
 * set, it also hands each award to the account or item manager that grants it. Awake caches each
 * slot's starting sprite collection and scale, and every ShowAward call restores them first,
 * because pet and costume awards swap in other collections and scales. The confirm button, wired
 * only while enabled, runs ClosePanel, which shrinks the panel and then parks it off to the side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class GetAwardManager : MonoBehaviour
{
	public Transform			maskBG;
	public Transform			Panel;
	public tk2dUIItem			confirmBtn;
	public tk2dSprite[]			awardSprites;
	public TextMesh[]			valueTexts;
	public static GetAwardManager 	instance;
	private tk2dSpriteCollectionData[]	baseCollections;
	private Vector3[]			baseScales;
	/// <summary>
	/// Must run before any ShowAward call; it sizes both caches from awardSprites, so the slot
	/// count is fixed from then on.
	/// </summary>
	void Awake() {
		instance = this;
		baseCollections = new tk2dSpriteCollectionData[awardSprites.Length];
		baseScales = new Vector3[awardSprites.Length];
		for (int i = 0; i < awardSprites.Length; i++) {
			baseCollections[i] = awardSprites[i].Collection;
			baseScales[i] = awardSprites[i].scale;
		}
	}
	void OnEnable () {
		confirmBtn.OnClick += ClosePanel;
	}
	void OnDisable () {
		confirmBtn.OnClick -= ClosePanel;
	}

	/// <summary>
	/// Handles task rewards, which carry only a currency and an amount. The list must be no longer
	/// than awardSprites and valueTexts, or indexing throws. The sprite name is the currency enum's
	/// text, so the collection needs sprites with those names.
	/// </summary>
	public void ShowAward (List<TaskAward> awardList, bool isAddAward = false) {
		UISoundMgr.instance.PlayOpenBoxSound ();
		Util_zh.AlphaTo (maskBG.gameObject, 0f, 0.7f, 0.3f);
		transform.localPosition = Vector3.back * 3f;
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, 0.35f, Vector3.one, Panel.gameObject, false);
		for (int i = 0; i < awardSprites.Length; i++) {
			awardSprites[i].gameObject.SetActive(i < awardList.Count);
		}
		for (int i = 0; i < awardList.Count; i++) {
			// Restores the cached look, since an earlier Award call may have left a pet or costume
			// collection in this slot.
			awardSprites[i].Collection = baseCollections[i];
			awardSprites[i].scale = baseScales[i];
			awardSprites[i].SetSprite(awardList[i].currency.ToString());
			valueTexts[i].text = awardList[i].num.ToString();
			// Centres the row on x = 0: with 3 awards, (3 - 1) * 0.5 = 1, giving x = -1, 0, 1;
			// with 2 awards, x = -0.5 and 0.5.
			awardSprites[i].transform.localPosition = Vector3.right * (i - (awardList.Count - 1) * 0.5f);
			// Only gold and diamonds are granted here, by assigning the amount to the
			// AccountInformation property.
			if(isAddAward) {
				if(awardList[i].currency == CurrencyType.Gold)  {
					AccountInformation.GetInstance().Gold = awardList[i].num;
				}else if(awardList[i].currency == CurrencyType.Diamonds) {
					AccountInformation.GetInstance().Diamonds = awardList[i].num;
				}
			}
		}
	}

	public void ShowAward(List<Award> awardList, bool isAddAward = false) {
		UISoundMgr.instance.PlayOpenBoxSound ();
		Util_zh.AlphaTo (maskBG.gameObject, 0f, 0.7f, 0.3f);
		transform.localPosition = Vector3.back * 3f;
		Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, 0.35f, Vector3.one, Panel.gameObject, false);
		for (int i = 0; i < awardSprites.Length; i++) {
			awardSprites[i].gameObject.SetActive(i < awardList.Count);
		}
		for (int i = 0; i < awardList.Count; i++) {
			awardSprites[i].Collection = baseCollections[i];
			awardSprites[i].scale = baseScales[i];
			if(awardList[i].awardType == AwardType.coin) {
				awardSprites[i].SetSprite("coin");
				valueTexts[i].text = awardList[i].awardNum.ToString();
				
			}else if(awardList[i].awardType == AwardType.diamond) {
				awardSprites[i].SetSprite("diamond");
				valueTexts[i].text = awardList[i].awardNum.ToString();

			}else if(awardList[i].awardType == AwardType.manual) {
				awardSprites[i].SetSprite("manual");
				valueTexts[i].text = awardList[i].awardNum.ToString();
			}else if(awardList[i].awardType == AwardType.pet) {
				// Pet heads come from the pet prefab's collection, so the slot borrows it and is
				// scaled to 1.18; the cached values undo this on the next call.
				awardSprites[i].Collection = PetManager.instance.petItemPre.petSprite.Collection;
				awardSprites[i].scale = new Vector3(1.18f, 1.18f, 1f);
				awardSprites[i].SetSprite("PetHead_" + awardList[i].awardNum);
				valueTexts[i].text = PetAttribute.instance.petNameStr[awardList[i].awardNum]; 
			}else if(awardList[i].awardType == AwardType.cloth) {
				// Costume awards use the clothes prefab's collection at 0.84 scale. awardNum is
				// one-based here: it is reduced by one to find the cloth ID, which GetTableDataId
				// then maps to the costumeBodyData key.
				awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
				awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
				awardSprites[i].SetSprite("Clothes_" + awardList[i].awardNum);
				ClothID clothID = ClothesManager.instance.GetClothIDFromAssort( awardList[i].awardNum - 1);
				ClothID tableClothID = (ClothID)ClothesManager.instance.GetTableDataId((int)clothID);
				valueTexts[i].text = ClothesManager.instance.costumeBodyData[tableClothID].name;
			}else if(awardList[i].awardType == AwardType.hat) {
				awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
				awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
				awardSprites[i].SetSprite("Hat_" + awardList[i].awardNum);
				valueTexts[i].text = Singleton<LoadingResources>.Instance.costumeHeadData[HatsManager.instance.headIDs[awardList[i].awardNum - 1]].name;
			}else if(awardList[i].awardType == AwardType.face) {
				awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
				awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
				awardSprites[i].SetSprite("HeadWear_" + awardList[i].awardNum);
				valueTexts[i].text = Singleton<LoadingResources>.Instance.costumeFaceData[FacesManager.instance.faceIDs[awardList[i].awardNum - 1]].name;
			}else if(awardList[i].awardType == AwardType.effect) {
				awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
				awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1f);
				awardSprites[i].SetSprite("Effect_" + awardList[i].awardNum);
				valueTexts[i].text = Singleton<LoadingResources>.Instance.costumeExhaustData[(ExhaustAccessoryID)awardList[i].awardNum].name;
			}
			awardSprites[i].transform.localPosition = Vector3.right * (i - (awardList.Count - 1) / 2f );
			if(isAddAward) {
				if(awardList[i].awardType == AwardType.coin)  {
					AccountInformation.GetInstance().Gold = awardList[i].awardNum;
				}else if(awardList[i].awardType == AwardType.diamond) {
					AccountInformation.GetInstance().Diamonds = awardList[i].awardNum;
				}else if(awardList[i].awardType == AwardType.manual) {
					ManualManager.Instance.AddManual(awardList[i].awardNum);
				}else if(awardList[i].awardType == AwardType.pet) {
					// The pet is created with awardNum + 1 as its MOUNTID, while its sprite and
					// name above use awardNum unchanged.
					PetManager.instance.CreateNewPet((MOUNTID)(awardList[i].awardNum + 1));
				}else if(awardList[i].awardType == AwardType.cloth) {
					ClothesManager.instance.UnLockClothes(awardList[i].awardNum);
				}else if(awardList[i].awardType == AwardType.hat) {
					HatsManager.instance.UnLockHat(awardList[i].awardNum);
				}else if(awardList[i].awardType == AwardType.face) {
					FacesManager.instance.UnLockFace(awardList[i].awardNum);
				}else if(awardList[i].awardType == AwardType.effect) {
					EffectsManager.instance.UnLockEffect(awardList[i].awardNum);
				}
			}
		}
	}

	/// <summary>
	/// Fades the mask out over 0.2 s while iTween shrinks the panel to 0.2 scale. When the tween
	/// ends, iTween sends the message HidePanel to this gameObject, so that method must keep its
	/// name and stay on this object.
	/// </summary>
	void ClosePanel() {
		Util_zh.AlphaTo (maskBG.gameObject, 0.7f, 0f, 0.2f);
		Hashtable args = new Hashtable();
		args.Add("easeType", iTween.EaseType.easeInBack);
		args.Add("time", 0.2f);
		args.Add("scale", Vector3.one * 0.2f);
		args.Add("oncomplete", "HidePanel");
		args.Add("oncompletetarget", gameObject);
		iTween.ScaleTo(Panel.gameObject, args);
	}
	/// <summary>
	/// Parks the popup at x = 20 instead of disabling it, so OnDisable never fires and the confirm
	/// handler stays attached.
	/// </summary>
	void HidePanel () {
		transform.localPosition = Vector3.right * 20f;
	}
}
