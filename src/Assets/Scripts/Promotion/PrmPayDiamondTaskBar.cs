/*
 * A single task row in the pay-diamond promotion. It shows the task name and maps a current/target
 * value pair to one of three states: in progress, ready to claim, or claimed. Claim and gift-box
 * clicks go to PrmPayDiamond.instance along with barIndex. SetIndex must run before clicks or
 * SetProgress, because barIndex picks the previous row to check, the award to claim and whether
 * this row is the last one. Handlers are attached in OnEnable and removed in OnDisable, so a
 * disabled row gets no clicks.
 */
using UnityEngine;

public class PrmPayDiamondTaskBar : PrmTaskBarMod
{
    public TextMesh taskNameText;
    public tk2dClippedSprite clip;
    public TextMesh progressText;
    public tk2dUIItem GiftBoxBtn;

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

    void GetAward()
    {
        PrmPayDiamond.instance.GetAward(barIndex);
    }

    void Start()
    {
        InitAward();
    }

    void InitAward()
    {
        taskNameText.text = attribute.taskName;
    }

    public void SetIndex(int index)
    {
        barIndex = index;
    }

    /// <summary>
    /// A totalValue of 0 means keep the stored target; any other value replaces
    /// attribute.targetValue before the branches compare against it.
    /// </summary>
    public void SetProgress(float curVaule,float totalValue = 0)
    {
        if (totalValue == 0)
        {
            totalValue = attribute.targetValue;
        }
        else
        {
            attribute.targetValue = totalValue;
        }
        // The row is in progress while 0 <= curVaule < totalValue. If the previous row is still
        // InProgress, this row shows zero, so progress only counts once the row above is done.
        // Example: 30 of 100 gives "30/100" and progress 0.3.
        if (curVaule >= 0 && curVaule < totalValue)
        {
            attribute.curValue = curVaule;
            if (barIndex > 0)
            {
                if (PrmPayDiamond.instance.GetBarArr()[barIndex-1].attribute.completeState == PrmTaskState.InProgress)
                {
                    attribute.curValue = 0;
                }
            }
            attribute.progessValue = attribute.curValue / attribute.targetValue;
            progressText.text = attribute.curValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.InProgress;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_-1");
        }
        else if (curVaule == totalValue)
        {
            attribute.curValue = curVaule;
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.CompleteNoGet;
            getAwardBtn.gameObject.SetActive(true);
            completeStateSprite.renderer.enabled = false;
            PrmPayDiamond.instance.CompleteNum++;
        }
        else if (curVaule < 0)
        {
            attribute.curValue = curVaule;
            attribute.progessValue = 1;
            progressText.text = attribute.targetValue + "/" + attribute.targetValue;
            attribute.completeState = PrmTaskState.CompleteGot;
            getAwardBtn.gameObject.SetActive(false);
            completeStateSprite.renderer.enabled = true;
            completeStateSprite.SetSprite("GetAwardState_1");
            if (barIndex == PrmPayDiamond.instance.taskCount - 1)
            {
                PrmPayDiamond.instance.CompletePrm();
            }
        }
        // The clip rect slides left by the missing fraction: progress 0.3 gives x = -0.7, so 30%
        // of the bar shows. A curVaule above totalValue takes no branch, so only this line runs,
        // using the stored progress.
        clip.ClipRect = new Rect((attribute.progessValue - 1), 0, 1, 1);
    }

    void GiftBoxBtnClick()
    {
        PrmPayDiamond.instance.GiftBoxBtnClick(barIndex, GiftBoxBtn.transform.position);
    }
}
