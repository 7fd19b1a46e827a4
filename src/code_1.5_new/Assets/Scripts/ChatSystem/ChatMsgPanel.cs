/*
 * Shows only the latest chat line. Each ShowMsg replaces the text, and Awake publishes instance.
 */
using UnityEngine;

//主界面和房间里的最新聊天消息条
public class ChatMsgPanel : MonoBehaviour
{
    public TextMesh msgText;
    public static ChatMsgPanel instance;

    void Awake()
    {
        instance = this;
    }

    public void ShowMsg(string msg)
    {
        msgText.text = msg;
    }
}
