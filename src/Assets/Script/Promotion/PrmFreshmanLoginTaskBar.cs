/*
 * Shows one day of the login promotion. SetIndex labels the day, SetProgress turns the day's flag
 * into a state and button visibility, and InitAward fills the award icons and labels from
 * attribute.awardList at Start. Clicking the award button sends the bar index to
 * PrmFreshmanLogin.instance.GetAward, which calls SetProgress again with -1.
 */
using UnityEngine;

public class PrmFreshmanLoginTaskBar : PrmTaskBarMod
{
    public TextMesh DayIndexText;

    #region UnityCallBack
    void OnEnable()
    {
        getAwardBtn.OnClick += GetAward;
    }

    void OnDisable()
    {
        getAwardBtn.OnClick -= GetAward;
    }

    #endregion

    #region ButtonCallBack

    void GetAward()
    {
        PrmFreshmanLogin.instance.GetAward(barIndex);
    }

    #endregion

    #region Init

    void Start()
    {
        InitAward();
    }

    void InitAward()
    {
        // Each award uses the slot with its own index, so awardSprites and awardNumTexts need at
        // least as many entries as the award list.
        for (int i = 0; i < attribute.awardList.Count; i++)
        {
            awardSprites[i].gameObject.SetActive(true);

            // Currency awards show a fixed sprite name and the amount. Item awards below switch
            // the sprite collection and scale, and show a name looked up from awardNum instead of
            // a count.
            if (attribute.awardList[i].awardType == AwardType.coin)
            {
                awardSprites[i].SetSprite("coin");
                awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
            }
            else if (attribute.awardList[i].awardType == AwardType.diamond)
            {
                awardSprites[i].SetSprite("diamond");
                awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
            }
            else if (attribute.awardList[i].awardType == AwardType.manual)
            {
                awardSprites[i].SetSprite("manual");
                awardNumTexts[i].text = attribute.awardList[i].awardNum.ToString();
            }
            else if (attribute.awardList[i].awardType == AwardType.pet)
            {
                
                // Pet heads come from the pet item's sprite collection. awardNum is both the
                // sprite suffix and the index into petNameStr.
                awardSprites[i].Collection = PetManager.instance.petItemPre.petSprite.Collection;
                awardSprites[i].scale = new Vector3(1.18f, 1.18f, 1.0f);
                awardSprites[i].SetSprite("PetHead_" + attribute.awardList[i].awardNum);
                awardNumTexts[i].text = PetAttribute.instance.petNameStr[attribute.awardList[i].awardNum];
            }
            else if (attribute.awardList[i].awardType == AwardType.cloth)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1.0f);
                awardSprites[i].SetSprite("Clothes_" + attribute.awardList[i].awardNum);

                // Clothes treat awardNum as 1-based: awardNum 3 reads assortment entry 2, whose id
                // is mapped to a table id before the name lookup.
                ClothID clothID = ClothesManager.instance.GetClothIDFromAssort(attribute.awardList[i].awardNum - 1);
                ClothID tableId = (ClothID)ClothesManager.instance.GetTableDataId((int)clothID);
                awardNumTexts[i].text = ClothesManager.instance.costumeBodyData[tableId].name;
            }
            else if (attribute.awardList[i].awardType == AwardType.hat)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1.0f);
                awardSprites[i].SetSprite("Hat_" + attribute.awardList[i].awardNum);
                // Hats, like faces below, take awardNum minus 1 as the index into the id list,
                // while the sprite name keeps the raw number.
                awardNumTexts[i].text = LoadingResources.Instance.costumeHeadData[HatsManager.instance.headIDs[attribute.awardList[i].awardNum - 1]].name;
            }
            else if (attribute.awardList[i].awardType == AwardType.face)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1.0f);
                awardSprites[i].SetSprite("HeadWear_" + attribute.awardList[i].awardNum);
                awardNumTexts[i].text = LoadingResources.Instance.costumeFaceData[FacesManager.instance.faceIDs[attribute.awardList[i].awardNum - 1]].name;
            }
            else if (attribute.awardList[i].awardType == AwardType.effect)
            {
                awardSprites[i].Collection = ClothesManager.instance.ClothesPrefab.img.Collection;
                awardSprites[i].scale = new Vector3(0.84f, 0.84f, 1.0f);
                awardSprites[i].SetSprite("Effect_" + attribute.awardList[i].awardNum);
                // Effects cast awardNum straight to ExhaustAccessoryID, with no offset.
                awardNumTexts[i].text = LoadingResources.Instance.costumeExhaustData[(ExhaustAccessoryID)attribute.awardList[i].awardNum].name;
            }
        }
    }
    #endregion

    #region Custom

    public void SetIndex(int index)
    {
        barIndex = index;
        // The label is 1-based, so index 0 reads as day 1.
        DayIndexText.text = string.Format("登录第{0}天奖励!", barIndex + 1);
    }

    /// <summary>
    /// This bar has no progress fill or count text; only the state sprite and the award button
    /// change.
    /// </summary>
    public void SetProgress(float curVaule, float totalValue = 0)
    {
        // A total of 0 keeps the stored target, which GetAward relies on when it passes -1 with 0.
        if (totalValue == 0)
        {
            totalValue = attribute.targetValue;
        }
        else
        {
            attribute.targetValue = totalValue;
        }
        // With the target of 1 from PrmFreshmanLogin, a flag of 0 is in progress, 1 is ready to
        // claim and -1 is claimed. A value above the target matches no branch and leaves the bar
        // unchanged.
        if (curVaule >= 0)
        {
            if (curVaule < totalValue)
            {
                attribute.completeState = PrmTaskState.InProgress;
                getAwardBtn.gameObject.SetActive(false);
                completeStateSprite.renderer.enabled = true;
                completeStateSprite.SetSprite("GetAwardState_-1");
                attribute.curValue = curVaule;
            }
            else if (curVaule == totalValue)
            {
                attribute.completeState = PrmTaskState.CompleteNoGet;
                getAwardBtn.gameObject.SetActive(true);
                completeStateSprite.renderer.enabled = false;
                attribute.curValue = curVaule;
                // Counts each ready day on the owner; PrmFreshmanLogin.GetAward subtracts one when
                // the day is claimed.
                PrmFreshmanLogin.instance.CompleteNum++;
            }
        }
        else if (curVaule < 0)
        { 
            attribute.completeState = PrmTaskState.CompleteGot;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_1");
            attribute.curValue = curVaule;

            // Only claiming the last day ends the promotion; with 7 days that is index 6.
            if (barIndex + 1 == PrmFreshmanLogin.instance.cycleDays)
            {
                PrmFreshmanLogin.instance.CompletePrm();
            }
        }
    }

    #endregion
}
