/*
 * Holds a binary-file descriptor as a config variable, built either from a ready BinaryInfo or
 * from a JSON token. Its Binary type routes it through the serialization and API switches.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigBinary : ConfigVariable
    {
        [JsonProperty("Value")]
        public readonly BinaryInfo Value;

        [JsonConstructor]
        public ConfigBinary()
        {

        }

        public ConfigBinary(BinaryInfo value, string mutationId = null, string segmentId = null) : base(mutationId,
            segmentId)
        {
            Value = value;
        }

        public ConfigBinary(JToken jtoken, string mutationId = null, string segmentId = null) : base(mutationId,
            segmentId)
        {
            // Goes through BinaryInfoConverter, which BinaryInfo's attribute selects.
            Value = jtoken.ToObject<BinaryInfo>();
        }

        public override ConfigDataType Type => ConfigDataType.Binary;
    }
}
