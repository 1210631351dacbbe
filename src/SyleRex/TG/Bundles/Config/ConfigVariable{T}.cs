/*
 * Typed base that stores a single value under the JSON name "Value".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Bundles.Config
{
    public abstract class ConfigVariable<T> : ConfigVariable
    {
        [JsonProperty("Value")]
        public T Value;

        protected ConfigVariable()
        {
        }

        protected ConfigVariable(T value, string mutationId, string segmentId) : base(mutationId, segmentId)
        {
            Value = value;
        }

        protected ConfigVariable(JToken jtoken, string mutationId, string segmentId) : base(mutationId, segmentId)
        {
            // Only a plain JSON value is converted; a null reference, an object or an array token
            // leaves Value at default(T).
            if (jtoken is JValue)
            {
                Value = jtoken.Value<T>();
            }
        }
    }
}
