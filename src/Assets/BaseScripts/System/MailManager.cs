/*
 * Runs the mail panel. It rebuilds one clickable bar per mail from MailSystem's system and friend
 * lists, shows the chosen mail with its award lines, and asks KBEMgr to mark it read. Handlers are
 * attached in OnEnable and removed in OnDisable, and any received mail triggers a full rebuild.
 * The panel opens by moving in front and scaling its frame up from 0.2, and closes by scaling down
 * and then moving aside. curMail is the mail on display and is what the get button sends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

//邮件面板：系统和好友邮件列表；阅读未读邮件（state 0）时领取附件，之后为已读（state 1）
public class MailManager : MonoBehaviour
{
    public GameObject mailFrame;
    public GameObject MaskBG;
    public tk2dUIItem closeBtn;
    public tk2dUIItem mailBarPre;
    public Transform Content;
    public UIScrollableArea_zh scroll;
    public TextMesh NoMailHintText;
    public TextMesh titleText;
    public TextMesh contentText;
    public tk2dUIItem getBtn;
    public NewMsgHintDot newHint;

    /// <summary>
    /// Vertical gap between bars; it also sets the scroll length per extra bar.
    /// </summary>
    private float BarOffsetY = 0.8f;
    private List<MailData> mailList = new List<MailData>();
    private List<tk2dUIItem> mailBarList = new List<tk2dUIItem>();
    private MailData curMail;
    /// <summary>
    /// Indexed by the award type's integer value, so its order must line up with that enum.
    /// </summary>
    private string[] awardNameArr = { "体力", "金币", "钻石", "坐骑", "服装", "帽子", "脸饰", "特效" };

    public static MailManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        closeBtn.OnClick += ClosePanel;
        getBtn.OnClick += GetBtnClick;
        MailSystem.ReceiveMail += ReceiveMail;
        MailSystem.MailReadReq += MailReadReq;
    }

    void OnDisable()
    {
        closeBtn.OnClick -= ClosePanel;
        getBtn.OnClick -= GetBtnClick;
        MailSystem.ReceiveMail -= ReceiveMail;
        MailSystem.MailReadReq -= MailReadReq;
    }

    void Start()
    {
        FreshMailList();
    }

    public void OpenMailPanel()
    {
        FreshMailList();
        // z of -0.55 brings the panel in front of the scene.
        transform.localPosition = Vector3.back * 0.55f;
        Util_zh.AlphaTo(MaskBG, 0, 0.7f, 0.1f);
        mailFrame.transform.localScale = Vector3.one * 0.2f;
        Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.OutBack, 0.35f, Vector3.one, mailFrame);
    }

    void ClosePanel()
    {
        Util_zh.AlphaTo(MaskBG, 0.7f, 0, 0.3f);
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeInBack);
        args.Add("time", 0.2f);
        args.Add("scale", Vector3.one * 0.2f);
        args.Add("oncomplete", "HidePanel");
        args.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(mailFrame, args);
    }

    void HidePanel()
    {
        // The panel is parked at x = 12 instead of being deactivated, so OnDisable does not run
        // and the event handlers stay attached.
        transform.localPosition = new Vector3(12.0f, 0, 1);
    }

    void FreshMailList()
    {
        // Handlers are removed before each old bar is destroyed, so a destroyed bar leaves no
        // handler behind.
        for (int i = 0; i < mailBarList.Count; i++)
        {
            mailBarList[i].OnClickUIItem -= MailBarClick;
            Destroy(mailBarList[i].gameObject);
        }
        mailBarList.Clear();
        mailList.Clear();
        // System mails come first, then friend mails; bar i always shows mailList[i], which
        // MailBarClick relies on.
        mailList.AddRange(MailSystem.sysMailList);
        mailList.AddRange(MailSystem.frdMailList);
        for (int i = 0; i < mailList.Count; i++)
        {
            tk2dUIItem bar = mailBarPre.Spawn();
            bar.transform.SetParent(Content);
            // Bars step down from y = 1.6, so bar 0 sits at 1.6 and bar 2 at 0.0.
            bar.transform.localPosition = Vector3.up * (1.6f - i * BarOffsetY);
            bar.name = "MailBar_" + i;
            bar.transform.FindChild("Title").GetComponent<TextMesh>().text = (mailList[i].state == 0 ? "" : "[已读] ") + mailList[i].title;
            bar.transform.FindChild("Sender").GetComponent<TextMesh>().text = mailList[i].senderName;
            bar.OnClickUIItem += MailBarClick;
            mailBarList.Add(bar);
        }
        // Five bars fit without scrolling; for example, 8 mails give (8 - 5) * 0.8 + 1.0 = 3.4,
        // while 5 or fewer give 1.01.
        scroll.ContentLength = mailList.Count > 5 ? (mailList.Count - 5) * BarOffsetY + 1.0f : 1.01f;
        NoMailHintText.renderer.enabled = mailList.Count == 0;
        // The unread count feeds the new-message dot.
        newHint.ValueOfMsg = mailList.FindAll(m => m.state == 0).Count;
        // A rebuild always selects the first mail, or clears the view when there is none.
        ShowMail(mailList.Count > 0 ? mailList[0] : null);
    }

    void MailBarClick(tk2dUIItem bar)
    {
        // The bar's position in mailBarList gives the matching mail, because both lists are filled
        // in the same order.
        ShowMail(mailList[mailBarList.IndexOf(bar)]);
    }

    void ShowMail(MailData mailData)
    {
        curMail = mailData;
        // The get button shows only for an unread mail, so GetBtnClick always has a curMail to
        // send.
        getBtn.gameObject.SetActive(mailData != null && mailData.state == 0);
        if (mailData == null)
        {
            titleText.text = string.Empty;
            contentText.text = string.Empty;
            return;
        }
        titleText.text = mailData.title;
        string str = mailData.content + "\n—— " + mailData.senderName + "  " + mailData.startTime.ToString("yyyy-MM-dd");
        for (int i = 0; i < mailData.awardList.Count; i++)
        {
            // One line per award, for example a type at index 1 with awardNum 100 gives "金币 x100".
            str += "\n" + awardNameArr[(int)mailData.awardList[i].awardType] + " x" + mailData.awardList[i].awardNum;
        }
        contentText.text = str;
    }

    void GetBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        MonoSingleton<KBEMgr>.Instance.reqMailRead(curMail.mailID);
    }

    void ReceiveMail(MailData mailData)
    {
        FreshMailList();
    }

    //读取成功：领取附件，标为已读
    void MailReadReq(long mailID, int errorcode)
    {
        // Responses with an error, an unknown ID or an already-read mail are ignored, so a
        // repeated response cannot grant the awards twice.
        MailData mailData = mailList.Find(m => m.mailID == mailID);
        if (errorcode != 0 || mailData == null || mailData.state != 0)
            return;
        mailData.state = 1;
        if (mailData.awardList.Count > 0)
            GetAwardManager.instance.ShowAward(mailData.awardList, true);
        // The rebuild refreshes the "[已读]" titles and the unread dot but jumps to the first mail,
        // so the read mail is shown again after it.
        FreshMailList();
        ShowMail(mailData);
    }
}
