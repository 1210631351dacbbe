/*
 * Numeric config value stored as a double with a truncated int copy. It is read either from a bare
 * JSON number or from an object's "Value" property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigNumber : ConfigVariable
    {
        [JsonProperty("Value")]
        public double ValueDouble;

        public int ValueInt;

        public ConfigNumber()
        {
            ValueDouble = 0;
            ValueInt = 0;
        }

        public ConfigNumber(JToken jtoken, string mutationId = null, string segmentId = null) : base(mutationId,
            segmentId)
        {
            if (jtoken is JValue)
            {
                ValueDouble = jtoken.Value<double>();
                // The cast truncates toward zero, e.g. 3.7 gives 3 and -3.7 gives -3.
                ValueInt = (int) ValueDouble;
            }
            else
            {
                ValueDouble = (double) jtoken["Value"];
                ValueInt = (int) ValueDouble;
            }
        }

        public override ConfigDataType Type => ConfigDataType.Number;
    }
}
