/*
 * Wraps Newtonsoft's JsonConvert with one settings object. Subclasses replace or adjust that
 * object in their constructors, which run after this field initializer.
 */
using Newtonsoft.Json;
using SyleRex.TG.Json;

namespace SyleRex.TG.Json
{
    public class BaseJsonSerializer : IJsonSerializer
    {
        /// <summary>
        /// None leaves date-like strings as strings instead of converting them to DateTime.
        /// </summary>
        protected JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None
        };

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public T Deserialize<T>(Newtonsoft.Json.Linq.JToken jToken) => jToken.ToObject<T>(JsonSerializer.Create(settings));

        public void DeserializeTo<T>(string json, T target) => JsonConvert.PopulateObject(json, target, settings);
    }
}
