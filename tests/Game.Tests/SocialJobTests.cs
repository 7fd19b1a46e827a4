using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KBEServer;
using UnityEngine;
using Xunit;

// Friends, chat, mail and rank jobs, run from the start. The other side of an exchange is a second account
// logged in by the test's own call to the server stand-in, which reaches the game only inside its process: such a test
// plays the run after the account's first one in this process (GameRun.InProcess).
public class SocialJobTests
{
    /// <summary>
    /// Every in-process test uses this entry path: boot, press Btn_other, then wait three seconds
    /// so the lobby is up before the test types its own commands.
    /// </summary>
    static void Lobby()
    {
        Player.Boot();
        GameRun.Typed("click Btn_other", "wait 3");
    }

    // the player's account, made by the first run
    static ServerAccount Me
    {
        // First throws if only Bob and Carl exist. With several other accounts it takes the first
        // in the server's order.
        get { return Server.Accounts.First(a => a.accountName != "Bob" && a.accountName != "Carl"); }
    }

    static RecordingSession Login(string name)
    {
        // The name also serves as the password.
        RecordingSession s = Server.Login(name, name);
        // Sends the chosen name, 1 and three empty strings; later assertions look for Bob's and
        // Carl's names in the UI.
        s.Call("reqUpdatePlayerInfo", name, 1, "", "", "");
        return s;
    }

    // Bob, the player's friend before the player logs in: he asked, the player's account accepted
    static RecordingSession Friend()
    {
        RecordingSession bob = Login("Bob");
        bob.Call("reqFriendAdd", Me.dbid);
        // The player's account logs in straight to the server, not through the game, to accept
        // Bob. It logs out again before the game logs in as the same account.
        RecordingSession me = Server.Login(Me.accountName, Me.password);
        me.Call("reqFriendAccept", bob.account.dbid);
        me.Logout();
        return bob;
    }

    static List<object[]> Received(RecordingSession s, string method)
    {
        // Each recorded call is a method name with its arguments. This keeps only the arguments,
        // in the order they arrived, and gives an empty list when none match.
        return s.Calls.Where(c => c.Key == method).Select(c => c.Value).ToList();
    }

    [Fact]
    public void FriendListShowsTheServersFriendsAndTheirOnlineState()
    {
        GameRun.InLobby<SocialJobTests>(nameof(FriendList));
    }

    static void FriendList()
    {
        // Runs before Lobby, so the friendship already exists when the game logs in and Bob counts
        // as online (1/1).
        RecordingSession bob = Friend();
        Lobby();
        string output = GameRun.Typed("click FriendBtn", "wait 1", "show");
        Assert.Contains("UIScene/Friend/List/Content/friendBarPre(Clone)/nameText: Bob", output);
        Assert.Contains("UIScene/Friend/List/friendOnlineStateText: 1/1", output);
        // After Bob leaves, the counter drops to 0/1, a notice names him, and his chat button can
        // no longer be pressed.
        bob.Logout();
        output = GameRun.Typed("wait 1", "show", "click chatBtn");
        Assert.Contains("UIScene/Friend/List/friendOnlineStateText: 0/1", output);
        Assert.Contains("MsgText: 您的好友<color=#FF6347>Bob</color>已下线", output);
        Assert.Contains("no active button chatBtn", output);
    }

