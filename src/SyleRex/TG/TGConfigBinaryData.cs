/*
 * Wraps a binary config element as a named TGConfigData. It builds a TGBinaryInfo from the
 * element's Value, reports the Binary type, and converts implicitly to TGBinaryInfo.
 */
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG
{
    public class TGConfigBinaryData : TGConfigData
    {
        public readonly TGBinaryInfo Value;

        public TGConfigBinaryData(string name, ConfigBinary binary) : base(name)
        {
            Value = new TGBinaryInfo(binary.Value);
        }

        public override TGConfigDataType Type
        {
            get { return TGConfigDataType.Binary; }
        }

        public static implicit operator TGBinaryInfo(TGConfigBinaryData data)
        {
            return data.Value;
        }
    }
}
