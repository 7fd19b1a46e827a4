using System;
using System.Linq;
using Xunit;

// The data tables as LoadingResources loads them from the shipped files, and the race's state machine.
public class RuleTests
{
    // As AppMgr.Awake sets them up: KBEMgr's tools (the exhaust table reads positions with them), then the tables.
    static LoadingResources Tables()
    {
        MonoSingleton<KBEMgr>.Instance.tomato = new TomatoTools();
        Singleton<LoadingResources>.Instance.Setup();
        return LoadingResources.Instance;
    }

    [Fact]
    public void EveryRoleMountAndEggTheGameIndexesHasItsRows()
    {
        LoadingResources t = Tables();
        foreach (BaseCharacterID id in new[] { BaseCharacterID.Dust, BaseCharacterID.Ninja, BaseCharacterID.MonkeyKing, BaseCharacterID.Chip })
        {
            Assert.True(t.roleSaveData[id].roleData.Count >= 20, id + " levels");
            Assert.True(t.skillChanceData.ContainsKey((int)id), id + " skill chances");
        }
        foreach (MOUNTID id in Enum.GetValues(typeof(MOUNTID)).Cast<MOUNTID>().Where(m => m != MOUNTID.Null))
        {
            Assert.NotEmpty(t.mountSaveData[id].mountLevel);
            Assert.True(t.MountInfoData.ContainsKey(id), id + " info");
        }
        Assert.Equal(Enum.GetValues(typeof(EggQuality)).Length, t.nestData.Count);
        Assert.All(t.nestData, n => Assert.NotEmpty(n.mount));
    }

    [Fact]
    public void EveryLevelNamesAsManyComputerRacersAsItCounts()
    {
        LoadingResources t = Tables();
        foreach (LevelModeDifficultyType d in new[] { LevelModeDifficultyType.Easy, LevelModeDifficultyType.Hard, LevelModeDifficultyType.Hardest })
        {
            Assert.True(t.checkPoint[d].Count >= 6, d + " levels");
            Assert.All(t.checkPoint[d], level => Assert.Equal(level.computerNumbers, level.levelComputers.Count));
        }
    }

    [Fact]
    public void EveryCostumeSkillAndTaskTableLoads()
    {
        LoadingResources t = Tables();
        Assert.NotEmpty(t.costumeBodyData);
        Assert.NotEmpty(t.costumeHeadData);
        Assert.NotEmpty(t.costumeFaceData);
        Assert.Equal(9, t.costumeExhaustData.Count);
        Assert.All(t.roleSaveData.Values.SelectMany(r => r.roleData).SelectMany(r => r.skillID), s => Assert.True(t.skillData.ContainsKey(s), s + " skill rows"));
        Assert.NotEmpty(t.dailyTaskData);
        Assert.NotEmpty(t.growthTaskKindsData);
    }

    // The quick level (Easy index 1) asks first place, inside 120 s and 5 stars: the racer's stars complete the star task in the
    // race, and the result shows all three stars.
    [Fact]
    public void CollectedStarsCompleteTheStarTaskAndAddItsStarToTheResult()
    {
        GameRun.InLobby<RuleTests>(nameof(StarRace));
    }

    static void StarRace()
    {
        Player.Boot();
        GameRun.Typed("click Btn_other", "wait 3", "click LevelModeBtn", "wait 0.5", "click LevelHintConfirmBtn", "wait 2", "click AnyClickToStart", "wait 2",
            "touch star", "touch star", "touch star", "touch star", "touch star");
        Assert.True(TaskShowManager.instance.TaskProgressTexts[2].transform.parent.Find("True").gameObject.activeSelf);
        GameRun.Typed("touch Finish", "wait 8");
        Assert.True(LevelEndStat.instance.StarSprite[2].renderer.enabled);
    }

    class Recorder : State<System.Collections.Generic.List<string>>
    {
        readonly string name;
        readonly bool handles;

        public Recorder(string name, bool handles = false)
        {
            this.name = name;
            this.handles = handles;
        }

        public override void Enter(System.Collections.Generic.List<string> log) { log.Add("enter " + name); }
        public override void Exit(System.Collections.Generic.List<string> log) { log.Add("exit " + name); }
        public override bool OnMessage(System.Collections.Generic.List<string> log, Telegram t)
        {
            log.Add("message " + name);
            return handles;
        }
    }

    [Fact]
    public void StateMachineChangesStateOnceAndDispatchesToCurrentThenGlobal()
    {
        var log = new System.Collections.Generic.List<string>();
        var machine = new StateMachine<System.Collections.Generic.List<string>>(log);
        Recorder run = new Recorder("run"), jump = new Recorder("jump", true), global = new Recorder("global", true);
        machine.SetGlobalStateState(global);
        machine.SetCurrentState(run);
        machine.ChangeState(run);
        machine.ChangeState(jump);
        Assert.True(machine.HandleMessage(new Telegram()));
        machine.ChangeState(run);
        Assert.Same(jump, machine.PreviousState());
        Assert.True(machine.HandleMessage(new Telegram()));
        Assert.Equal(new[] { "enter global", "enter run", "exit run", "enter jump", "message jump", "exit jump", "enter run", "message run", "message global" }, log);
    }
}
