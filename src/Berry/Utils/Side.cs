/*
 * Eight board directions: four straight sides, then four diagonals.
 */
namespace Berry.Utils
{
    public enum Side
    {
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
