using System;

/// <summary>
/// Saved progress of one Sunshine Streak event (UserData.SunshineStreakProgress, by event id).
/// </summary>
[Serializable]
public class SunshineStreakEventData
{
    /// <summary>
    /// Main-map levels won in a row since the last loss.
    /// </summary>
    public int Streak;

    /// <summary>
    /// The streak can be bought back with a video again from this time on (UTC).
    /// </summary>
    public DateTime NextAdTime = DateTime.MinValue;
}
