//CharacterMessage.GetRankTarget 的排名下标：rank 为第一名
public enum Sort
{
    rank
}
