/*
 * Quick-chat panel whose preset buttons send short codes through ChatControl.SendMsg instead of
 * text. Every word and image button shares QuickBtnClick, which picks the code from the button's
 * position in its array and then closes the panel. Awake copies the image button count into the
 * static quickImgNum.
 */
using UnityEngine;

//快捷聊天：快捷语以 ":/QW_nn"、表情以 ":/QI_nn" 发送，由 RoomChatBubble 还原
public class QuickChatControl : MonoBehaviour
{
    public static string[] quickWordStr = { "大家好！", "快点准备吧！", "我准备好了！", "等等我！", "加油！", "谢谢！" };
    public static int quickImgNum;

    public tk2dUIItem quickChatBtn;
    public GameObject quickChatPanel;
    public tk2dUIItem[] quickWordBtns;
    public tk2dUIItem[] quickImgBtns;

    public static QuickChatControl instance;

    void Awake()
    {
        instance = this;
        quickImgNum = quickImgBtns.Length;
    }

    void OnEnable()
    {
        quickChatBtn.OnClick += QuickChatBtnClick;
        for (int i = 0; i < quickWordBtns.Length; i++)
            quickWordBtns[i].OnClickUIItem += QuickBtnClick;
        for (int i = 0; i < quickImgBtns.Length; i++)
            quickImgBtns[i].OnClickUIItem += QuickBtnClick;
    }

    void OnDisable()
    {
        quickChatBtn.OnClick -= QuickChatBtnClick;
        for (int i = 0; i < quickWordBtns.Length; i++)
            quickWordBtns[i].OnClickUIItem -= QuickBtnClick;
        for (int i = 0; i < quickImgBtns.Length; i++)
            quickImgBtns[i].OnClickUIItem -= QuickBtnClick;
    }

    void QuickChatBtnClick()
    {
        quickChatPanel.SetActive(!quickChatPanel.activeSelf);
    }

    void QuickBtnClick(tk2dUIItem btn)
    {
        // A button found in quickWordBtns sends its index padded to two digits, so the third word
        // button sends ":/QW_02". Otherwise its index in quickImgBtns is used, so the sixth image
        // button sends ":/QI_05".
        int index = System.Array.IndexOf(quickWordBtns, btn);
        if (index >= 0)
            ChatControl.instance.SendMsg(":/QW_" + index.ToString("00"));
        else
            ChatControl.instance.SendMsg(":/QI_" + System.Array.IndexOf(quickImgBtns, btn).ToString("00"));
        CloseQuickChatPanel();
    }

    public void CloseQuickChatPanel()
    {
        quickChatPanel.SetActive(false);
    }
}
