using System;

/// <summary>
/// How much of the bonus bar (MatchMeter) each kind of match fills, in percent; set on Config.
/// </summary>
[Serializable]
public class BonusBarPercentage
{
    public int match3;
    public int match4;
    public int match5;
    public int matchTL;
    public int cascade;
    public int charmStreak;
}
