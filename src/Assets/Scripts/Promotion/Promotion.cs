/*
 * Base component for one promotion. AnalysisData copies the server fields and user data, parses
 * prmData JSON into prmDataDic, then calls InitData by name so the subclass builds itself.
 * CompleteNum counts items waiting for the player and toggles the NewHint child on the button at
 * PrmIndex in PromotionManager's list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
#pragma warning disable 0219
public class Promotion : MonoBehaviour
{

    public int PrmIndex;
    protected long prmID;
    protected int prmState;
    protected int prmType;
    protected string prmName;
    protected string prmTitle;
    protected string prmContent;
    protected DateTime startTime;
    protected DateTime endTime;
    protected object prmData;
    protected object userData;
    protected object extern_info;
    protected Dictionary<string, object> userDataDic;
    protected Dictionary<string, object> prmDataDic;
    public int completeNum;

    /// <summary>
    /// Negative values are ignored: decrementing from 0 leaves the count at 0 and leaves the hint
    /// alone. Any accepted value also makes PromotionManager recheck its overall hint.
    /// </summary>
    public int CompleteNum
    {
        get
        {
            return completeNum;
        }
        set
        {
            if (value >= 0)
            {
                completeNum = value;
                PromotionManager.instance.JudgeShowNewHint();
                if (completeNum > 0)
                {
                    PromotionManager.instance.GetPrmBtnList()[PrmIndex].transform.FindChild("NewHint").renderer.enabled = true;
                }
                else
                {
                    PromotionManager.instance.GetPrmBtnList()[PrmIndex].transform.FindChild("NewHint").renderer.enabled = false;
                }
            }
        }
    }

    public void AnalysisData(Dictionary<string, object> info, Dictionary<string, object> userDataInfo)
    {
        prmID = Convert.ToInt64(info["id"]);
        prmType = Convert.ToInt32(info["type"]);
        prmName = info["name"] as string;
        prmTitle = info["title"] as string;
        prmContent = info["text"] as string;
        prmData = info["prmData"];
        userDataDic = userDataInfo;
        prmDataDic = MiniJSON.Json.Deserialize(prmData.ToString()) as Dictionary<string, object>;
        int tmpStartTime = Convert.ToInt32(info["time"]);
        int tmpEndTime = Convert.ToInt32(info["timeout"]);
        startTime = Util_zh.GetTimer(tmpStartTime);
        endTime = Util_zh.GetTimer(tmpEndTime);
        // SendMessage reaches every component on this GameObject that has a method of this name,
        // so the subclass's private InitData runs here.
        this.gameObject.SendMessage("InitData");

    }

    public void showPanel(bool isShow)
    {
        this.gameObject.SendMessage("ShowPanel", isShow);
    }

    /// <summary>
    /// State 2 is saved for this promotion's type through PrmDataSystem.
    /// </summary>
    public void CompletePrm()
    {
        prmState = 2;
        PrmDataSystem.FreshPrmStatedate(prmType, prmState);
    }
}
