/// <summary>
/// The three stars of the score bar, in the order they are reached.
/// </summary>
public enum StarType
{
    First,
    Second,
    Third
}
