using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// PVE levels, the race and the tutorial, run from the start. No racer reaches the finish by running on the
// engine stand-in (no trigger callbacks: the only physics is a floor), so a race ends on the host's typed `touch Finish`.
public class LevelJobTests
{
    static string LastScene(string output)
    {
        MatchCollection scenes = Regex.Matches(output, "scene: (.*)");
        // The last scene printed is the one the run ended in; the method throws if no scene was
        // shown.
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
        // Energy is stored as a tag and value pair, and index 1 is the value text.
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
            // That is 3 below the full 60 that ManualText shows in the refusal test.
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
            // Level index 1 is still locked, so its button is not active and the click is reported
            // rather than made.
            Assert.Contains("no active button Difficult_0_Level_1/levelButton", output);
            // Before a level is chosen, SelectInfo is empty.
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
            // The difficulty is kept in the device prefs with the same "i" prefix the energy clock
            // uses below, not on the account.
            Assert.Equal("i1", (string)JsonNode.Parse(File.ReadAllText(PrefsFile(game)))["ChapterLevel_CurrentDifficultyType"]);
        }
    }

    // level 3 stored open (level 1's first play waits in its lesson): its first play and its result each end a lesson (taps)
    [Fact]
    public void StartingALevelChargesEnergyAndLoadsTheRace_ItsWinOpensTheNextLevelAtTheNextStart()
    {
        using (GameRun game = Lobby())
        {
            // Missions are keyed by level index as "open,stars"; "1,0" opens index 2 (level 3)
            // with no stars yet.
            game.EditAccounts(a => a["missions"]["2"] = "1,0");
            string output = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_2/levelButton", "wait 0.5",
                "click StartBtn", "wait 3", "show", "key Mouse0", "wait 1", "key Mouse0", "wait 1", "key Mouse0", "wait 1", "click AnyClickToStart",
                "wait 5", "touch Finish", "wait 8", "key Mouse0", "wait 1", "key Mouse0", "wait 1", "key Mouse0", "wait 1", "click resultBtn_0", "wait 3");
            Assert.Contains("scene: GameScene", output);
            Assert.Equal(57, Energy(game));
            // The state number is logged padded, so the spaces are part of the match.
            Assert.Contains("SetTeachingState:    38", output);
            // Index 3 only opens from the stored win at index 2, and it is read at this next
            // start.
            string next = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_3/levelButton", "wait 0.5", "show");
            Assert.Contains("UIScene/Sences_6/LevelReady/LevelNameText: 4. 磨练", next);
        }
    }

    // level 6 stored open: its first play's lesson (taps) ends in the race's start, and its win is stored
    [Fact]
    public void Level6sFirstPlayStartsItsRaceAfterTheLessonAndStoresItsWin()
    {
        using (GameRun game = Lobby())
        {
            game.EditAccounts(a => a["missions"]["5"] = "1,0");
            string output = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_5/levelButton", "wait 0.5",
                "click StartBtn", "wait 3", "key Mouse0", "wait 1", "key Mouse0", "wait 1", "key Mouse0", "wait 1", "click AnyClickToStart",
                "wait 5", "touch Finish", "wait 8", "click resultBtn_0", "wait 3", "show");
            Assert.Contains("SetTeachingState:    34", output);
            Assert.DoesNotContain("no active button", output);
            Assert.DoesNotContain("Exception", output);
            Assert.Equal("UIScene", LastScene(output));
            // first, inside 150 s, no kills: two of its three tasks
            Assert.Equal("1,2", (string)game.Accounts[0]["missions"]["5"]);
        }
    }

    // level 1 replayed (its lesson is the first play's): three stars and a prop box's skill released meet its three tasks
    [Fact]
    public void AReleasedSkillMeetsTheLevelsSkillTaskAndMovesTheDailySkillTask()
    {
        using (GameRun game = Lobby())
        {
            // "1,1" stores level 1 as open and already played, so this start skips its lesson.
            game.EditAccounts(a => a["missions"]["0"] = "1,1");
            string output = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_0/levelButton", "wait 0.5",
                "click StartBtn", "wait 3", "click AnyClickToStart", "wait 3", "touch star", "touch star", "touch star", "touch propBox", "wait 0.5",
                "click skillBtn", "wait 1", "touch Finish", "wait 8", "click resultBtn_0", "wait 3");
            Assert.DoesNotContain("no active button", output);
            Assert.DoesNotContain("Exception", output);
            JsonNode me = game.Accounts[0];
            Assert.Equal("1,3", (string)me["missions"]["0"]);
            // the day's skill counters (type 2): normal skills, ultimates
            int[] skills = ((string)me["dailyTask"]).Split('/')[1].Split('.')[2].Split(',').Select(int.Parse).ToArray();
            // One skill was released, so exactly one of the two counters is 1, whichever kind the
            // box gave.
            Assert.Equal(1, skills[0] + skills[1]);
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
            // A refused start charges nothing.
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
            // Each show starts with "scene: ", so the last two pieces are the shows before and
            // after the tap.
            string[] shows = output.Split("scene: ");
            Assert.Contains("UI/Task/AnyClickToStart/ClickText", shows[shows.Length - 2]);
            Assert.Contains("UI/Rank/roleNameTexts_0: " + name, shows[shows.Length - 1]);
            Assert.Contains("UI/Rank/roleNameTexts_3: 土著3号", shows[shows.Length - 1]);
            Assert.DoesNotContain("AnyClickToStart", shows[shows.Length - 1]);
            Assert.DoesNotContain("no active button", output);
        }
    }

    [Fact]
    public void AFinishedLevelPaysRecordsItsStarsAndLogsTheRace_ItsButtonReturnsToTheLobby()
    {
        using (GameRun game = Lobby())
        {
            string end = game.Play("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2", "click AnyClickToStart",
                "wait 5", "touch Finish", "wait 8", "click resultBtn_0", "wait 3", "show");
            Assert.Equal("UIScene", LastScene(end));
            Assert.Contains("UIScene/UpBar/CoinText: 2380", end); // the starting 2000
            JsonNode me = game.Accounts[0];
            Assert.Equal("2380", (string)me["props"]["gold"][1]);
            Assert.Equal("140", (string)me["props"]["diamond"][1]);
            Assert.Equal("10150", (string)me["hasProps"]["4"]);
            // first of four, inside 120 s: two of the level's three tasks, so two stars for level index 1 (not yet unlocked)
            Assert.Equal("0,2", (string)me["missions"]["1"]);
            string log = File.ReadAllText(Path.Combine(game.Dir, "PersistentData", "LDKP_Result.txt"));
            // Line endings are stripped to \n so the match holds on either.
            Assert.Contains("比赛模式：关卡模式\n名次：第 1 名\n星星数量：0", log.Replace("\r", ""));
        }
    }

    // 50 stored exp and a level's 80 cross level 1's 100: the server stand-in keeps level 2 and the 30 left, and the next start reads them
    [Fact]
    public void AFinishedLevelsExperienceRaisesTheAccountLevelKeptForTheNextStart()
    {
        using (GameRun game = Lobby())
        {
            // 50 + 80 = 130, and crossing the 100 needed for level 1 leaves level 2 with 30.
            game.SetProp("exp", 50);
            game.Play("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2", "click AnyClickToStart",
                "wait 5", "touch Finish", "wait 8");
            JsonNode props = game.Accounts[0]["props"];
            Assert.Equal("2", (string)props["level"][1]);
            Assert.Equal("30", (string)props["exp"][1]);
            // The body runs in a fresh load of the game, so the level it sees can only come from
            // what was stored.
            game.InProcess<LevelJobTests>(nameof(NextStart));
        }
    }

    static void NextStart()
    {
        // Boot starts the game in the fresh load; the login that follows reads the stored account.
        Player.Boot();
        GameRun.Typed("click Btn_other", "wait 3");
        Assert.Equal(2, AccountInformation.GetInstance().Level);
        Assert.Equal(30f, AccountInformation.GetInstance().Exp);
    }

    // The map's nail (in each theme's start chunk): the player's racer dies on it and is reborn at the revive point it names;
    // then a computer racer's skill kills it.
    [Fact]
    public void ThePlayersRacerDiesOnTheMapsNailAndIsRebornAtItsRevivePoint_ThenOnAComputerRacersSkill()
    {
        GameRun.InLobby<LevelJobTests>(nameof(Nail));
    }

    static void Nail()
    {
        Player.Boot();
        string output = GameRun.Typed("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2", "click AnyClickToStart", "wait 5");
        Character racer = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>();
        // The revive point is the object named by the nail's GetRevivePosition, and only its x is
        // checked.
        float revive = UnityEngine.GameObject.Find("Nail").GetComponent<GetRevivePosition>().getPosition.transform.position.x;
        Assert.True(racer.transform.position.x > revive + 3); // it ran on
        output += GameRun.Typed("touch nail Nail");
        Assert.Equal(StateName.DeathState, racer.currentState);
        output += GameRun.Typed("wait 2");
        Assert.NotEqual(StateName.DeathState, racer.currentState);
        Assert.InRange(racer.transform.position.x, revive - 1, revive + 1);
        output += GameRun.Typed("touch nail Nail", "touch nail Nail"); // still protected a moment after its rebirth
        Assert.NotEqual(StateName.DeathState, racer.currentState);
        // it runs on; a computer racer takes a prop box, and the skill it releases reaches the player's racer
        output += GameRun.Typed("touch propBox box 土著1号", "wait 1");
        Assert.True(racer.transform.position.x > revive + 3);
        // This waits at most ten half-seconds for the released skill to appear; if it never does,
        // the touch misses and the death assertion fails.
        for (int i = 0; i < 10 && UnityEngine.GameObject.Find("Resident_1_1(Clone)") == null; i++)
        {
            output += GameRun.Typed("wait 0.5"); // it releases a few seconds later
        }
        output += GameRun.Typed("touch Untagged Resident_1_1(Clone)");
        Assert.Equal(StateName.DeathState, racer.currentState);
        Assert.DoesNotContain("Exception", output);
    }

    // A Dino (stored as the player's pet) mounted from the stars attacks at the second press; when the ride is over, the racer
    // runs at its own speed again.
    [Fact]
    public void ADinosRideAndAttackEndWithTheRacersOwnSpeed()
    {
        using (GameRun game = Lobby())
        {
            // Mount 0's second field becomes 5, while its level and skill level stay at 1.
            game.EditAccounts(a => a["mounts"]["0"] = "0,5,1,1");
            game.InProcess<LevelJobTests>(nameof(DinoRide));
        }
    }

    static void DinoRide()
    {
        Player.Boot();
        string output = GameRun.Typed("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2", "click AnyClickToStart", "wait 5");
        Character racer = CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>();
        // starMountNeed stars are what petBtn needs to mount the pet.
        for (int i = 0; i < CharacterAttributeOfMainPlayer.instance.starMountNeed; i++)
        {
            GameRun.Typed("touch star");
        }
        output += GameRun.Typed("click petBtn", "wait 0.5");
        Assert.NotNull(racer.GetComponentInChildren<DinoCrol>());
        output += GameRun.Typed("click petBtn", "wait 8");
        Assert.Contains("ReleaseAttack", output);
        // Within half a unit of its constant velocity, the ride's speed no longer applies.
        Assert.InRange(racer.GetVelocityCurrentFrame(), racer.characterConstantVelocity - 0.5f, racer.characterConstantVelocity + 0.5f);
        Assert.DoesNotContain("Exception", output);
    }

    // Level 4 (stored open) has a kill task. The player's Ninja knows his first skill only (stored), so the prop box gives
    // Shuriken: a star it throws reaches the computer racer (the host's touch, by the racer's name) and kills it.
    [Fact]
    public void APlayersSkillKillingAComputerRacerCountsForTheLevelsKillTask()
    {
        using (GameRun game = Lobby())
        {
            // Level index 3 is opened, the Ninja's record is replaced and character 2 is selected.
            game.EditAccounts(a => { a["missions"]["3"] = "1,0"; a["characters"]["1"] = "2,1,0,3,2,2,0,0,1,1,1,0,0,0,0,0"; a["selectedCharacter"] = 2; });
            string output = game.Play("click Btn_other", "wait 3", "key A", "wait 0.5", "click Difficult_0_Level_3/levelButton", "wait 0.5", "click StartBtn",
                "wait 3", "click AnyClickToStart", "wait 6", "touch propBox", "click skillBtn", "wait 0.5", "touch Untagged Shuriken(Clone) 土著1号", "wait 1",
                "touch Finish", "wait 8");
            Assert.DoesNotContain("Exception", output);
            // first, with no death and one kill: the level's three tasks
            Assert.Equal("1,3", (string)game.Accounts[0]["missions"]["3"]);
            Assert.Contains("击杀数量：1", File.ReadAllText(Path.Combine(game.Dir, "PersistentData", "LDKP_Result.txt")));
        }
    }

    // a new player, from the start: the tutorial race and its steps (the mine, the second skill, the pet), its finish line, its back button
    [Fact]
    public void TheTutorialsEndMarksThePracticeDone_ItsBackButtonAndTheNextLoginGoToTheLobby()
    {
        using (GameRun game = new GameRun())
        {
            // The 45 stars gathered before petBtn let the tutorial's pet be mounted.
            string output = game.Play(new[] { "click Btn_other", "wait 5", "show", "touch earth", "wait 2", "key Mouse0", "touch AIJump_0 Jump", "key Mouse0", "wait 0.5", "key Mouse0",
                "touch AIJump_0 Prop", "wait 0.5", "key Mouse0", "touch propBox prop_guide", "wait 1", "key Mouse0", "click skillBtn", "touch AIJump_0 Mine", "wait 0.5", "key Mouse0",
                "wait 2", "touch propBox prop_guide_1", "wait 1", "click skillBtn", "touch AIJump_0 Say", "wait 1", "key Mouse0" }
                .Concat(Enumerable.Repeat("touch star", 45)).Concat(new[] { "wait 1", "click petBtn", "wait 2",
                "touch Finish", "wait 8", "click backMenuBtn", "wait 3", "show" }).ToArray());
            Assert.Contains("SetTeachingState:    15", output); // the skill released
            Assert.Contains("SetTeachingState:    17", output); // past the mine
            Assert.Contains("SetTeachingState:    21", output); // the second skill released, once landed
            Assert.Contains("SetTeachingState:    25", output); // the pet mounted
            Assert.Contains("scene: GameScene", output);
            Assert.Equal("UIScene", LastScene(output));
            Assert.DoesNotContain("Exception", output);
            // "0,1," means the tutorial is done while the lobby guide is still waiting.
            Assert.StartsWith("0,1,", (string)game.Accounts[0]["specialData"]);
            Assert.Equal("UIScene", LastScene(game.Play("click Btn_other", "wait 3", "show")));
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
            // shows[1] is the first show, taken in GameScene before F; shows[2] is taken after F.
            Assert.StartsWith("GameScene", shows[1]);
            Assert.Contains("NoviceTutorial(Clone)", shows[1]);
            Assert.DoesNotContain("NoviceTutorial(Clone)", shows[2]);
        }
    }

    // The guide buys the cheapest egg (1000 gold), hatches it at once (diamonds) and upgrades the pet (150 gold), on the
    // starting purse.
    [Fact]
    public void TheLobbyGuideRunsOnItsTargetButtonToTheMatchAndStoresItsEnd()
    {
        using (GameRun game = Lobby(guideDone: false))
        {
            string output = game.Play("click Btn_other", "wait 3", "show", "click TargetBtn", "wait 1", "show", "click TargetBtn", "wait 1", "show",
                "click TargetBtn", "wait 2.5", "show", "click TargetBtn", "wait 10", "show", "click DialogBtn", "wait 1", "show",
                "click TargetBtn", "wait 1", "show", "click TargetBtn", "wait 1", "show", "click TargetBtn", "wait 1", "show", "click TargetBtn", "wait 1", "show");
            string[] shows = output.Split("scene: ");
            // Each dialog line must appear in the show after its own tap, in this order.
            string[] words = { "坐骑是战斗中重要的伙伴", "马厩里还没有坐骑", "每个坐骑蛋都可能开出不同的坐骑", "坐骑蛋需要一定时间才能孵化", "哇，这真是一个不错的坐骑",
                "不过还不够强大", "现在我们回到主界面看看吧", "点击好友赛", "点击对战" };
            for (int i = 0; i < words.Length; i++)
            {
                Assert.Contains("UIScene/Guide/DialogPanel/word: " + words[i], shows[i + 1]);
            }
            // shows[10] is the last show, on the matching screen, with the guide gone.
            Assert.Contains("UIScene/UpBar/SceneNameText: 正在匹配玩家……", shows[10]);
            Assert.DoesNotContain("UIScene/Guide/", shows[10]);
            JsonNode me = game.Accounts[0];
            Assert.StartsWith("0,0,", (string)me["specialData"]);
            // The hatched pet joins the starting one.
            Assert.Equal(2, me["mounts"].AsObject().Count);
        }
    }
}
