/*
 * Shows and hides the friends panel and switches between its tabbed sub-panels. When hidden, the
 * panel is parked at x 12, z 1 with the mask colour transparent and the frame scaled to 0.2.
 * OpenPanel moves it into view, runs the mask alpha helper and scales the frame up with DOTween.
 * ClosePanel runs the mask helper back and shrinks the frame with iTween, whose completion
 * callback HidePanel parks the panel again and leaves FriendManager's invite mode. The tab index
 * setter brings the chosen panel to z 0, pushes the previous one to z 1 and swaps the tab button
 * sprites.
 */
using UnityEngine;
using System.Collections;

public class FriendPanelControl : MonoBehaviour
{
    int curPanelIndex = 0;

    /// <summary>
    /// Does nothing when the index does not change. Otherwise it puts the old panel at z 1, updates
    /// the sprites of both tab buttons and puts the new panel at z 0. panels and panelSwitchBtns
    /// must line up by index.
    /// </summary>
    int CurPanelIndex
    {
        get
        {
            return curPanelIndex;
        }
        set
        {
            if (curPanelIndex != value)
            {
                panels[curPanelIndex].localPosition = new Vector3(panels[curPanelIndex].localPosition.x, panels[curPanelIndex].localPosition.y, 1);
                SwitchBtn(curPanelIndex, value);
                curPanelIndex = value;
                panels[curPanelIndex].localPosition = new Vector3(panels[curPanelIndex].localPosition.x, panels[curPanelIndex].localPosition.y, 0);
            }
        }
    }

    public GameObject friendFrame;
    public tk2dSprite BGMask;
    public tk2dUIItem closeBtn;
    public tk2dUIItem panelCloseBtn;
    public tk2dUIItem[] panelSwitchBtns;
    public Transform[] panels;

    void Awake()
    {
        instance = this;
        // Starts in the hidden state that HidePanel also restores, so OpenPanel always begins from
        // frame scale 0.2.
        transform.localPosition = new Vector3(12.0f, 0, 1);
        BGMask.color = new Color(1, 1, 1, 0);
        friendFrame.transform.localScale = Vector3.one * 0.2f;

    }

    void OnEnable()
    {
        closeBtn.OnClick += ClosePanel;
        panelCloseBtn.OnClick += ClosePanel;
        for (int i = 0; i < panelSwitchBtns.Length; i++)
        {
            // Tabs switch on press (OnDownUIItem) rather than on click.
            panelSwitchBtns[i].OnDownUIItem += PanelSwitchBtnClick;
        }
    }
    void OnDisable()
    {
        closeBtn.OnClick -= ClosePanel;
        panelCloseBtn.OnClick -= ClosePanel;
        for (int i = 0; i < panelSwitchBtns.Length; i++)
        {
            panelSwitchBtns[i].OnDownUIItem -= PanelSwitchBtnClick;
        }
    }

    void PanelSwitchBtnClick(tk2dUIItem btn)
    {
        for (int i = 0; i < panelSwitchBtns.Length; i++)
        {
            // The position of the pressed button in panelSwitchBtns becomes the panel index.
            if (btn == panelSwitchBtns[i])
            {
                CurPanelIndex = i;
            }
        }
    }
    void SwitchBtn(int oldValue, int newValue)
    {
        panelSwitchBtns[oldValue].transform.FindChild("BG").GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_0");
        // Sprite names are built from the index and the selection flag. Selecting tab 2 sets
        // "friendPanelBtn_2_1", and the tab it leaves gets "_0".
        panelSwitchBtns[oldValue].transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("friendPanelBtn_" + oldValue + "_0");
        
        panelSwitchBtns[newValue].transform.FindChild("BG").GetComponent<tk2dSprite>().SetSprite("SwitchBtnBG_1");
        panelSwitchBtns[newValue].transform.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("friendPanelBtn_" + newValue + "_1");
    }

    public static FriendPanelControl instance;

    public void OpenPanel()
    {
        transform.localPosition = Vector3.back * 0.55f;
        Util_zh.AlphaTo(BGMask.gameObject, 0, 0.7f, 0.1f);

        Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.OutBack, 0.35f, Vector3.one, friendFrame, false, 0f);
    }
    public void ClosePanel()
    {
        Util_zh.AlphaTo(BGMask.gameObject, 0.7f, 0, 0.3f);

        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeInBack);
        args.Add("time", 0.2f);
        args.Add("scale", Vector3.one * 0.2f);
        // iTween calls HidePanel by name on this gameObject when the scale ends, so renaming
        // HidePanel breaks the close without a compile error.
        args.Add("oncomplete", "HidePanel");
        args.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(friendFrame, args);
    }
    private void HidePanel()
    {
        transform.localPosition = new Vector3(12.0f, 0, 1);
        // Closing during invite selection turns off both invite flags, which resets every bar's
        // buttons and empties FriendManager's invite list.
        if (FriendManager.instance.IsInviting == true)
        {
            FriendManager.instance.IsInviting = false;
            FriendManager.instance.IsInviteAll = false;
        }
    }
    /// <summary>
    /// Switches the tab even when the panel stays closed, so the panel shows the chosen tab the
    /// next time it opens.
    /// </summary>
    public void SetPanel(int panelIndex, bool isOpen = false)
    {
        CurPanelIndex = panelIndex;
        if (isOpen == true)
        {
            OpenPanel();
        }
    }

}
