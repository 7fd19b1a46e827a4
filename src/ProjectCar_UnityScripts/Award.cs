/// <summary>
/// A reward entry: an AwardType kind paired with an integer amount.
/// </summary>
public class Award
{
    public AwardType awardType;
    public int awardNum;
}
