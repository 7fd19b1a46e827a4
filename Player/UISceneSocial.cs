// The start: UIScene's room (7) and rank (8) screens and the overlay panels (friends, mail, promotions, notices, hints…) and the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    static void SocialScreens(UISceneManager ui)
    {
        Transform t = ui.transform;
        B.Script<RoomControl>(ui.Sences[7], "Room");
        B.Script<RoomPlayerManager>(ui.Sences[7], "RoomPlayers");
        B.Script<Camera3DCtrl>(ui.Sences[7], "Camera3D");
        B.Script<RankManager>(ui.Sences[8], "Rank");
        B.Script<RankBtnControl>(ui.Sences[8], "RankBtns");

        B.Script<PVPOptionMgr>(t, "PVPOption");
        B.Script<FriendPanelControl>(t, "Friend");
        B.Script<FriendManager>(t, "Friend/List");
        B.Script<FriendApplyManager>(t, "Friend/Apply");
        B.Script<MailManager>(t, "Mail");
        B.Script<PromotionManager>(t, "Promotion");
        B.Script<PrmSignIn>(t, "Promotion/SignIn");
        B.Script<ChatMsgPanel>(t, "ChatMsg");
        B.Script<NoticeManager>(t, "Notice");
        B.Script<AnnouncementManager>(t, "Announcement");
        B.Script<LuckyDrawManager>(t, "LuckyDraw");
        B.Script<UIGuideControl>(t, "Guide");
        B.Script<GetAwardManager>(t, "GetAward");
        B.Script<UIHintManager>(t, "Hint");
        B.Script<MsgHintManager>(t, "MsgHint");
        B.Script<ReqHintManager>(t, "ReqHint");
        B.Script<ManualManager>(t, "Manual");
    }
}
