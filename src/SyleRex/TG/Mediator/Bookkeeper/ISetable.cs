/*
 * Receives a value of type T through SetValue.
 */
namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface ISetable<T>
    {
        void SetValue(T value);
    }
}
