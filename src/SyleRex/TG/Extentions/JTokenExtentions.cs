using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Extentions
{
    public static class JTokenExtentions
    {
        /// <summary>
        /// The value under key as T, or T's default when the key or its value is missing.
        /// </summary>
        public static T TryGet<T>(this JToken token, string key)
        {
            JToken value = token != null ? token[key] : null;
            return value == null || value.Type == JTokenType.Null ? default(T) : value.ToObject<T>();
        }
    }
}
