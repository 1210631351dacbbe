/*
 * Wraps a list of PortalAppPackage values as a response payload under the single JSON key all.
 * Each element passes through the shared serializer. A package has no fields, so every element is
 * written as {} and read back as a new empty instance.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(PackagesResponse_JsonNetConverter))]
    public class PackagesResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "PackagesResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.PackagesResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The parameterless constructor starts with an empty list. The second constructor keeps
        /// the caller's list, even a null one.
        /// </summary>
        public PackagesResponse() { All = new List<PortalAppPackage>(); }
        public PackagesResponse(List<PortalAppPackage> all) { All = all; }

        public List<PortalAppPackage> All { get; set; }
    }

    public class PackagesResponse_JsonNetConverter : JsonNetConverter<PackagesResponse>
    {
        public override void WriteJson(JsonWriter writer, PackagesResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null All becomes a JSON null.
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override PackagesResponse ReadJson(JsonReader reader, Type objectType, PackagesResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The all key is required and throws when it is absent. all: null yields a null All.
            return new PackagesResponse(jo["all"].ToObject<List<PortalAppPackage>>(serializer));
        }
    }
}
