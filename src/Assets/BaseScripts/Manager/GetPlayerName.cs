/*
 * On Start, and only when GlobalData.mainPlayerName equals the empty string (a null name skips
 * everything), chooses a display name according to GlobalData.loadMode. It writes that name into
 * GlobalData, shows it in the top bar and sends the profile data to the server and the analytics
 * collector. Last, it runs the guide check. The name must be stored in GlobalData before
 * CommitServerData runs, because that method reads it from there.
 */
using UnityEngine;

public class GetPlayerName : MonoBehaviour 
{

	void Start () 
    {
        if (GlobalData.mainPlayerName == string.Empty)
        {
            if (GlobalData.loadMode == LoginMode.Other)
            {
                // A guest gets a fixed prefix plus the encrypted database id, with a placeholder
                // city, head image "1" and gender 2.
                GlobalData.mainPlayerName = "游客" + SymmetricMethod.EncryptID(MonoSingleton<KBEMgr>.Instance.GetDBID());
                UpBarManager.instance.PlayerNameText.text = GlobalData.mainPlayerName;
                CommitServerData("未知", "1", 2);
                UIGuideControl.instance.JudgeGuide();
            }
            else if(GlobalData.loadMode == LoginMode.Wx)
            {
                GlobalData.mainPlayerName = Singleton<WXLogin>.Instance.mUserName;
                UpBarManager.instance.PlayerNameText.text = GlobalData.mainPlayerName;
                CommitServerData(Singleton<WXLogin>.Instance.mCity,Singleton<WXLogin>.Instance.mHeadimgUrl,Singleton<WXLogin>.Instance.mSex);
                UIGuideControl.instance.JudgeGuide();
            }
            else if (GlobalData.loadMode == LoginMode.QQ)
            {
            }
            else if (GlobalData.loadMode == LoginMode.Qudao)
            {
                // Channel logins take the name from the channel SDK and send an empty city, an
                // empty head image and gender 0.
                GlobalData.mainPlayerName = MonoSingleton<TJSDK>.Instance.YiJieSDK.User.getUserName();
                UpBarManager.instance.PlayerNameText.text = GlobalData.mainPlayerName;
                CommitServerData(string.Empty, string.Empty,0);
                UIGuideControl.instance.JudgeGuide();
            }
        }
    }
    
    //上传玩家数据
    void CommitServerData(string city, string headImg, int gender)
    {
        //提交玩家名
        MonoSingleton<KBEMgr>.Instance.reqUpdatePlayerInfo(GlobalData.mainPlayerName, city, headImg, string.Empty, gender);
        // Runs after the server request and sends the same global name to the analytics collector.
        MonoSingleton<TJSDK>.Instance.Collector.SetAccountName(GlobalData.mainPlayerName);
    }

}
