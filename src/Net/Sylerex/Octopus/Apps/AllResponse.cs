/*
 * Carries the list of App values and reads and writes it as {"all": [...]}, with each App going
 * through the App mapping via the shared serializer. The RTTI strings are static, so the three Get
 * methods return the same names for every instance.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(AllResponse_JsonNetConverter))]
    public class AllResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "AllResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.AllResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public AllResponse() { All = new List<App>(); }
        /// <summary>
        /// Keeps the given list reference. Passing null leaves All null, and WriteJson then writes
        /// "all": null.
        /// </summary>
        public AllResponse(List<App> all) { All = all; }

        public List<App> All { get; set; }
    }

    public class AllResponse_JsonNetConverter : JsonNetConverter<AllResponse>
    {
        public override void WriteJson(JsonWriter writer, AllResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override AllResponse ReadJson(JsonReader reader, Type objectType, AllResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Reads only the "all" key, which must be present.
            return new AllResponse(jo["all"].ToObject<List<App>>(serializer));
        }
    }
}
