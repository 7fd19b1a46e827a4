using System;
using UnityEngine;
using Xunit;

// Skills in a level race, run from the start: Character.Update releases the player's skill 1…6 on the keys 1…6.
public class SkillJobTests
{
    [Fact]
    public void DustReleasesHisSixSkillsInALevelRace()
    {
        using (GameRun game = new GameRun())
        {
            game.Play("click Btn_other", "wait 2");
            game.FinishTutorial(true);
            // Wool and Kaqiu learnt (skill levels 5 and 6 stored as 1)
            game.EditAccounts(a => a["characters"]["0"] = "1,20,0,2,1,1,0,1,1,1,1,1,1,1,1,1");
            game.InProcess<SkillJobTests>(nameof(Race));
        }
    }

    static void Race()
    {
        Player.Boot();
        string output = GameRun.Typed("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2",
            "click AnyClickToStart", "wait 6");
        Type[] skills = { typeof(BadEggs), typeof(Charge), typeof(Glues), typeof(BoxingGlove), typeof(Wools), typeof(Kaqiu) };
        for (int i = 0; i < skills.Length; i++)
        {
            output += GameRun.Typed("key Alpha" + (i + 1));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(skills[i]));
            output += GameRun.Typed("wait 3");
        }
        // Kaqiu lessens the debuffs it finds; a slow (key 8) that comes after it outlasts its buff
        output += GameRun.Typed("key Alpha6", "wait 0.5", "key Alpha8", "wait 2.5");
        Assert.Equal(0.9f, CharacterAttributeOfMainPlayer.instance.mainPlayer.GetComponent<Character>().SubBuffSpeed, 3);
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("Error", output);
    }
}
