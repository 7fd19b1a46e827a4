using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Pets (mounts) and eggs, run from the start: the lobby's pet button opens the pet panel, the egg tab the egg panel.
public class PetJobTests
{
    const string Pets = "UIScene/Sences_1/CharacterPanels_3/";
    const string Eggs = "UIScene/Sences_1/CharacterPanels_4/";

    // A guest in the lobby (tutorial and guide done) with this gold and these diamonds.
    static GameRun Lobby(int gold, int diamonds)
    {
        GameRun game = new GameRun();
        game.Play("click Btn_other", "wait 2");
        game.FinishTutorial(true);
        game.SetProp("gold", gold);
        game.SetProp("diamond", diamonds);
        return game;
    }

    static string InPanel(GameRun game, string tab, params string[] lines)
    {
        // An empty tab line stays on the pet panel that the pet button opens.
        return game.Play(new[] { "click Btn_other", "wait 3", "click Main/PetBtn", "wait 0.5", tab, "wait 0.5" }.Concat(lines).ToArray());
    }

    static JsonNode Stored(GameRun game)
    {
        // Single also proves the runs stored no second account.
        return Assert.Single(game.Accounts);
    }

    [Fact]
    public void ANewPlayerHasOnePetAndPitchingOnAnotherStoresItAndShowsItInTheLobby()
    {
        using (GameRun game = Lobby(0, 0))
        {
            // A pet record's third field is its level and its fourth its skill level.
            Assert.Equal("0,1,1,1", (string)Stored(game)["mounts"]["0"]);
            game.EditAccounts(a => a["mounts"]["1"] = "1,5,3,1");
            // The first click shows pet 1 and the second pitches it on.
            string output = InPanel(game, "", "click Pet_1/btn", "wait 0.5", "click Pet_1/btn", "wait 0.5", "show");
            Assert.Contains(Pets + "PetAttribute/PetLevelText: Lv.3", output);
            Assert.Contains("UIScene/Sences_0/Main/PetLevelText: l 3", output);
            Assert.Equal(1, (int)Stored(game)["selectedMount"]);

            Assert.Contains(Pets + "PetAttribute/PetLevelText: Lv.3", InPanel(game, "", "show"));
        }
    }

    [Fact]
    public void LevellingUpAPetChargesItsPriceAndStoresTheLevel()
    {
        using (GameRun game = Lobby(1000, 0))
        {
            string output = InPanel(game, "click AttriUpGradeBtn", "show");
            // 1000 − 150 = 850, and level 2's upgrade is priced at 300.
            Assert.Contains("UIScene/UpBar/CoinText: 850", output);
            Assert.Contains(Pets + "PetAttribute/PetLevelText: Lv.2", output);
            Assert.Contains(Pets + "PetAttribute/AttriUpGradeBtn/PriceUnit/Num: 300", output);
            Assert.Equal("0,1,2,1", (string)Stored(game)["mounts"]["0"]);
            Assert.Equal("850", (string)Stored(game)["props"]["gold"][1]);
        }
    }

    [Fact]
    public void APetSkillGoesUpOnlyBelowThePetLevel()
    {
        using (GameRun game = Lobby(1000, 0))
        {
            string output = InPanel(game, "click SkillUpGradeBtn", "show", "click AttriUpGradeBtn", "click SkillUpGradeBtn", "wait 0.2", "show");
            string[] shows = output.Split("scene: ");
            Assert.Contains("UIScene/Hint/hintPrefab(Clone): 升级坐骑等级，才能升级该技能！", shows[1]);
            // The refused skill upgrade charges nothing.
            Assert.Contains("UIScene/UpBar/CoinText: 1000", shows[1]);
            // 1000 − 150 for the pet level − 100 for the skill = 750.
            Assert.Contains("UIScene/UpBar/CoinText: 750", shows[2]);
            Assert.Contains(Pets + "PetAttribute/PetMainSkillSprite/SkillLevelText: 2", shows[2]);
            Assert.Equal("0,1,2,2", (string)Stored(game)["mounts"]["0"]);
        }
    }

