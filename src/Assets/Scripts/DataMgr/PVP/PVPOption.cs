/*
 * Shows the list of PVP game modes. Each refresh destroys the old cards, spawns one PVPOptionItem
 * for each entry of PVPSystem.PVPParamList and sorts them so that higher states come first. The
 * cards are stacked small near a corner, then tweened one after another into a horizontal row
 * while input is blocked. Choosing a mode goes through EnterGame, which checks the entry fee, asks
 * the server to enter and waits for the PVPEnterLadder callback before switching scenes. The
 * PVPParamFresh event rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class PVPOptionMgr : MonoBehaviour {


    public Transform content;
    public UIScrollableArea_zh scroll;

    public PVPOptionItem optionItemPre;
    private PVPOptionItem optionItemTmp;

    public GameObject noParamHint;

    public tk2dUIItem backBtn;

    private List<PVPOptionItem> optionList = new List<PVPOptionItem>();
    myComparer_OptionItem OptionItemComparer = new myComparer_OptionItem();
    private int paramNum;

    /// <summary>
    /// Cards in the row are 2.85 units apart. initPos is the first card's slot, and ShowOption
    /// recomputes it to center short rows.
    /// </summary>
    private Vector3 initPos = Vector3.left * 2.85f;
    private Vector3 offsetPos = Vector3.right * 2.85f;
    /// <summary>
    /// Spawn pose before the tween: cards are scaled to 0.2 near the lower right, and each is
    /// nudged 0.05 to the right and 0.01 back from the one before it.
    /// </summary>
    private Vector3 createPos = new Vector3(4.4f,-2.7f,0f);
    private Vector3 createOffset = new Vector3(0.05f, 0, 0.01f);
    private Vector3 createScale = new Vector3(0.2f, 0.2f, 1f);

    /// <summary>
    /// PVPEnterLadder writes these two fields and waitForEnter polls them.
    /// </summary>
    private bool getCallBack;
    private int errorNum;

    public int feeType;
    public int feeValue;

    public static PVPOptionMgr instance;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        backBtn.OnClick += ClosePanel;
        PVPSystem.PVPParamFresh += this.FreshData;
        PVPSystem.PVPEnterLadder += this.PVPEnterLadder;
    }

    void OnDisable()
    {
        backBtn.OnClick -= ClosePanel;
        PVPSystem.PVPParamFresh -= this.FreshData;
        PVPSystem.PVPEnterLadder -= this.PVPEnterLadder;
    }

	void Start ()
    {
	}

    private void FreshData()
    {
        if (optionList.Count > 0)
        {
            for (int i = 0; i < optionList.Count;i++ )
            {
                Destroy(optionList[i].gameObject);
            }
            optionList.Clear();
        }

        CreateOption();
    }

    public bool isOpen;

    /// <summary>
    /// 打开界面
    /// </summary>
    public void OpenPanel()
    {
        // Moving the panel to z -1 shows it; ClosePanel hides it by moving it 30 units to the
        // right.
        transform.localPosition = Vector3.back;
        FreshData();
        isOpen = true;
    }

    public void ClosePanel()
    {
        transform.localPosition = Vector3.right * 30f;
        isOpen = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            OpenPanel();
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            FreshData();
        }
    }

    private void CreateOption()
    {
        paramNum = PVPSystem.PVPParamList.Count;

        noParamHint.SetActive(paramNum == 0);
        if (paramNum == 0)
        {
            return;
        }
        for (int i = 0; i < paramNum; i++)
        {
            optionItemTmp = optionItemPre.Spawn();
            optionItemTmp.transform.SetParent(content);
            optionItemTmp.SetData(PVPSystem.PVPParamList[i]);
            optionList.Add(optionItemTmp);

        }
        scroll.Value = 0;
        if (paramNum <= 3)
        {
            scroll.ContentLength = 1.01f;
        }
        else
        {
            // Three cards fit in the view, and each extra card adds 2.85 of scroll length. For
            // example, 5 cards give (5 - 3) × 2.85 + 1.01 = 6.71.
            scroll.ContentLength = (paramNum - 3) * offsetPos.x + 1.01f;
        }
        // Sorting happens before positions are assigned, so list order is also display order.
        optionList.Sort(OptionItemComparer);
        for (int i = 0; i < optionList.Count;i++ )
        {
            optionList[i].transform.localScale = createScale;
            optionList[i].transform.localPosition = createPos + createOffset*i;
        }

        StartCoroutine("ShowOption");
    }

    IEnumerator ShowOption()
    {
        UISceneManager.Instance.refuseInputPanel.gameObject.SetActive(true);
        if (optionList.Count <= 1)
        {
            // One card is centered at 0 and two cards sit at -1.43 and 1.42. Three or more start
            // at -2.85, so the first three land at -2.85, 0 and 2.85.
            initPos = Vector3.zero;
        }
        else if (optionList.Count <= 2)
        {
            initPos = Vector3.left * 1.43f;
        }
        else
        {
            initPos = Vector3.left * 2.85f;
        }
        float waitTime = 0.15f;
        for (int i = 0; i < optionList.Count; i++)
        {
            Util_zh.SetLocalZ(optionList[i].transform, 0);
            Util_zh.DoTweenHandle(mITweenType.MoveTo, Ease.OutBack, 0.35f, initPos + offsetPos * i, optionList[i].gameObject,true);
            Util_zh.DoTweenHandle(mITweenType.ScaleTo, Ease.Linear, 0.35f, Vector3.one, optionList[i].gameObject);
            // The first four cards are staggered by 0.15 seconds each; later cards follow one
            // frame apart.
            if (i < 4)
            {
                yield return new WaitForSeconds(waitTime);
            }
            else
            {
                yield return 1;
            }
        }
        yield return new WaitForSeconds(0.1f);
        UISceneManager.Instance.refuseInputPanel.gameObject.SetActive(false);
    }

    public void EnterGame(int entryType, int entryFee, int gameID)
    {
        // Type 0 is checked through ManualManager, 1 against gold and 2 against diamonds, and any
        // other type skips the fee check. A failed check returns before any request is sent.
        if (entryType == 0)
        {
            if (!ManualManager.Instance.IsSubtractManual(entryFee))
            {
                return;
            }
        }
        else if (entryType == 1)
        {
            if (AccountInformation.GetInstance().Gold < entryFee)
            {
                AccountInformation.GetInstance().Gold = -entryFee;
                return;
            }
        }
        else if(entryType == 2)
        {
            if (AccountInformation.GetInstance().Diamonds < entryFee)
            {
                AccountInformation.GetInstance().Diamonds = -entryFee;
                return;
            }
        }

        feeType = entryType;
        feeValue = entryFee;

        MonoSingleton<KBEMgr>.Instance.reqEnterScene(1, gameID);
        StartCoroutine(waitForEnter(gameID));        
    }

    IEnumerator waitForEnter(int gameID)
    {
        NetworkConnection.instance.HasNetHint(true);
        while (!getCallBack)
        {
            yield return 1;
        }
        NetworkConnection.instance.HasNetHint(false);
        // Error 0 means the mode can be entered: the panel closes, scene 7 is shown and a ladder
        // room is requested for the same game ID.
        if (errorNum == 0)
        {
            ClosePanel();
            UISceneManager.Instance.SwitchSence(7);
            UpBarManager.instance.ShowSceneName("竞技场");
            RoomPlayerManager.instance.ReqEnterRoom(PVPMODE.ladder, false, gameID);
        }
        else
        {
            Debug.Log("errorNum:" + errorNum);
            UIHintManager.instance.CreateHint("此模式尚未开启！");
        }
        // Resetting both flags makes the next EnterGame wait for a new callback.
        errorNum = 0;
        getCallBack = false;
    }

    private void PVPEnterLadder(int error)
    {
        errorNum = error;
        getCallBack = true;
    }
}

internal class myComparer_OptionItem : IComparer<PVPOptionItem>
{
    /// <summary>
    /// Orders cards by optionState from high to low, so recommended cards (3) come before normal
    /// (2) and closed (1) ones.
    /// </summary>
    public int Compare(PVPOptionItem x, PVPOptionItem y)
    {
        return y.optionState.CompareTo(x.optionState);
    }
}
