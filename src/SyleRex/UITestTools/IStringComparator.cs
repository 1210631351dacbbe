/*
 * Contract for deciding whether a given text counts as equal under the implementer's own rule.
 */
namespace SyleRex.UITestTools
{
    public interface IStringComparator
    {
        bool TextEquals(string text);
    }
}
