//游戏模式；PVP普通对战的旧名（GameMode、PVP、PVPBattle、Normal）与PVPNormal同值，联网判断用 (int)gameModeType == 0
public enum GameModeType
{
    /// <summary>
    /// Because all five aliases share 0, converting the value back to a name is not a reliable way
    /// to tell them apart.
    /// </summary>
    PVPNormal = 0,
    GameMode = 0,
    PVP = 0,
    PVPBattle = 0,
    Normal = 0,
    /// <summary>
    /// Only the values matter here; None, at 3, lies outside the playable modes.
    /// </summary>
    PVPLadder = 1,
    Level = 2,
    None = 3
}

public enum CompetitionModeType
{
    Null,
    Ranking,
    Obstacle,
    Kill,
    Star,
    Crazy,
    YouXiJuQing
}

public enum MainCompetitionType
{
    Ranking,
    RaceTime,
    StrikeKill,
    ScoreMatch
}

public enum MinorCompetitionType
{
    Rank,
    RaceTime,
    StrikeKill,
    Score,
    BeHit,
    SkillThrow,
    MountThrow
}

//存档按 0..2 分三档难度；Common（普通）即 Easy
public enum LevelModeDifficultyType
{
    /// <summary>
    /// Easy and Common share 0, so either name writes and reads the same stored difficulty.
    /// </summary>
    Easy = 0,
    Common = 0,
    Hard = 1,
    Hardest = 2
}

//服务器下发的地图编号与 GameMap/StageChunkInfo 中的名字
public enum MapTheme
{
    Forest,
    Snow,
    Street
}
