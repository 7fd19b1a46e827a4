using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Account and session jobs, run from the start.
public class AccountJobTests
{
    /// <summary>
    /// Returns the scene named by the last "scene: " line; with no such line, Count - 1 is -1 and
    /// the indexer throws.
    /// </summary>
    static string LastScene(string output)
    {
        // The dot does not match a newline, so the capture ends at the end of the scene line.
        MatchCollection scenes = Regex.Matches(output, "scene: (.*)");
        return scenes[scenes.Count - 1].Groups[1].Value;
    }

    // The accounts the server stand-in keeps in the run's folder.
    static JsonElement[] StoredAccounts(GameRun game)
    {
        // Reads the store file directly, so the test sees exactly what was written to disk; the
        // accounts are the array under the root's Item1 property.
        string json = File.ReadAllText(Path.Combine(game.Dir, "PersistentData", "KBEServer.json"));
        return JsonDocument.Parse(json).RootElement.GetProperty("Item1").EnumerateArray().ToArray();
    }

    // A guest whose tutorial and guide are done (stored as the tutorial's end leaves it, shorter than racing it), then these lines in the lobby.
    static string InLobby(GameRun game, params string[] lines)
    {
        // The first login puts the guest into its first scene, FinishTutorial(true) then marks the
        // tutorial done in the store, and the second login starts in the lobby; only the second
        // Play's output is returned.
        game.Play("click Btn_other", "wait 2");
        game.FinishTutorial(true);
        return game.Play(new[] { "click Btn_other", "wait 3" }.Concat(lines).ToArray());
    }

    [Fact]
    public void GuestLoginCreatesTheAccountOnceAndStartsANewPlayersTutorial()
    {
        using (GameRun game = new GameRun())
        {
            // The first show comes right after the click, while logging in is still under way; the
            // last comes 3.5 s later, after the scene has loaded.
            string output = game.Play("click Btn_other", "show", "wait 0.5", "show", "wait 3", "show");
            Assert.Contains("UILogin/stateText: 正在登录中……", output);
            Assert.Contains("UILogin/stateText: 登录成功", output);
            Assert.Equal("GameScene", LastScene(output));
            Assert.DoesNotContain("Exception", output);
            // A first guest login stores exactly one account, already holding two characters.
            JsonElement account = Assert.Single(StoredAccounts(game));
            Assert.Equal(2, account.GetProperty("characters").EnumerateObject().Count());

            // The first login prints OnCharacterInfo and the second does not, and the store still
            // holds one account with the same dbid, so a repeat guest login reuses that account.
            Assert.Contains("OnCharacterInfo", output);
            string again = game.Play("click Btn_other", "wait 0.5", "show", "wait 3", "show");
            Assert.Contains("UILogin/stateText: 登录成功", again);
            Assert.DoesNotContain("OnCharacterInfo", again);
            Assert.Equal(account.GetProperty("dbid").GetInt64(), Assert.Single(StoredAccounts(game)).GetProperty("dbid").GetInt64());
        }
    }

    [Fact]
    public void TestAccountLoginUsesThatNameAndFindsTheSameAccountAgain()
    {
        using (GameRun game = new GameRun())
        {
            // btns_2 logs in under a fixed test name, stored as both account name and password.
            string output = game.Play("click btns_2", "wait 0.5", "show");
            Assert.Contains("UILogin/stateText: 登录成功", output);
            JsonNode account = Assert.Single(game.Accounts);
            Assert.Equal("March", (string)account["accountName"]);
            Assert.Equal("March", (string)account["password"]);

            string again = game.Play("click btns_2", "wait 0.5", "show");
            Assert.Contains("UILogin/stateText: 登录成功", again);
            Assert.DoesNotContain("OnCharacterInfo", again);
            // The second login finds the stored account again, keeping its dbid and adding none.
            Assert.Equal((long)account["dbid"], (long)Assert.Single(game.Accounts)["dbid"]);
        }
    }

    [Fact]
    public void ChannelLoginSignsInThroughTheSdkAsItsUser()
    {
        using (GameRun game = new GameRun())
        {
            string output = game.Play("click Btn_qudao", "wait 0.5", "show", "wait 3", "show");
            Assert.Contains("UILogin/stateText: 登录成功", output);
            Assert.Equal("GameScene", LastScene(output));
            // The channel login's account name is the local user name followed by "@" and more
            // text.
            Assert.StartsWith(Environment.UserName + "@", (string)Assert.Single(game.Accounts)["accountName"]);
        }
    }

