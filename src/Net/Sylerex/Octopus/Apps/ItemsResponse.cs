/*
 * Wraps a list of PortalInventoryItem values as a response payload under the single JSON key all.
 * Reading and writing pass each element through the shared serializer. Each item itself carries no
 * fields, so every element round-trips as {}.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(ItemsResponse_JsonNetConverter))]
    public class ItemsResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.apps";
        public static readonly string RTTI_CLASSNAME = "ItemsResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.apps.ItemsResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The parameterless constructor gives an empty list. The other constructor keeps the given
        /// reference, even null.
        /// </summary>
        public ItemsResponse() { All = new List<PortalInventoryItem>(); }
        public ItemsResponse(List<PortalInventoryItem> all) { All = all; }

        public List<PortalInventoryItem> All { get; set; }
    }

    public class ItemsResponse_JsonNetConverter : JsonNetConverter<ItemsResponse>
    {
        public override void WriteJson(JsonWriter writer, ItemsResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null All is written as the JSON value null.
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override ItemsResponse ReadJson(JsonReader reader, Type objectType, ItemsResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // A missing all key throws, and all: null reads back as a null All.
            return new ItemsResponse(jo["all"].ToObject<List<PortalInventoryItem>>(serializer));
        }
    }
}
