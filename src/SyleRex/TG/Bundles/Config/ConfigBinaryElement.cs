/*
 * Holds a config variable whose value is a TGBinaryInfo. The value is either created empty or
 * parsed from a JSON token, and the token is also passed to the ConfigVariable base.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigBinaryElement : ConfigVariable
    {
        [JsonProperty("Value")] 
        public TGBinaryInfo Value;

        public ConfigBinaryElement():base()
        {
            Value = new TGBinaryInfo();
        }

        public ConfigBinaryElement(JToken jObject):base(jObject)
        {
            // A bare JValue is not parsed into a TGBinaryInfo, so the constructor returns before
            // Value is assigned.
            if (jObject is JValue)
            {
                return;
            }

            Value = new TGBinaryInfo(jObject);
        }
    }
}
