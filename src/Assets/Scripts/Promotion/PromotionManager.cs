/*
 * Builds and drives the activity panel from PrmDataSystem's cached lists. On Start it spawns one
 * button per listed activity and pairs it with the scene panel whose array index equals the
 * activity's type, giving that panel its record and user data. Button i, prmObjList entry i and
 * data-list index i all refer to the same activity. Clicking a button swaps which panel is shown
 * and which button is highlighted. Opening scales the panel in and fades the mask in. Closing
 * scales the panel out with iTween and then moves this object aside rather than deactivating it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

//活动面板：左侧每个进行中的活动一个按钮，右侧显示对应活动（场景里的 prmPanels，按活动种类排列）
public class PromotionManager : MonoBehaviour
{
    public Transform BtnContent;
    public UIScrollableArea_zh BtnScroll;
    private float BtnOffsetY = 0.9f;
    public Promotion[] prmPanels;
    public tk2dUIItem prmBtnPre;
    private List<Promotion> prmObjList;
    private List<tk2dUIItem> prmBtnList = new List<tk2dUIItem>();
    public GameObject panel;
    public GameObject MaskBG;
    public tk2dUIItem closeBtn;
    public tk2dUIItem giftInfoPanel;
    public TextMesh giftInfoText;
    public NewMsgHintDot newHint;
    public static PromotionManager instance;

    private string[] awardNameArr = { "体力", "金币", "钻石", "坐骑", "服装", "帽子", "脸饰", "特效" };
    private int showPanelIndex = -1;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        closeBtn.OnClick += ClosePanel;
        giftInfoPanel.OnClick += HideGiftBoxInfoPanel;
    }

    void OnDisable()
    {
        closeBtn.OnClick -= ClosePanel;
        giftInfoPanel.OnClick -= HideGiftBoxInfoPanel;
    }

    void Start()
    {
        CreatePrmObjs();
    }

    void CreatePrmObjs()
    {
        List<int> typeList = PrmDataSystem.GetPrmTypeList();
        prmObjList = new List<Promotion>();
        for (int t = 0; t < prmPanels.Length; t++)
        {
            // All panels sit at the same spot, and only those whose index is a listed type stay
            // active. prmPanels needs an entry for every type the server sends, or
            // prmPanels[typeList[i]] below goes out of range. Two activities of the same type
            // share one panel, and the later one's data and PrmIndex are kept.
            prmPanels[t].transform.localPosition = Vector3.forward;
            prmPanels[t].gameObject.SetActive(typeList.Contains(t));
        }
        for (int i = 0; i < typeList.Count; i++)
        {
            tk2dUIItem btn = prmBtnPre.Spawn();
            btn.transform.SetParent(BtnContent);
            // Buttons stack downward from y 1.57 in 0.9 steps; for example, button 3 sits at 1.57
            // - 2.7 = -1.13.
            btn.transform.localPosition = new Vector3(0, 1.57f - BtnOffsetY * i, 0);
            btn.name = "PrmBtn_" + i;
            btn.transform.FindChild("Name").GetComponent<TextMesh>().text = PrmDataSystem.prmInfoList[i]["name"] as string;
            btn.OnClickUIItem += PrmBtnClick;
            prmBtnList.Add(btn);

            Promotion prmObj = prmPanels[typeList[i]];
            prmObj.PrmIndex = i;
            prmObjList.Add(prmObj);
            prmObj.AnalysisData(PrmDataSystem.prmInfoList[i], PrmDataSystem.userDataList[i]);
        }
        // Up to four buttons use a fixed length of 1.01. Beyond that, each extra button adds 0.9;
        // for example, 6 buttons give 0.55 + 0.9 * 2 = 2.35.
        BtnScroll.ContentLength = prmBtnList.Count < 5 ? 1.01f : 0.55f + BtnOffsetY * (prmBtnList.Count - 4);
        if (prmObjList.Count > 0)
            ShowPanel(0);
    }

    public List<tk2dUIItem> GetPrmBtnList()
    {
        return prmBtnList;
    }

    //主界面活动按钮上的新奖励提示
    public void JudgeShowNewHint()
    {
        int count = 0;
        for (int i = 0; i < prmObjList.Count; i++)
        {
            // Counts activities whose CompleteNum is above zero, not the sum of those numbers.
            if (prmObjList[i].CompleteNum > 0)
                count++;
        }
        newHint.ValueOfMsg = count;
    }

    void PrmBtnClick(tk2dUIItem btn)
    {
        // IndexOf finds the matching panel because button i and prmObjList entry i were added
        // together.
        ShowPanel(prmBtnList.IndexOf(btn));
    }

    void ShowPanel(int index)
    {
        // Clicking the panel already shown does nothing. The first call skips the hide step
        // because showPanelIndex starts at -1.
        if (index == showPanelIndex)
            return;
        if (showPanelIndex >= 0)
        {
            prmObjList[showPanelIndex].showPanel(false);
            prmBtnList[showPanelIndex].GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_0");
        }
        showPanelIndex = index;
        prmObjList[index].showPanel(true);
        prmBtnList[index].GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_1");
    }

    public void OpenGetAwardPanel(List<Award> awardList)
    {
        GetAwardManager.instance.ShowAward(awardList, true);
    }

    public void OpenGetAwardPanel(int awardType, int awardNum)
    {
        Award award = new Award();
        // The int is cast straight to AwardType with no range check.
        award.awardType = (AwardType)awardType;
        award.awardNum = awardNum;
        OpenGetAwardPanel(new List<Award> { award });
    }

    //礼包内容
    public void ShowGiftBoxInfoPanel(Vector3 pos, List<Award> gift)
    {
        string str = string.Empty;
        for (int i = 0; i < gift.Count; i++)
        {
            // The award type's integer value indexes awardNameArr, so a type beyond its eight
            // names throws.
            str += awardNameArr[(int)gift[i].awardType] + " x" + gift[i].awardNum + "\n";
        }
        giftInfoText.text = str.TrimEnd('\n');
        giftInfoPanel.transform.position = pos + Vector3.back * 0.1f;
        giftInfoPanel.gameObject.SetActive(true);
    }

    void HideGiftBoxInfoPanel()
    {
        giftInfoPanel.gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        panel.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        // Moves the object back to the front position that HidePanel moved it away from.
        transform.localPosition = Vector3.back * 0.6f;
        Util_zh.AlphaTo(MaskBG, 0, 0.5f, 0.1f);
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, 0.35f, Vector3.one, panel);
    }

    public void ClosePanel()
    {
        HideGiftBoxInfoPanel();
        Util_zh.AlphaTo(MaskBG, 0.5f, 0f, 0.3f);
        Hashtable ht = new Hashtable();
        ht.Add("easeType", iTween.EaseType.easeInBack);
        ht.Add("time", 0.2f);
        ht.Add("scale", new Vector3(0.2f, 0.2f, 1));
        // iTween calls HidePanel by name on this object when the scale-out ends, so renaming
        // HidePanel stops the panel from being moved away.
        ht.Add("oncomplete", "HidePanel");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(panel, ht);
    }

    void HidePanel()
    {
        transform.localPosition = new Vector3(12f, 0f, 1f);
    }
}