    // a second account (login button btns_1) finds the guest's name and asks to be friends
    [Fact]
    public void SearchingANameAndAddingSendsThatPlayerARequest()
    {
        using (GameRun game = new GameRun())
        {
            // First account, the guest. The second account comes from btns_1 and has no tutorial
            // finished.
            game.Play("click Btn_other", "wait 2");
            game.Play("click btns_1", "wait 2");
            game.FinishTutorial(true);
            game.Play("click Btn_other", "wait 3"); // the lobby names the guest
            // Read from the stored accounts once the guest has reached the lobby.
            string guest = (string)game.Accounts[0]["props"]["name"];
            string output = game.Play("click btns_1", "wait 3", "click FriendBtn", "wait 1", "click panelSwitchBtns_2", "click Add/searchInput/selectionBtn",
                "type " + guest, "wait 0.1", "click searchBtn", "wait 0.5", "show", "click addBtn", "wait 0.5", "show");
            Assert.Contains("UIScene/Friend/Add/resultText: " + guest + "  Lv.1", output);
            Assert.Contains("UIScene/Hint/hintPrefab(Clone): 好友申请已发送！", output);
            // The second account's dbid ends up first in the guest's stored friend requests.
            Assert.Equal((long)game.Accounts[1]["dbid"], (long)game.Accounts[0]["friendRequests"][0]);
        }
    }

    [Fact]
    public void SearchingANameNobodyHasShowsNoResult()
    {
        GameRun.InLobby<SocialJobTests>(nameof(SearchNobody));
    }

    static void SearchNobody()
    {
        // The server holds an account besides the player's, yet the search for Nobody finds no one
        // and addBtn stays inactive.
        Login("Bob");
        Lobby();
        string output = GameRun.Typed("click FriendBtn", "wait 1", "click panelSwitchBtns_2", "click Add/searchInput/selectionBtn", "type Nobody", "wait 0.1", "click searchBtn", "wait 0.5", "show", "click addBtn");
        Assert.Contains("UIScene/Friend/Add/resultText: 未找到该玩家", output);
        Assert.Contains("no active button addBtn", output);
    }

    [Fact]
    public void AcceptingARequestMakesBothFriendsRejectingDoesNot()
    {
        GameRun.InLobby<SocialJobTests>(nameof(AcceptAndReject));
    }

    static void AcceptAndReject()
    {
        // The player is in the lobby before the requests arrive, so they appear as live request
        // hints.
        Lobby();
        RecordingSession bob = Login("Bob"), carl = Login("Carl");
        bob.Call("reqFriendAdd", Me.dbid);
        string output = GameRun.Typed("wait 1", "show", "click acceptBtn", "wait 0.5", "show", "click FriendBtn", "wait 1", "show");
        Assert.Contains("UIScene/ReqHint/reqPre(Clone)/msgText: <color=#FF6347>Bob</color> 请求添加好友", output);
        Assert.Contains("MsgText: 您与 <color=#FF6347>Bob</color> 已成为好友", output);
        Assert.Contains("UIScene/Friend/List/Content/friendBarPre(Clone)/nameText: Bob", output);
        // Both sides hold each other, and Bob is told exactly once.
        Assert.Equal(new[] { bob.account.dbid }, Me.friends);
        Assert.Equal(new[] { Me.dbid }, bob.account.friends);
        Assert.Single(Received(bob, "onFriendListAddResp"));

        carl.Call("reqFriendAdd", Me.dbid);
        // Refusing Carl leaves the friend list as it was. It also leaves the player's stored
        // requests empty, which shows that Bob's accepted request is gone too.
        output = GameRun.Typed("click Friend/closeBtn", "wait 1", "click refuseBtn", "wait 1", "click FriendBtn", "wait 1", "show");
        Assert.DoesNotContain("nameText: Carl", output);
        Assert.Equal(new[] { bob.account.dbid }, Me.friends);
        Assert.Empty(Me.friendRequests);
        Assert.Empty(carl.account.friends);
    }

    [Fact]
    public void GiftThenDeleteAFriend()
    {
        GameRun.InLobby<SocialJobTests>(nameof(GiftAndDelete));
    }

