/*
 * JSON facade that serializes objects, deserializes from text or a JToken, or populates an
 * existing target.
 */
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Json
{
    public interface IJsonSerializer
    {
        string Serialize(object obj);

        T Deserialize<T>(string json);

        T Deserialize<T>(JToken jToken);

        void DeserializeTo<T>(string json, T target);
    }
}
