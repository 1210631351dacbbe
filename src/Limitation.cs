/// <summary>
/// What ends a level: running out of moves or of time.
/// </summary>
public enum Limitation
{
    Moves,
    Time
}
