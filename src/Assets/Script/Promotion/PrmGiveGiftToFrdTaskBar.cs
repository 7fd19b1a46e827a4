/*
 * Shows one step of the gift-giving promotion with a name, a clipped progress fill and a count
 * text, and sends award and gift-box clicks by index to PrmGiveGiftToFrd.instance. SetProgress
 * treats a value from 0 up to just below the target as in progress, the target itself as ready to
 * claim and any negative value as claimed. It uses the owner's bar array to check the previous
 * bar, so the owner must refresh bars in index order.
 */
using UnityEngine;

public class PrmGiveGiftToFrdTaskBar : PrmTaskBarMod
{
    public TextMesh taskNameText;
    public tk2dClippedSprite clip;
    public TextMesh progressText;
    public tk2dUIItem GiftBoxBtn;
    #region UnityCallBack
    void OnEnable()
    {
        getAwardBtn.OnClick += GetAward;
        GiftBoxBtn.OnClick += GiftBoxBtnClick;
    }

    void OnDisable()
    {
        getAwardBtn.OnClick -= GetAward;
        GiftBoxBtn.OnClick -= GiftBoxBtnClick;
    }

    #endregion

    #region ButtonCallBack

    void GetAward()
    {
        PrmGiveGiftToFrd.instance.GetAward(barIndex);
    }

    #endregion

    #region Init

    void Start()
    {
        InitAward();
    }

    /// <summary>
    /// The owner assigns taskName right after spawning, before Start runs.
    /// </summary>
    void InitAward()
    {
        taskNameText.text = attribute.taskName;
    }
    #endregion

    #region Custom

    public void SetIndex(int index)
    {
        barIndex = index;
    }
     
    /// <summary>
    /// A total of 0 keeps the stored target, which GetAward uses when it passes -1.
    /// </summary>
    public void SetProgress(float curVaule, float totalValue = 0)
    {
        if (totalValue == 0)
        {
            totalValue = attribute.targetValue;
        }
        else
        {
            attribute.targetValue = totalValue;
        }

        if (curVaule >= 0 && curVaule < totalValue)//未完成状态
        {
            attribute.curValue = curVaule;
            // Later steps read 0 until the step before them is no longer in progress, so only the
            // first unfinished step shows a count.
            if (barIndex > 0 && PrmGiveGiftToFrd.instance.GetBarArr()[barIndex - 1].attribute.completeState == PrmTaskState.InProgress)
            {
                attribute.curValue = 0;
            }
            attribute.progessValue = attribute.curValue / attribute.targetValue;
            progressText.text = attribute.curValue + "/" + attribute.targetValue;

            attribute.completeState = PrmTaskState.InProgress;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_-1");

        }
        else if (curVaule == totalValue)//未领取状态
        {
            attribute.curValue = curVaule;
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;

            attribute.completeState = PrmTaskState.CompleteNoGet;
            getAwardBtn.gameObject.SetActive(true);
            completeStateSprite.renderer.enabled = false;
            // Adds to the owner's count on each call; the owner resets the count to 0 before
            // refreshing all bars.
            PrmGiveGiftToFrd.instance.CompleteNum++;
        }
        else if (curVaule < 0)//已领取状态
        {
            attribute.curValue = curVaule;
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;

            attribute.completeState = PrmTaskState.CompleteGot;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_1");

            // Claiming the last step ends the promotion.
            if (barIndex == PrmGiveGiftToFrd.instance.taskCount - 1)
            {
                PrmGiveGiftToFrd.instance.CompletePrm();
            }
        }
        // Progress 0.25 gives Rect(-0.75, 0, 1, 1), leaving the left quarter of the fill visible.
        // Values above the target skip every branch and redraw the old progress.
        clip.ClipRect = new Rect(attribute.progessValue - 1.0f, 0, 1.0f, 1.0f);
    }
    #endregion

    #region SelfRegion

    void GiftBoxBtnClick()
    {
        // The button's world position is passed to ShowGiftBoxInfoPanel together with this step's
        // gift list.
        PrmGiveGiftToFrd.instance.GiftBoxBtnClick(barIndex, GiftBoxBtn.transform.position);
    }
    #endregion
}
