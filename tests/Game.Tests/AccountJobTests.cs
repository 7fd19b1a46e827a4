using System.Text.RegularExpressions;
using Xunit;

// Account and session jobs, run from the start.
public class AccountJobTests
{
    [Fact]
    public void GuestLoginCreatesTheAccountAndStartsANewPlayersTutorial()
    {
        using (GameRun game = new GameRun())
        {
            string output = game.Play("click Btn_other", "show", "wait 0.5", "show", "wait 3", "show");
            Assert.Contains("UILogin/stateText: 正在登录中……", output);
            Assert.Contains("UILogin/stateText: 登录成功", output);
            MatchCollection scenes = Regex.Matches(output, "scene: (.*)");
            Assert.Equal("GameScene", scenes[scenes.Count - 1].Groups[1].Value);
        }
    }
}
