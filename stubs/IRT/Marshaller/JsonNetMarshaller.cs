// Stands in for the IRT runtime: the JSON marshaller over Newtonsoft.Json.
using Newtonsoft.Json;

namespace IRT.Marshaller.JsonDotNet
{
    /// <summary>
    /// The models carry their own converters. Dates stay strings while reading, because those
    /// converters parse them with the JsonNetTimeFormats patterns.
    /// </summary>
    public class JsonNetMarshaller : IJsonMarshaller
    {
        private readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None
        };

        public string Marshal<I>(I data)
        {
            return JsonConvert.SerializeObject(data, typeof(I), settings);
        }

        public O Unmarshal<O>(string data)
        {
            return JsonConvert.DeserializeObject<O>(data, settings);
        }
    }
}
