/*
 * Base class for rank rows. Every frame it tells its RankScollBase, passing initIndex, when the
 * row has moved above upTrigger or below downTrigger. Subclasses fill the row through SetData.
 */
using UnityEngine;

public class RankBar : MonoBehaviour
{
    public int initIndex;
    public int posIndex;
    public RankType rankType;

    private Transform upTrigger;
    private Transform downTrigger;

    protected long dbid;
    protected int rankValue;
    protected int level;
    protected string playerName;
    protected string headImg;

    public RankScollBase scroll;

    void Start()
    {
        // The triggers are copied from scroll in Start, so scroll must be assigned before then.
        upTrigger = scroll.upTrigger;
        downTrigger = scroll.downTrigger;
    }

    void Update()
    {
        if (transform.position.y > upTrigger.position.y)
        {
            scroll.RankBarMove(true, initIndex);
        }
        else if (transform.position.y < downTrigger.position.y)
        {
            scroll.RankBarMove(false, initIndex);
        }
    }

    public virtual void SetData(object data) { }
}
