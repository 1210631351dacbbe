/// <summary>
/// The side that docked icons sit on: Left is 0 and the default, Right is 1.
/// </summary>
public enum DockedIconsSide
{
    Left,
    Right
}
