/*
 * Wraps an AppID as the JSON object {"id": ...} and leaves the id's own form to the serializer, so
 * whatever the serializer produces for AppID appears under "id". The whole object is loaded before
 * reading, so extra keys are ignored and key order is free.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(App_JsonNetConverter))]
    public class App
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "App";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.App";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public App() {}
        public App(AppID id) { Id = id; }

        public AppID Id { get; set; }
    }

    public class App_JsonNetConverter : JsonNetConverter<App>
    {
        public override void WriteJson(JsonWriter writer, App v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("id"); serializer.Serialize(writer, v.Id);
            writer.WriteEndObject();
        }

        public override App ReadJson(JsonReader reader, Type objectType, App existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The read and write keys are both "id" and must change together; the key must be
            // present here.
            return new App(jo["id"].ToObject<AppID>(serializer));
        }
    }
}
