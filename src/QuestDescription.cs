/// <summary>
/// Four quest enums for period, reward kind, state and type, each numbered from zero in declaration
/// order.
/// </summary>
public enum QuestPeriod
{
   Persistent,
   Daily 
}

public enum QuestReward
{
    Cherry,
    Gold,
    Life,
    PGB,
    IGB
}

public enum QuestState
{
    Completed,
    InProgress
}

public enum QuestType
{
    Dummy,
    PassMaxLevel,
    DailyHarvest,
    DailyChallenge,
    DailyCollection,
    LoginToFacebook,
    SendLives,
    RegionalStarCount
}