    [Fact]
    public void AGuestsFirstLobbyVisitNamesThePlayer()
    {
        using (GameRun game = new GameRun())
        {
            string output = InLobby(game, "show");
            JsonNode account = Assert.Single(game.Accounts);
            // The expected name is the fixed prefix followed by the dbid passed through
            // SymmetricMethod.EncryptID, so it differs for each stored account.
            string name = "游客" + SymmetricMethod.EncryptID((long)account["dbid"]);
            Assert.Contains("UIScene/UpBar/PlayerNameText: " + name, output);
            Assert.Equal(name, (string)account["props"]["name"]);
            Assert.Equal("未知", (string)account["city"]);
        }
    }

    // The server closes the logged-out session: the client's onDisableConnect drops KBEMgr's player, so the next
    // login in the same run talks to the server as the new entity (the lobby's rank list is the server's answer).
    // Each login builds the account's data afresh: the guest (1234 gold, its second level open), a new account, the guest again.
    [Fact]
    public void LogOutReturnsToTheLoginScreenAndTheNextLoginIsANewSession()
    {
        using (GameRun game = new GameRun())
        {
            game.Play("click Btn_other", "wait 2");
            game.FinishTutorial(true);
            game.SetProp("gold", 1234);
            game.EditAccounts(a => a["missions"]["1"] = "1,0");
            // Opens the second easy level from the lobby and shows it, then logs out through the
            // settings panel and shows the login screen.
            string[] levelThenLogOut = { "key A", "wait 0.5", "click Difficult_0_Level_1/levelButton", "show", "click SettingBtn", "wait 1", "click LogOutBtn", "wait 1", "show" };
            // Three logins in one run: the guest, then the btns_1 account, whose first race is
            // ended by touching Finish before returning to the menu, then the guest again; each
            // lobby visit tries the same level.
            string output = game.Play(new[] { "click Btn_other", "wait 3" }.Concat(levelThenLogOut)
                .Concat(new[] { "click btns_1", "wait 5", "touch Finish", "wait 8", "click backMenuBtn", "wait 3" }).Concat(levelThenLogOut)
                .Concat(new[] { "click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_1/levelButton", "show" }).ToArray());
            // Splitting on "scene: " makes shows[i] the text from the i-th scene line to the next,
            // so shows[1] to shows[5] match the five shows in order.
            string[] shows = output.Split("scene: ");
            Assert.Equal(new[] { "UIScene", "LoginScene", "UIScene", "LoginScene", "UIScene" }, Regex.Matches(output, "scene: (.*)").Select(m => m.Groups[1].Value));
            Assert.Contains("UILogin/btnContent/btns_0/Text: January", shows[2]);
            foreach (int i in new[] { 1, 5 })
            {
                Assert.Contains("UIScene/UpBar/CoinText: 1234", shows[i]);
                // The guest's stored gold and open second level come back after logging out and in
                // again.
                Assert.Contains("UIScene/Sences_5/Chapter/SelectInfo: 简单模式第 2 关", shows[i]);
            }
            // The new account starts with 2000 gold instead of the guest's 1234.
            Assert.Contains("UIScene/UpBar/CoinText: 2000", shows[3]);
            // The click made in the btns_1 account's lobby falls before the third scene line, so
            // it lands in shows[2]; the level's button is inactive there because that account has
            // only its first level open.
            Assert.Contains("no active button Difficult_0_Level_1/levelButton", shows[2]);
            Assert.DoesNotContain("server: refused", output);
            Assert.DoesNotContain("Exception", output);
            Assert.Matches("RankBar_0/nameText: 游客", shows[5]);
            // The store holds the guest's missions, set to "1,0" above, and the new account's
            // "0,0".
            Assert.Equal(new[] { "1,0", "0,0" }, game.Accounts.Select(a => (string)a["missions"]["1"]));
        }
    }

