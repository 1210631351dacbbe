/*
 * Pull direction, bottom or top, with Bottom as the zero value.
 */
namespace SyleRex.TG.Example
{
    public enum PullDirection
    {
        Bottom,
        Top
    }
}
