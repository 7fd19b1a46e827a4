// The start: UIScene's room (7) and rank (8) screens and the overlay panels (friends, mail, promotions, notices, hints…) and the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    /// <summary>
    /// Runs last in UIScene, so it relies on the UpBar already built there. Rank bar and notice
    /// templates are put under template holders that were created earlier, beside the room's
    /// count-down effect template and the promotion button template.
    /// </summary>
    static void SocialScreens(UISceneManager ui)
    {
        Transform t = ui.transform;
        UpBarManager upBar = ui.GetComponentInChildren<UpBarManager>();
        // Manual goes under the up bar's currencyBar.
        B.Script<ManualManager>(upBar.currencyBar, "Manual");
        B.Script<NetworkConnection>(t, "NetworkConnection").HintObj.SetActive(false); // the waiting hint of the rank and ladder requests

        // room (7): the four seats, the 3-D camera, the room players (a character with its LWF parts)
        RoomControl room = B.Script<RoomControl>(ui.Sences[7], "Room");
        B.Kids(room.cancelMatchBtn, "CDSprite:tk2dClippedSprite");
        // pre is the parent of the count-down effect template; SocialRankList puts each list's bar
        // template under it.
        Transform pre = room.countDownEffectPre.transform.parent;
        RoomPlayerManager players = B.Add<RoomPlayerManager>(ui.Sences[7], "RoomPlayers");
        B.Array(players, "roomPlayerPos", 4);
        B.Array(players, "lightParticles", 4);
        // The seats come from the roomPlayerPos array sized two lines up, so that call has to come
        // before this loop.
        foreach (Transform seat in players.roomPlayerPos)
        {
            B.Kids(seat, "BG:tk2dSprite");
        }
        B.Fill(players, 0);
        // player is the room player template that B.Fill(players, 0) left in roomPlayerPrefab.
        RoomPlayerObj player = players.roomPlayerPrefab;
        player.kickFriendBtn.gameObject.AddComponent<BoxCollider>();
        B.Kids(player.kickFriendBtn, "Sprite:tk2dSprite");
        player.roleObj.gameObject.AddComponent<tk2dUIItem>(); // a tap on a room player plays an animation for the whole room
        B.Kids(player.roleObj, "Shadow:MeshRenderer", "BodyAnimatedLWFSprite:LWFPlayerAnimatedSprite:CharacterBodySprite:MeshRenderer",
            "HeadAnimatedLWFSprite:LWFPlayerAnimatedSprite:CharacterHeadSprite:MeshRenderer", "FaceAnimatedLWFSprite:LWFPlayerAnimatedSprite:CharacterFaceSprite:MeshRenderer",
            "HatAnimatedLwfSprite:LWFPlayerAnimatedSprite:CharacterHatSprite:MeshRenderer");
        // The 3-D camera control gets a ClickArea child with a MeshRenderer and a BoxCollider.
        B.Kids(B.Script<Camera3DCtrl>(ui.Sences[7], "Camera3D"), "ClickArea:MeshRenderer:BoxCollider");

        // rank (8): player/friend ladder and weekly lists, last week's lists and the award lists
        RankManager rank = B.Add<RankManager>(ui.Sences[8], "Rank");
        // lastWeekRankText is set by hand before B.Fill(rank, 0).
        rank.lastWeekRankText = B.Add<TextMesh>(rank.transform, "LastWeekRank/lastWeekRankText");
        rank.rankPanels = new RankScollBase[4];
        for (int i = 0; i < 4; i++)
        {
            // The literal 0 converts implicitly to RankType, so all four player lists take the
            // enum's zero value. Only rankPanels_0 (i == 0) starts with its scroll area shown.
            rank.rankPanels[i] = SocialRankList<GradeRankScroll, GradeRankBar>(rank, pre, "rankPanels_" + i, 0, i == 0);
        }
        // Window 0 shows last week's ladder and window 1 last week's weekly list, both with
        // GradeRankBar templates. Windows 2 and 3 use RankAwardBar for the two award lists, and
        // all four start hidden.
        rank.windowPanels = new RankScollBase[] {
            SocialRankList<WindowRankScroll, GradeRankBar>(rank, pre, "windowPanels_0", RankType.lastWeekPlayerLadder, false),
            SocialRankList<WindowRankScroll, GradeRankBar>(rank, pre, "windowPanels_1", RankType.lastWeekPlayerWeekly, false),
            SocialRankList<WindowRankScroll, RankAwardBar>(rank, pre, "windowPanels_2", RankType.PlayerLadderAward, false),
            SocialRankList<WindowRankScroll, RankAwardBar>(rank, pre, "windowPanels_3", RankType.PlayerWeeklyAward, false) };
        // rank is filled only after both panel arrays are assigned.
        B.Fill(rank, 0);
        RankBtnControl rankBtns = B.Add<RankBtnControl>(ui.Sences[8], "RankBtns");
        B.Array(rankBtns, "playerRankBtns", 2);
        B.Array(rankBtns, "friendRankBtns", 2);
        B.Fill(rankBtns, 0);
        B.Kids(rankBtns, "playerMainRankBtn:tk2dSprite", "friendMainRankBtn:tk2dSprite");
        for (int i = 0; i < 2; i++)
        {
            // For i = 0 and 1, each player button goes under PlayerBtnPanel in
            // playerRankBtnContent, and each friend button under FriendBtnPanel in
            // friendRankBtnContent.
            rankBtns.playerRankBtns[i].transform.parent = B.Child(rankBtns.playerRankBtnContent, "PlayerBtnPanel").transform;
            rankBtns.friendRankBtns[i].transform.parent = B.Child(rankBtns.friendRankBtnContent, "FriendBtnPanel").transform;
        }

        // ladder options
        PVPOptionItem option = B.Script<PVPOptionMgr>(t, "PVPOption").optionItemPre;
        // Each of the three award bars on the option template gets a BG, a price sprite and a
        // value text.
        B.Array(option, "awardBars", 3);
        foreach (Transform bar in option.awardBars)
        {
            B.Kids(bar, "BG:tk2dSprite", "PriceSprite:tk2dSprite", "ValueText:tk2dTextMesh");
        }
        B.Kids(option.enterBtn, "BG:tk2dSprite", "PriceSprite:tk2dSprite", "NameSprite:tk2dSprite", "Shuxian:tk2dSprite", "PriceText:tk2dTextMesh");

        // friends: the list (with invites), the applications and the search (its add button shown with a result), one panel each
        FriendPanelControl friend = B.Add<FriendPanelControl>(t, "Friend");
        FriendManager friends = B.Script<FriendManager>(friend.transform, "List");
        FriendApplyManager apply = B.Script<FriendApplyManager>(friend.transform, "Apply");
        FriendAddManager add = B.Script<FriendAddManager>(friend.transform, "Add");
        add.addBtn.gameObject.SetActive(false);
        // The panel order is list, applications, search, and the three switch buttons made next
        // are the same count.
        friend.panels = new Transform[] { friends.transform, apply.transform, add.transform };
        B.Array(friend, "panelSwitchBtns", 3);
        foreach (tk2dUIItem btn in friend.panelSwitchBtns)
        {
            B.Kids(btn, "BG:tk2dSprite", "Sprite:tk2dSprite");
        }
        B.Fill(friend, 0);
        B.Kids(friends.inviteAllBtn, "Sprite:tk2dSprite");
        // Two NewMsgHintDot hints on the applications panel: its own and the main menu's.
        B.Kids(apply, "newApplyHint:NewMsgHintDot", "newApplyHint_MainMenu:NewMsgHintDot");

        MailManager mail = B.Script<MailManager>(t, "Mail");
        // The mail bar template gets Title and Sender texts.
        B.Kids(mail.mailBarPre, "Title:TextMesh", "Sender:TextMesh");

        // promotions: a button per running activity and the panel of its type (PrmType), one per type
        PromotionManager prm = B.Script<PromotionManager>(t, "Promotion");
        prm.prmBtnPre.gameObject.AddComponent<tk2dSprite>();
        B.Kids(prm.prmBtnPre, "Name:TextMesh", "NewHint:tk2dSprite");
        Transform panel = prm.panel.transform;
        PrmSignIn signIn = B.Script<PrmSignIn>(panel, "SignIn");
        B.Kids(signIn, "selectCircle:tk2dSprite", "reSignPanel/Info/PayTypeSprite:tk2dSprite", "reSignPanel/Info/PayTypeSprite/PayValueText:TextMesh",
            "reSignPanel/Info/ReSignTextSprite/ReSignText:TextMesh");
        // Both confirm and cancel move under reSignPanel, so hiding reSignPanel on the next line
        // hides them too.
        signIn.reSignPanelConfirmBtn.transform.parent = signIn.reSignPanelCancelBtn.transform.parent = signIn.reSignPanel;
        signIn.reSignPanel.gameObject.SetActive(false); // opened by reSignInBtn
        foreach (tk2dUIItem btn in new[] { signIn.getSignInAwardBtn, signIn.reSignInBtn })
        {
            B.Kids(btn, "TextSprite:tk2dSprite");
            btn.gameObject.AddComponent<tk2dSprite>();
        }
        PrmFreshmanLogin login = B.Script<PrmFreshmanLogin>(panel, "FreshmanLogin");
        PrmBuyDiamond buy = B.Script<PrmBuyDiamond>(panel, "BuyDiamond");
        PrmGiveGiftToFrd gift = B.Script<PrmGiveGiftToFrd>(panel, "GiveGiftToFrd");
        PrmPayDiamond pay = B.Script<PrmPayDiamond>(panel, "PayDiamond");
        PrmFirstInPVP first = B.Script<PrmFirstInPVP>(panel, "FirstInPVP");
        // Six panels in the order sign-in, freshman login, buy diamond, gift, pay diamond, first
        // PVP.
        prm.prmPanels = new Promotion[] { signIn, login, buy, gift, pay, first };
        // Only the five task-bar panels, every one except sign-in, get three award sprites and
        // three award texts on their bar template.
        foreach (PrmTaskBarMod bar in new PrmTaskBarMod[] { login.loginBarPre, buy.buyDiamondBarPre, gift.giveGiftBarPre, pay.payDiamondBarPre, first.getFirstBarPre })
        {
            B.Array(bar, "awardSprites", 3);
            B.Array(bar, "awardNumTexts", 3);
        }

        // chat: the latest message bar, the sliding chat panel, quick chat
        B.Script<ChatMsgPanel>(t, "ChatMsg");
        B.Script<ChatPanelManager>(t, "Chat");
        // The chat panel's close button gets a BoxCollider.
        B.Script<PanelOnOffMove>(t, "Chat").closePanelBtn.gameObject.AddComponent<BoxCollider>();
        B.Script<ChatControl>(t, "Chat/Control");
        QuickChatControl quick = B.Add<QuickChatControl>(t, "Chat/QuickChat");
        // Sized from QuickChatControl.quickWordStr.Length, so there is one button per quick word
        // and a longer word list means more buttons.
        B.Array(quick, "quickWordBtns", QuickChatControl.quickWordStr.Length);
        B.Array(quick, "quickImgBtns", 6);
        B.Fill(quick, 0);

        NoticeManager notice = B.Add<NoticeManager>(t, "Notice");
        // The notice panel template goes beside prmBtnPre under its parent, and is set before
        // B.Fill(notice, 0).
        notice.noticePres = B.Script<NoticeObj>(prm.prmBtnPre.transform.parent, "noticePres"); // the panel of a notice
        B.Fill(notice, 0);
        notice.noticeBtnPre.gameObject.AddComponent<tk2dSprite>();
        B.Kids(notice.noticeBtnPre, "Name:tk2dSprite", "Sprite:tk2dSprite");
        AnnouncementManager anno = B.Add<AnnouncementManager>(t, "Announcement");
        // ItemNum is set to 6 before B.Fill(anno, 0).
        anno.ItemNum = 6;
        B.Fill(anno, 0);
        AnnouncementScrollView annoScroll = B.Add<AnnouncementScrollView>(anno.transform, "ScrollView");
        // anno.Content is read only after B.Fill(anno, 0), and the scroll view is filled only
        // after Content is set.
        annoScroll.Content = anno.Content;
        B.Fill(annoScroll, 0);
        B.Kids(annoScroll, "ClickArea:BoxCollider");
        LuckyDrawManager lucky = B.Script<LuckyDrawManager>(t, "LuckyDraw");
        B.Kids(lucky.itemPre, "Sprite:tk2dSprite", "Value:tk2dTextMesh");
        // The award panel gets higher and normal award children.
        B.Kids(lucky.awardPanel, "HigherAwardPanel", "NormalAwardPanel");
        lucky.awardPanel.gameObject.SetActive(false); // opened by AwardListBtn

        // the first-visit guide: its panel "Guide" (with the mask) is shown while the guide runs
        UIGuideControl guide = B.Add<UIGuideControl>(t, "Guide");
        // The "Guide" child is made first, so the "Guide/Mask" path on the next line lands inside
        // GuidePanel.
        guide.GuidePanel = B.Child(guide.transform, "Guide");
        B.Kids(guide, "Guide/Mask", "persion:tk2dSprite", "DialogPanel:tk2dSprite", "DialogPanel/word:TextMesh", "DialogPanel/Arrow:tk2dSprite", "Hand:tk2dSprite", "DialogBtn:BoxCollider");
        B.Fill(guide, 0);
        // TargetBtn moves under GuidePanel, so it hides when the panel is set inactive on the next
        // line.
        guide.TargetBtn.transform.parent = guide.GuidePanel.transform;
        guide.GuidePanel.SetActive(false);

        GetAwardManager award = B.Script<GetAwardManager>(t, "GetAward");
        B.Array(award, "awardSprites", 4);
        B.Array(award, "valueTexts", 4);
        // The hint template gets a TextMesh.
        B.Script<UIHintManager>(t, "Hint").hintPrefab.gameObject.AddComponent<TextMesh>();
        B.Kids(B.Script<MsgHintManager>(t, "MsgHint").msgPre, "BG:tk2dSlicedSprite", "MsgText:TextMesh");
        B.Script<ReqHintManager>(t, "ReqHint");
    }

    /// <summary>A rank list of type TS showing bars of type TB in its scroll area, which is shown while the list is chosen.</summary>
    static RankScollBase SocialRankList<TS, TB>(RankManager rank, Transform pre, string name, RankType type, bool shown) where TS : RankScollBase where TB : RankBar
    {
        // The list object is named after name under the rank manager, and its rankType is set
        // straight from type.
        TS list = B.Add<TS>(rank.transform, name);
        list.rankType = type;
        list.scoll = B.Script<UIScrollableArea_zh>(list.transform, "scoll");
        // barContent is the scroll area's contentContainer, so the bars appear inside the scroll.
        list.barContent = list.scoll.contentContainer;
        // Only WindowRankScroll lists get a close button, and it is placed under their scroll
        // area.
        if (list is WindowRankScroll)
        {
            (list as WindowRankScroll).closeBtn = B.Add<tk2dUIItem>(list.scoll.transform, "closeBtn");
        }
        // The bar template is named name + "_Bar" under pre; for example, windowPanels_2 gets
        // windowPanels_2_Bar of type RankAwardBar.
        list.rankBarPre = B.Script<TB>(pre, name + "_Bar");
        B.Kids(list.rankBarPre, "BG:tk2dSprite");
        B.Fill(list, 0);
        // Only the scroll area is shown or hidden; the list's own object stays active.
        list.scoll.gameObject.SetActive(shown);
        return list;
    }
}
