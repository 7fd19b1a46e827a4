/*
 * Award-range row: SetData takes a boxed int index, which picks the range sprite and shows the
 * background on even rows only.
 */
using UnityEngine;

public class RankAwardBar : RankBar
{
    private int index;
    public tk2dSprite rankRankSprite;
    public Transform BG;

    public int Index
    {
        get { return index; }
        set
        {
            index = value;
            BG.renderer.enabled = (index % 2 == 0);
            rankRankSprite.SetSprite("WeekRankAwardRangeText_" + index);
        }
    }

    public override void SetData(object data)
    {
        Index = (int)data;
    }
}