    static void GiftAndDelete()
    {
        RecordingSession bob = Friend();
        Lobby();
        // The second click on giftBtn fails as inactive, so one gift per friend is allowed here;
        // giftTimes is keyed by Bob's dbid.
        string output = GameRun.Typed("click FriendBtn", "wait 1", "click giftBtn", "wait 0.5", "show", "click giftBtn");
        Assert.Contains("UIScene/Hint/hintPrefab(Clone): 已发送好友礼包！", output);
        Assert.Contains("no active button giftBtn", output);
        Assert.Equal(new[] { bob.account.dbid }, Me.giftTimes.Keys);
        output = GameRun.Typed("click deleteBtn", "wait 1", "show");
        Assert.Contains("MsgText: 您与 <color=#FF6347>Bob</color> 已解除好友关系", output);
        // Deleting Bob leaves 0/0 and empties both friend lists. Bob receives exactly one removal
        // notice.
        Assert.Contains("UIScene/Friend/List/friendOnlineStateText: 0/0", output);
        Assert.Empty(Me.friends);
        Assert.Empty(bob.account.friends);
        Assert.Single(Received(bob, "onFriendListRemoveResp"));
    }

    // The server counts a gift to a friend and a ladder game's first place (the player alone finishes, robots fill the game);
    // the promotions 赠送礼包 and 竞技第一 show the counts at the next start, and the reached award is taken.
    [Fact]
    public void GiftsAndLadderFirstPlacesCountedByTheServerShowInThePromotionsAtTheNextStart()
    {
        using (GameRun game = new GameRun())
        {
            game.Play("click Btn_other", "wait 2");
            game.FinishTutorial(true);
            // Gift and ladder game happen in this process; the following Play starts the game
            // again, where the promotions must show the counts.
            game.InProcess<SocialJobTests>(nameof(GiftAndLadderWin));
            string output = game.Play("click Btn_other", "wait 3", "click PromotionBtn", "wait 0.5", "show",
                "click FirstInPVP/barContent/getFirstBarPre(Clone)/getAwardBtn", "wait 0.5", "show");
            Assert.Contains("GiveGiftToFrd/barContent/giveGiftBarPre(Clone)/progressText: 1/5", output);
            Assert.Contains("FirstInPVP/barContent/getFirstBarPre(Clone)/progressText: 1/1", output);
            // The award taken from the ladder bar shows 300 in its first value text.
            Assert.Contains("UIScene/GetAward/valueTexts_0: 300", output);
        }
    }

    static void GiftAndLadderWin()
    {
        Friend();
        Lobby();
        // The player finishes the ladder game alone. The two twelve-second waits cover the race
        // start and its end.
        GameRun.Typed("click FriendBtn", "wait 1", "click giftBtn", "wait 0.5", "click LadderModeBtn", "wait 1", "click enterBtn", "wait 12", "touch Finish", "wait 12");
    }

    [Fact]
    public void WorldAndFriendMessagesReachTheOtherAccountAndShowInTheChatPanel()
    {
        GameRun.InLobby<SocialJobTests>(nameof(Chat));
    }

    static void Chat()
    {
        RecordingSession bob = Friend();
        Lobby();
        GameRun.Typed("click showShowPanelBtn", "wait 1", "click msgInput/selectionBtn", "type 大家好", "wait 0.1", "click sendBtn", "wait 0.5");
        // Bob posts on channel 2, the same channel the player's own world message reaches him on.
        bob.Call("reqSendMessage", 2, 0, "你好");
        GameRun.Typed("click FriendBtn", "wait 1", "click chatBtn", "wait 1", "click msgInput/selectionBtn", "type 一起玩吧", "wait 0.1", "click sendBtn", "wait 0.5");
        bob.Call("reqFriendSendNote", Me.dbid, "好的");
        string output = GameRun.Typed("wait 1", "show");
        string me = Me.name;
        // A world message reaches Bob as channel, then name and dbid joined by a comma, then the
        // text.
        Assert.Equal(new object[] { 2, me + "," + Me.dbid, "大家好" }, Received(bob, "onShowText")[0]);
        // A friend note arrives as a single dictionary whose text key carries the message.
        Assert.Equal("一起玩吧", ((Dictionary<string, object>)Assert.Single(Received(bob, "onFriendRecvNoteResp"))[0])["text"]);
        // The chat text keeps arrival order: world from the player, world from Bob, the player's
        // friend note, then Bob's note.
        Assert.Contains("UIScene/Chat/Control/msgText: " + me + ": 大家好\nBob: 你好\n[好友 Bob] " + me + ": 一起玩吧\n[好友] Bob: 好的\n", output);
    }

