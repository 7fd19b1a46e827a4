using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// Account and session jobs, run from the start.
public class AccountJobTests
{
    static string LastScene(string output)
    {
        MatchCollection scenes = Regex.Matches(output, "scene: (.*)");
        return scenes[scenes.Count - 1].Groups[1].Value;
    }

    // The accounts the server stand-in keeps in the run's folder.
    static JsonElement[] StoredAccounts(GameRun game)
    {
        string json = File.ReadAllText(Path.Combine(game.Dir, "PersistentData", "KBEServer.json"));
        return JsonDocument.Parse(json).RootElement.GetProperty("Item1").EnumerateArray().ToArray();
    }

    [Fact]
    public void GuestLoginCreatesTheAccountOnceAndStartsANewPlayersTutorial()
    {
        using (GameRun game = new GameRun())
        {
            string output = game.Play("click Btn_other", "show", "wait 0.5", "show", "wait 3", "show");
            Assert.Contains("UILogin/stateText: 正在登录中……", output);
            Assert.Contains("UILogin/stateText: 登录成功", output);
            Assert.Equal("GameScene", LastScene(output));
            JsonElement account = Assert.Single(StoredAccounts(game));
            Assert.Equal(2, account.GetProperty("characters").EnumerateObject().Count());

            Assert.Contains("OnCharacterInfo", output);
            string again = game.Play("click Btn_other", "wait 0.5", "show", "wait 3", "show");
            Assert.Contains("UILogin/stateText: 登录成功", again);
            Assert.DoesNotContain("OnCharacterInfo", again);
            Assert.Equal(account.GetProperty("dbid").GetInt64(), Assert.Single(StoredAccounts(game)).GetProperty("dbid").GetInt64());
        }
    }
}
