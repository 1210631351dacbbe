namespace SharedCore
{
    /// <summary>
    /// A value held by reference, so a coroutine or a callback can hand a result back.
    /// </summary>
    public class ReferenceValue<T>
    {
        public T Value;

        public ReferenceValue()
        {
        }

        public ReferenceValue(T value)
        {
            Value = value;
        }
    }
}
