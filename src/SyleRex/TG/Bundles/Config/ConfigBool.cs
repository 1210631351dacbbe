/*
 * Wraps a boolean config value. The JSON-token constructor sets Value only from a plain JSON value
 * and leaves false for an object or array token.
 */
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigBool : ConfigVariable<bool>
    {
        public ConfigBool(bool value, string mutationId = null, string segmentId = null) : base(value, mutationId,
            segmentId)
        {
        }

        public ConfigBool(JToken jtoken, string mutationId = null, string segmentId = null) : base(jtoken, mutationId,
            segmentId)
        {
        }

        public override ConfigDataType Type => ConfigDataType.Boolean;
    }
}
