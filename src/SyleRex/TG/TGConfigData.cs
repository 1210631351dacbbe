/*
 * Abstract base for named config entries, where each subclass reports its kind of value through
 * Type.
 */
namespace SyleRex.TG
{
    public abstract class TGConfigData
    {
        public readonly string Name;

        public abstract TGConfigDataType Type { get; }

        protected TGConfigData(string name)
        {
            Name = name;
        }
    }
}
