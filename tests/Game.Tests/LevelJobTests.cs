using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// PVE levels, the race and the tutorial (issue 16), run from the start. The race cannot reach its finish on the
// engine stand-in (no physics: no ground contact, no trigger callbacks), so the results (J26) and the ways back to
// the lobby that appear only at the end (J27) have no test; see the note.
public class LevelJobTests
{
    static string LastScene(string output)
    {
        MatchCollection scenes = Regex.Matches(output, "scene: (.*)");
        return scenes[scenes.Count - 1].Groups[1].Value;
    }

    // A guest account made by a first run, its tutorial (and the lobby guide unless asked) marked done.
    static GameRun Lobby(bool guideDone = true)
    {
        GameRun game = new GameRun();
        game.Play("click Btn_other", "wait 2");
        game.FinishTutorial(guideDone);
        return game;
    }

    static int Energy(GameRun game)
    {
        return int.Parse((string)game.Accounts[0]["props"]["energy"][1]);
    }

    static string PrefsFile(GameRun game)
    {
        return Path.Combine(game.Dir, "PersistentData", "PlayerPrefs.json");
    }

    [Fact]
    public void QuickLevelModeChargesEnergyAndLoadsTheForestLevel()
    {
        using (GameRun game = Lobby())
        {
            string output = game.Play("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2", "show");
            Assert.Equal("GameScene", LastScene(output));
            Assert.Equal(57, Energy(game));
            // the check-point table's tasks of Common level index 1
            Assert.Contains("UI/Task/TaskProgress_1/TaskProgressTexts_1: 单局花费不超过 120 秒", output);
        }
    }

    [Fact]
    public void ChoosingALevelOpensTheLevelReadyScreenOnlyForAnUnlockedLevel()
    {
        using (GameRun game = Lobby())
        {
            // screen 5 opens only on LuckyDrawManager's debug key A
            string output = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_1/levelButton", "show",
                "click Difficult_0_Level_0/levelButton", "wait 0.5", "show");
            Assert.Contains("no active button Difficult_0_Level_1/levelButton", output);
            Assert.Contains("UIScene/Sences_5/Chapter/SelectInfo: \n", output);
            Assert.Contains("UIScene/Sences_5/Chapter/SelectInfo: 简单模式第 1 关,排名赛", output);
            Assert.Contains("UIScene/UpBar/SceneNameText: 关卡准备", output);
            Assert.Contains("UIScene/Sences_6/LevelReady/LevelNameText: 1. 寻觅", output);
            Assert.Contains("UIScene/Sences_6/LevelReady/taskTexts_1: 单局获得3颗星星", output);
        }
    }

    [Fact]
    public void TheChosenChapterAndDifficultySurviveARestart()
    {
        using (GameRun game = Lobby())
        {
            string first = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click ModeBtn_1", "click BothArrowBtns_1", "wait 0.5", "show");
            Assert.Contains("UIScene/Sences_5/Chapter/chapterNumText: 第 2 章", first);
            string again = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "show");
            Assert.Contains("UIScene/Sences_5/Chapter/chapterNumText: 第 2 章", again);
            Assert.Equal("i1", (string)JsonNode.Parse(File.ReadAllText(PrefsFile(game)))["ChapterLevel_CurrentDifficultyType"]);
        }
    }

    [Fact]
    public void StartingALevelChargesEnergyAndLoadsTheRace()
    {
        using (GameRun game = Lobby())
        {
            string output = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_0/levelButton", "wait 0.5",
                "click StartBtn", "wait 2", "show");
            Assert.Equal("GameScene", LastScene(output));
            Assert.Equal(57, Energy(game));
            Assert.Contains("UI/Task/TaskProgress_2/TaskProgressTexts_2: 单局使用技能 1 次", output);
        }
    }

    [Fact]
    public void StartingALevelWithoutEnoughEnergyIsRefused()
    {
        using (GameRun game = Lobby())
        {
            // the device's energy clock as ManualManager leaves it after spending 59 of 60: full again in 59 × 3 minutes
            File.WriteAllText(PrefsFile(game), new JsonObject { ["svrTimeStamp"] = "i" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 59 * 180) }.ToJsonString());
            string output = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_0/levelButton", "wait 0.5",
                "click StartBtn", "wait 2", "show");
            Assert.Equal("UIScene", LastScene(output));
            Assert.Contains("UIScene/UpBar/currencyBar/Manual/ManualText: 1/60", output);
            Assert.Contains("UIScene/Confirm/windows_2/InfoText:  体力不足！", output);
            Assert.Equal(1, Energy(game));
        }
    }

    [Fact]
    public void TheRacePlacesThePlayerAndTheComputerRacersAndStartsOnATap()
    {
        using (GameRun game = Lobby())
        {
            string output = game.Play("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2", "show",
                "click AnyClickToStart", "wait 3", "show", "click JumpBtn", "wait 0.5");
            string name = (string)game.Accounts[0]["props"]["name"];
            string[] shows = output.Split("scene: ");
            Assert.Contains("UI/Task/AnyClickToStart/ClickText", shows[shows.Length - 2]);
            Assert.Contains("UI/Rank/roleNameTexts_0: " + name, shows[shows.Length - 1]);
            Assert.Contains("UI/Rank/roleNameTexts_3: 土著3号", shows[shows.Length - 1]);
            Assert.DoesNotContain("AnyClickToStart", shows[shows.Length - 1]);
            Assert.DoesNotContain("no active button", output);
        }
    }

    [Fact]
    public void ANewPlayersTutorialStartsAndItsSkipKeyRemovesTheBoard()
    {
        using (GameRun game = new GameRun())
        {
            string output = game.Play("click Btn_other", "wait 4", "show", "key F", "show");
            string[] shows = output.Split("scene: ");
            Assert.Contains("SetTeachingState:    1", output);
            Assert.StartsWith("GameScene", shows[1]);
            Assert.Contains("NoviceTutorial(Clone)", shows[1]);
            Assert.DoesNotContain("NoviceTutorial(Clone)", shows[2]);
        }
    }

    [Fact]
    public void TheLobbyGuideAdvancesOnItsTargetButtonUpToTheEggANewAccountCannotPay()
    {
        using (GameRun game = Lobby(guideDone: false))
        {
            string output = game.Play("click Btn_other", "wait 3", "show", "click TargetBtn", "wait 1", "show", "click TargetBtn", "wait 1", "show",
                "click TargetBtn", "wait 2.5", "show");
            string[] shows = output.Split("scene: ");
            Assert.Contains("UIScene/Guide/DialogPanel/word: 坐骑是战斗中重要的伙伴", shows[1]);
            Assert.Contains("UIScene/Guide/DialogPanel/word: 马厩里还没有坐骑", shows[2]);
            Assert.Contains("UIScene/Guide/DialogPanel/word: 每个坐骑蛋都可能开出不同的坐骑", shows[3]);
            // the guide buys the 1000-gold egg: a new account has no gold, the code's own refusal shows
            Assert.Contains("UIScene/Confirm/windows_2/InfoText:  金币不足！", shows[4]);
            Assert.Contains("UIScene/Guide/DialogPanel/word: 坐骑蛋需要一定时间才能孵化", shows[4]);
            Assert.Equal("0", (string)game.Accounts[0]["props"]["gold"][1]);
        }
    }
}
