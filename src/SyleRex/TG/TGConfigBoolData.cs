/*
 * Named bool config entry that copies the element's Value once at construction, reports the Bool
 * type, and converts implicitly to bool.
 */
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG
{
    public class TGConfigBoolData : TGConfigData
    {
        public readonly bool Value;

        public TGConfigBoolData(string name, ConfigBool boolElement) : base(name)
        {
            Value = boolElement.Value;
        }

        public override TGConfigDataType Type
        {
            get { return TGConfigDataType.Bool; }
        }

        public static implicit operator bool(TGConfigBoolData data)
        {
            return data.Value;
        }
    }
}