    [Fact]
    public void DeleteDataClearsTheAccountAndQuitsAndTheNextLoginSeedsANewPlayer()
    {
        using (GameRun game = new GameRun())
        {
            // After Delete Data the game quits, so no scene line is printed.
            string output = InLobby(game, "click SettingBtn", "wait 1", "click DeleteDataBtn", "wait 1", "show");
            Assert.DoesNotContain("scene:", output);
            JsonNode account = Assert.Single(game.Accounts);
            Assert.Empty(account["characters"].AsObject());
            Assert.Equal("", (string)account["props"]["name"]);
            // Each prop is stored as an array whose element 1 holds the value; gold and diamond go
            // back to 2000 and 100.
            Assert.Equal("2000", (string)account["props"]["gold"][1]);
            Assert.Equal("100", (string)account["props"]["diamond"][1]);
            Assert.Equal("欢迎", (string)account["mails"].AsArray().Last()["title"]); // a second welcome mail beside the first
            Assert.Equal(2, account["mails"].AsArray().Count);

            string again = game.Play("click Btn_other", "wait 3", "show");
            // The cleared account gets characters again on the next login and starts in the new
            // player's scene, yet keeps its dbid.
            Assert.Contains("OnCharacterInfo", again);
            Assert.Equal("GameScene", LastScene(again));
            Assert.Equal((long)account["dbid"], (long)Assert.Single(game.Accounts)["dbid"]);
        }
    }

    [Fact]
    public void EscQuitsFromTheLoginScreenAndFromTheLobby()
    {
        using (GameRun game = new GameRun())
        {
            // Escape on the login screen quits, so the later click logs no one in and no store
            // file is written.
            string output = game.Play("key Escape", "show", "click Btn_other");
            Assert.Contains("OnApplicationQuit", output);
            Assert.DoesNotContain("scene:", output);
            Assert.False(File.Exists(Path.Combine(game.Dir, "PersistentData", "KBEServer.json")));

            // The same run can still log in afterwards; Escape in the lobby quits before a second
            // scene is shown.
            string lobby = InLobby(game, "show", "key Escape", "show");
            Assert.Equal("UIScene", Assert.Single(Regex.Matches(lobby, "scene: (.*)")).Groups[1].Value);
            Assert.Contains("OnApplicationQuit", lobby);
        }
    }

    // The server refuses a login whose password does not match the stored account's (here changed at the server).
    [Fact]
    public void ARefusedLoginShowsTheFailureAndBringsTheButtonsBack()
    {
        using (GameRun game = new GameRun())
        {
            game.Play("click btns_0", "wait 0.5");
            string store = Path.Combine(game.Dir, "PersistentData", "KBEServer.json");
            JsonNode root = JsonNode.Parse(File.ReadAllText(store));
            // Item1[0] is the account btns_0 created in the first Play, the only one in the store.
            root["Item1"][0]["password"] = "changed";
            File.WriteAllText(store, root.ToJsonString());

            string output = game.Play("click btns_0", "wait 1", "show");
            Assert.Contains("UILogin/stateText: 登录失败", output);
            Assert.Contains("UILogin/btnContent/btns_0/Text: January", output);
            // The failed login leaves the game on the login screen, with the button texts shown
            // again.
            Assert.Equal("LoginScene", LastScene(output));
        }
    }

    [Fact]
    public void ComingBackFromTheBackgroundAfterFiveMinutesLogsOut()
    {
        // The steps run in AwayFromTheGame, which calls the game's Player, Engine and PlayerPrefs
        // directly rather than only reading Play's output.
        GameRun.InLobby<AccountJobTests>(nameof(AwayFromTheGame));
    }

    static void AwayFromTheGame()
    {
        Player.Boot();
        // A two-second pause does not log out: the last show still finds the lobby.
        Assert.Equal("UIScene", LastScene(GameRun.Typed("click Btn_other", "wait 3", "pause 2", "wait 1", "show")));
        UnityEngine.Engine.Pause(true);
        // five minutes in the background: the pause time the game stored, set back by the test
        UnityEngine.PlayerPrefs.SetInt("applicationPauseTime", UnityEngine.PlayerPrefs.GetInt("applicationPauseTime") - 300);
        // Resuming with the stored pause time 300 s earlier makes the game count five minutes
        // away, since the test waited no such time.
        UnityEngine.Engine.Pause(false);
        Assert.Equal("LoginScene", LastScene(GameRun.Typed("wait 2", "show")));
        Assert.False(KBEServer.Server.Accounts.Single().online);
    }
}
