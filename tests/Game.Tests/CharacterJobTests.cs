/*
 * Drives the built game from its start through typed lines, the way a player does, and checks the
 * lobby, character and costume screens. Each test first makes a guest account with one run, then
 * edits that account's stored JSON between runs (gold, a character's comma list, owned costumes).
 * It then plays again through the guest button and checks both the printed `show` lines and what
 * the server side stored afterwards. All helpers share the run's folder, so an edit must come
 * before the Play that should see it, and a read after it.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Lobby, character and costume jobs (screen navigation), run from the start.
public class CharacterJobTests
{
    // A guest whose tutorial and guide are done (stored as the tutorial's end leaves it, shorter than racing it), with this much gold.
    static GameRun Lobby(int gold)
    {
        GameRun game = new GameRun();
        // The first run creates the guest and its store file; FinishTutorial and SetProp rewrite
        // that file, so they only work after it.
        game.Play("click Btn_other", "wait 2");
        game.FinishTutorial(true);
        game.SetProp("gold", gold);
        return game;
    }

    static string InLobby(GameRun game, params string[] lines)
    {
        // Every Play restarts at the login screen, so each call enters again through the guest
        // button and waits before the caller's lines.
        return game.Play(new[] { "click Btn_other", "wait 3" }.Concat(lines).ToArray());
    }

    static JsonNode Account(GameRun game)
    {
        // Every read below assumes the first run stored exactly one account; none or several fail
        // here.
        return Assert.Single(game.Accounts);
    }

    // The stored RoleAttribute of character i (0 Dust, 1 Ninja): id,level,mount,cloth,face,head,exhaust,battle,unlock,buyEnable,skill levels×6.
    static string[] Role(GameRun game, int i)
    {
        // Characters are keyed by index as text and hold one comma list, so [8] is the unlock flag
        // and [10] to [15] are the six skill levels.
        return ((string)Account(game)["characters"][i.ToString()]).Split(',');
    }

    static void SetRole(GameRun game, int i, string role)
    {
        // The whole list is replaced, so all sixteen fields must be given.
        game.EditAccounts(a => a["characters"][i.ToString()] = role);
    }

    static string Gold(GameRun game)
    {
        // A prop is stored as a pair, tag then value as text, so [1] is the gold amount.
        return (string)Account(game)["props"]["gold"][1];
    }

    [Fact]
    public void LobbyShowsThePvpCreditAndTheSelectedHerosAndPetsLevels()
    {
        using (GameRun game = Lobby(0))
        {
            game.SetProp("pvpCredit", 120);
            // Field 1 sets Dust's level to 7, which the lobby prints as "l 7".
            SetRole(game, 0, "1,7,0,2,1,1,0,1,1,1,1,1,1,1,0,0");
            string output = InLobby(game, "show");
            Assert.Contains("Sences_0/Main/pvpCreditText: 120", output);
            Assert.Contains("Sences_0/Main/CharacterLevelText: l 7", output);
            Assert.Contains("Sences_0/Main/PetLevelText: l 1", output);
        }
    }

    [Fact]
    public void LobbyButtonsOpenTheirScreensAndBackReturnsToThePreviousOne()
    {
        using (GameRun game = Lobby(0))
        {
            string[] clicks = { "CharacterBtn", "BuyCoinBtn", "BackBtn", "BackBtn", "ClothesBtn", "BackBtn", "PetBtn", "BackBtn", "TaskBtn", "BackBtn", "SettingBtn", "BackBtn", "RankBtn", "BackBtn" };
            // A `show` after every click yields one scene name per click, in order. The shop is
            // opened from the character screen, so its first Back lands there and the second lands
            // on the main screen.
            string output = InLobby(game, clicks.SelectMany(c => new[] { "click " + c, "wait 0.2", "show" }).ToArray());
            string[] names = Regex.Matches(output, "UpBar/SceneNameText: (.*)").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "角色", "商城", "角色", "主界面", "服装", "主界面", "坐骑", "主界面", "任务", "主界面", "设置", "主界面", "游戏大厅", "主界面" }, names);
        }
    }

    [Fact]
    public void SelectingAnUnlockedCharacterTellsTheServerAndTheLobbyShowsIt()
    {
        using (GameRun game = Lobby(0))
        {
            SetRole(game, 1, "2,3,0,3,2,2,0,0,1,1,1,1,1,1,0,0");
            // Character 1 is stored unlocked with id 2 and level 3. The stored selection is
            // therefore its id 2, not its index 1, and the lobby shows level 3.
            string output = InLobby(game, "click CharacterBtn", "wait 0.5", "click Head_1", "wait 0.5", "click Head_1", "click BackBtn", "wait 0.2", "show");
            Assert.Contains("Sences_0/Main/CharacterLevelText: l 3", output);
            Assert.Equal(2, (int)Account(game)["selectedCharacter"]);
        }
    }

    [Fact]
    public void BuyingACharacterChargesTheAccountLevelPriceAndUnlocksIt()
    {
        using (GameRun game = Lobby(5000))
        {
            // Starting from 5000 gold at a price of 2000 (the price shown when the buy is
            // refused), 3000 remains. Once the character is unlocked, its price label is gone.
            string output = InLobby(game, "click CharacterBtn", "wait 0.5", "click Head_1", "wait 0.5", "click BuyCharacterBtn", "show");
            Assert.Contains("UpBar/CoinText: 3000", output);
            Assert.DoesNotContain("BuyCharacterBtn/PriceUnit/Num", output);
            Assert.Equal("3000", Gold(game));
            Assert.Equal("1", Role(game, 1)[8]);
        }
    }

    [Fact]
    public void TooLittleGoldRefusesTheCharacterBuyWithTheCodesHintAndChargesNothing()
    {
        using (GameRun game = Lobby(1500))
        {
            string output = InLobby(game, "click CharacterBtn", "wait 0.5", "click Head_1", "wait 0.5", "click BuyCharacterBtn", "show");
            // When the buy is refused, both the gold and the unlock flag (field 8) stay as they
            // were.
            Assert.Contains("Confirm/windows_2/InfoText:  金币不足！", output);
            Assert.Contains("BuyCharacterBtn/PriceUnit/Num: 2000", output);
            Assert.Contains("UpBar/CoinText: 1500", output);
            Assert.Equal("1500", Gold(game));
            Assert.Equal("0", Role(game, 1)[8]);
        }
    }

    [Fact]
    public void LevellingUpToTenChargesTheRolePriceAndUnlocksTheFifthSkill()
    {
        using (GameRun game = Lobby(1000))
        {
            // Dust is stored at level 9 with 1000 gold. Reaching level 10 also opens Skill_4, the
            // fifth skill, which is field 10 + 4 = 14.
            SetRole(game, 0, "1,9,0,2,1,1,0,1,1,1,1,1,1,1,0,0");
            string output = InLobby(game, "click CharacterBtn", "wait 0.5", "click AttributeUpgradeBtn", "show");
            Assert.Contains("CharacterPanels_1/CharacterLevelText: Lv.10", output);
            Assert.Contains("Skill_4/SkillName: 毛线球(Lv.1)", output);
            Assert.Equal("0", Gold(game)); // 900 for level 9, 100 for the skill
            string[] role = Role(game, 0);
            Assert.Equal("10", role[1]);
            Assert.Equal("1", role[14]);
        }
    }

    [Fact]
    public void ASkillUpgradesUpToTheLimitOfTheRoleLevel()
    {
        using (GameRun game = Lobby(1000))
        {
            SetRole(game, 0, "1,2,0,2,1,1,0,1,1,1,1,1,1,1,0,0");
            // Skill 0 is at 1 and the role is at level 2. The first click raises the skill to 2
            // for 100 gold (1000 → 900). The second click is refused with a hint, because a skill
            // cannot pass the role's level.
            string output = InLobby(game, "click CharacterBtn", "wait 0.5", "click Skill_0/UpgradeBtn", "click Skill_0/UpgradeBtn", "show");
            Assert.Contains("Skill_0/SkillLevelText: 2", output);
            Assert.Contains("Hint/hintPrefab(Clone): 升级人物等级，才能升级该技能！", output);
            Assert.Equal("2", Role(game, 0)[10]);
            Assert.Equal("900", Gold(game));
        }
    }

    [Fact]
    public void BuyingACostumeWithExactlyItsPriceForTheFemaleHeroStoresItAndCharges()
    {
        using (GameRun game = Lobby(800))
        {
            // With 800 gold, exactly the price, the purchase leaves 0. Head_1 picks the female
            // hero, so her cloth field (3) becomes KnightF.
            string output = InLobby(game, "click ClothesBtn", "wait 0.5", "click Head_1", "wait 0.5", "click Clothes_2", "click ClothesBuyBtn", "show");
            Assert.Contains("Clothes/ClothesNameText: 骑士装", output);
            Assert.Contains("UpBar/CoinText: 0", output);
            Assert.Equal(1, (int)Account(game)["costumes"]["200006"]); // type 2 body, id Knight
            Assert.Equal("0", Gold(game));
            Assert.Equal(((int)ClothID.KnightF).ToString(), Role(game, 1)[3]);
        }
    }

    [Fact]
    public void TryingOnOwnedCostumesDressesTheHeroAndACostumeOfTheOtherSexIsRefused()
    {
        using (GameRun game = Lobby(0))
        {
            // Two costumes are owned. After the try-ons, Dust's cloth is Knight and his head is
            // Crown; the later refused Clothes_1 click leaves the cloth field unchanged.
            game.EditAccounts(a => a["costumes"] = JsonNode.Parse("{\"200006\":1,\"4\":1}"));
            string output = InLobby(game, "click ClothesBtn", "wait 0.5", "click Clothes_2", "click SwitchButton_1", "wait 0.1", "click Hat_1",
                "click SwitchButton_0", "wait 0.1", "click Clothes_1", "show");
            Assert.Contains("Hint/hintPrefab(Clone): 性别不符，无法装备！", output);
            string[] role = Role(game, 0);
            Assert.Equal(((int)ClothID.Knight).ToString(), role[3]);
            Assert.Equal(((int)HeadAccessoryID.Crown).ToString(), role[5]);
        }
    }
}