    [Fact]
    public void MailListANewMailAndReadingItGrantsItsAttachment()
    {
        GameRun.InLobby<SocialJobTests>(nameof(Mail));
    }

    static void Mail()
    {
        RecordingSession bob = Login("Bob");
        Lobby();
        // Sent after the player is online, so the open mail list shows it as a second bar beside
        // the welcome mail.
        bob.Call("sendMailAll", "奖励", "系统", "送你钻石", "管理员", "{\"2\":50}");
        // MailBar_1, the new mail, is opened and collected first; the welcome mail MailBar_0
        // follows.
        string output = GameRun.Typed("wait 1", "click MailBtn", "wait 1", "click MailBar_1", "show", "click getBtn", "wait 1", "show",
            "click MailBar_0", "click getBtn", "wait 1", "show");
        // the welcome mail every new account gets (ServerData.json), then the one sent while online
        Assert.Contains("UIScene/Mail/Content/MailBar_0/Title: 欢迎", output);
        Assert.Contains("UIScene/Mail/Content/MailBar_1/Title: 奖励", output);
        Assert.Contains("UIScene/Mail/contentText: 送你钻石\n", output);
        Assert.Contains("钻石 x50", output);
        Assert.Contains("UIScene/Mail/Content/MailBar_1/Title: [已读] 奖励", output);
        // Values read after both collections. Me.props confirms the diamond count on the server.
        Assert.Contains("UIScene/UpBar/DiamondText: 150", output);
        Assert.Contains("UIScene/UpBar/CoinText: 2500", output);
        Assert.Equal(150, Me.props["diamond"]);
        // Both stored mails end in state 1 after being read.
        Assert.Equal(new object[] { 1, 1 }, Me.mails.Select(m => m["state"]));
    }

    [Fact]
    public void RankListsShowTheServersAccountsAndThePlayersOwnRank()
    {
        using (GameRun game = new GameRun())
        {
            // The btns_1 account is made first and becomes Accounts[0]; the guest is Accounts[1]
            // and is the player here.
            game.Play("click btns_1", "wait 2");
            game.Play("click Btn_other", "wait 2");
            game.FinishTutorial(true);
            // The other account logs in again before the guest opens the rank panel.
            game.Play("click btns_1", "wait 3");
            string output = game.Play("click Btn_other", "wait 3", "click RankBtn", "wait 2", "show",
                "click lastWeekRankBtn", "click windowPanels_0/scoll/closeBtn", "click friendMainRankBtn", "wait 1", "show");
            string other = (string)game.Accounts[0]["props"]["name"], me = (string)game.Accounts[1]["props"]["name"];
            string list = "UIScene/Sences_8/Rank/rankPanels_";
            Assert.Contains(list + "0/scoll/contentContainer/RankBar_0/nameText: " + other, output);
            Assert.Contains(list + "0/scoll/contentContainer/RankBar_1/nameText: " + me, output);
            // On list 0 the other account is first and the guest second, so the guest's own rank
            // reads 2.
            Assert.Contains("UIScene/Sences_8/Rank/curRankText: 2", output);
            Assert.Contains("UIScene/Sences_8/Rank/LastWeekRank/lastWeekRankText: 无", output);
            // Every click in the sequence found an active button.
            Assert.DoesNotContain("no active button", output);
            Assert.Contains(list + "2/scoll/contentContainer/RankBar_0/nameText: " + me, output);
            // The friend list (panel 2) holds only the guest, as the two accounts are not friends.
            Assert.DoesNotContain(list + "2/scoll/contentContainer/RankBar_1/", output);
        }
    }
}
