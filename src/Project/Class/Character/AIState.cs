/// <summary>
/// AIState and AIKinds enums. AIState starts at Null (0), and AIKinds starts at 1.
/// </summary>
public enum AIState
{
    Null,
    Silent,
    Lively
}

//随机取 1..3
public enum AIKinds
{
    Difficult = 1,
    Interactive = 2
}