    [Fact]
    public void TappingThePetsPlaysThemAndTheShownPetIsPitchedOn()
    {
        using (GameRun game = Lobby(0, 0))
        {
            game.EditAccounts(a => a["mounts"]["1"] = "1,7,1,1");
            string output = game.Play("click Btn_other", "wait 3", "click PetBigBtn", "wait 1", "click Main/PetBtn", "wait 0.5", "click Pet_1/btn", "wait 0.5",
                "click PetButton", "wait 1", "click SkillButton", "wait 3", "show");
            Assert.DoesNotContain("Error: ", output);
            Assert.Equal(1, (int)Stored(game)["selectedMount"]);
        }
    }

    [Fact]
    public void BuyingAnEggChargesTheNestPriceAndItHatchesAnHourLater()
    {
        using (GameRun game = Lobby(1000, 0))
        {
            string output = InPanel(game, "click EggPanelBtn", "click BuyEggBtns_0", "wait 3", "show");
            // The cheapest egg costs the whole 1000.
            Assert.Contains("UIScene/UpBar/CoinText: 0", output);
            // About 3 seconds after buying, the hour's countdown reads 00:59:5x.
            Assert.Contains(Eggs + "Egg/eggsContent/Egg_0/HatchRestTimeText: 00:59:5", output);
            string[] egg = ((string)Stored(game)["mountEggs"]).Split(',');
            Assert.Equal(new[] { "0", "2" }, egg.Take(2));
            // The third field is the hatch time, in local time; a 59 to 61 minute window absorbs
            // the run's own duration.
            Assert.InRange(DateTime.Parse(egg[2], CultureInfo.CurrentCulture) - DateTime.Now, TimeSpan.FromMinutes(59), TimeSpan.FromMinutes(61));
            Assert.Equal("0", (string)Stored(game)["props"]["gold"][1]);
        }
    }

    [Fact]
    public void AnEggIsRefusedWithoutEnoughGold()
    {
        using (GameRun game = Lobby(500, 0))
        {
            string output = InPanel(game, "click EggPanelBtn", "click BuyEggBtns_0", "wait 1.5", "show");
            Assert.Contains("金币不足！", output);
            Assert.DoesNotContain("Egg_0", output);
            // An empty string means an empty nest, and a refused purchase stores no egg.
            Assert.Equal("", (string)Stored(game)["mountEggs"]);
            Assert.Equal("500", (string)Stored(game)["props"]["gold"][1]);
        }
    }

    [Fact]
    public void AnEggHatchesFinishedAtOnceForDiamondsIntoANewPetAndLeavesTheNest()
    {
        using (GameRun game = Lobby(1000, 50))
        {
            InPanel(game, "click EggPanelBtn", "click BuyEggBtns_0", "wait 1.5");
            // an egg waiting to hatch, as an older client stored it
            game.EditAccounts(a => a["mountEggs"] = ((string)a["mountEggs"]).Replace("0,2,", "0,1,"));
            string output = InPanel(game, "click EggPanelBtn", "show", "click StartHatchEggBtn", "wait 2", "show", "click FinishHatchEggBtn", "wait 1", "show");
            string[] shows = output.Split("scene: ");
            Assert.Contains(Eggs + "Egg/eggsContent/Egg_0/infoText: 待孵化", shows[1]);
            Assert.Contains(Eggs + "Egg/eggsContent/Egg_0/HatchRestTimeText: 00:59:", shows[2]);
            Assert.Contains(Eggs + "EggInfo/HatchPriceText: 5", shows[2]);
            // 50 − 5 = 45 for the finished hatch.
            Assert.Contains("UIScene/UpBar/DiamondText: 45", shows[3]);
            // The new pet is mount 1, of kind 1, 2 or 3, at level 1 with skill level 1.
            Assert.Matches("^1,[123],1,1$", (string)Stored(game)["mounts"]["1"]);
            Assert.Equal("", (string)Stored(game)["mountEggs"]);
        }
    }
}
