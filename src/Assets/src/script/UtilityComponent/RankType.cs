//排行面板种类：上周排行（windowPanels 0/1）与奖励说明
public enum RankType
{
    lastWeekPlayerLadder,
    lastWeekPlayerWeekly,
    /// <summary>
    /// PlayerLadderAward is 2, so the three award entries hold values 2 through 4.
    /// </summary>
    PlayerLadderAward,
    PlayerWeeklyAward,
    PlayerStarAward
}
