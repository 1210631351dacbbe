/*
 * Classifies path elements as unknown, array, or array index, with fixed numeric values.
 */
namespace SyleRex.TG.Mediator
{
    public enum PathElementType
    {
        Unknown = 0,
        Array = 1,
        ArrayIndex = 2
    }
}
