/// <summary>
/// Pairs an integer interval value with a flag for whether it is enabled.
/// </summary>
public struct ChallengeEventInterval
{
    public int Value;
    public bool Enabled;
}
