/*
 * Holds a numeric config variable as a double and an int, both read from the same JSON token. That
 * token is either a bare number or an object with a Value key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigNumberElement : ConfigVariable
    {
        [JsonProperty("Value")] public double ValueDouble;
        /// <summary>
        /// Only ValueDouble is bound to the JSON key Value. ValueInt is filled by the constructors
        /// and is not serialized under that key.
        /// </summary>
        public int ValueInt = 0;

        public ConfigNumberElement():base()
        {
            ValueDouble = 0;
            ValueInt = 0;
        }

        public ConfigNumberElement(JToken jObject):base(jObject)
        {
            if (jObject is JValue)
            {
                ValueDouble = jObject.Value<double>();
                ValueInt = jObject.Value<int>();
            }
            else
            {
                ValueDouble = (double) jObject["Value"];
                ValueInt = (int) jObject["Value"];
            }
        }
    }
}
