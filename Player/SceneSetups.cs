// The start: for each scene the scripts load, the smallest set-up of its root objects and their references.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    /// <summary>
    /// Maps each scene name that Application.LoadLevel is given to the method that builds it;
    /// Player.Boot calls this before loading LoginScene. PVELoadingScene needs only one scripted
    /// object, so it is a lambda.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["LoginScene"] = LoginScene;
        Engine.Scenes["PVELoadingScene"] = () => B.Script<PVELoading_zh>(null, "PVELoading");
        Engine.Scenes["UIScene"] = UIScene;
        Engine.Scenes["GameScene"] = GameScene;
        Engine.Scenes["PVPLoadingScene"] = PVPLoadingScene;
    }

    static void LoginScene()
    {
        B.Begin();
        B.Script<AppMgr>(null, "AppMgr");
        B.Script<LoginSystem>(null, "LoginSystem");
        B.Script<GameSystem>(null, "GameSystem");
        B.Add<NoticeSystem>(null, "NoticeSystem");
        UILogin login = B.Add<UILogin>(null, "UILogin");
        login.btnContent = B.Child(login.transform, "btnContent");
        login.Btn_other = B.Add<tk2dUIItem>(login.btnContent.transform, "Btn_other");
        login.Btn_qudao = B.Add<tk2dUIItem>(login.btnContent.transform, "Btn_qudao");
        B.Array(login, "btns", 9);
        foreach (tk2dUIItem btn in login.btns)
        {
            btn.transform.parent = login.btnContent.transform;
            B.Kids(btn, "Text:TextMesh");
        }
        B.Fill(login, 0);
        // ClientMain is created, and Init called, only when no ClientMain exists yet, so loading
        // LoginScene again keeps the existing one.
        if (Object.FindObjectOfType(typeof(ClientMain)) == null)
        {
            B.Add<ClientMain>(null, "ClientMain").Init();
        }
    }

    static void UIScene()
    {
        B.Begin();
        UISceneManager ui = B.Add<UISceneManager>(null, "UIScene");
        ui.gameObject.AddComponent<AudioSource>();
        B.Kids(ui, "Mask");
        B.Array(ui, "Sences", 10);
        foreach (Transform screen in ui.Sences)
        {
            screen.gameObject.AddComponent<SenceModuleMove>();
            // Only the lobby, Sences[0], gets HasBackButton false; for example, Sences[3] gets
            // true.
            screen.gameObject.AddComponent<PreviousSceneRecord>().HasBackButton = screen != ui.Sences[0];
        }
        B.Fill(ui, 0);
        Transform t = ui.transform;
        // UpBar has to exist before OtherScreens and SocialScreens, because both find its
        // UpBarManager through GetComponentInChildren.
        B.Script<UpBarManager>(t, "UpBar");
        B.Script<GetPlayerName>(t, "GetPlayerName");
        CharacterScreen(ui);
        MainScreen(ui);

        OtherScreens(ui);
        SocialScreens(ui);
    }
}
