/*
 * StorePackage defines only its RTTI names. The converter bound to it writes {}, and on reading
 * discards the token and returns a new, empty StorePackage.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(StorePackage_JsonNetConverter))]
    public class StorePackage
    {
        /// <summary>
        /// These are static and shared by all instances; the getters below simply return them.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "StorePackage";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.StorePackage";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public StorePackage() {}

    }

    public class StorePackage_JsonNetConverter : JsonNetConverter<StorePackage>
    {
        public override void WriteJson(JsonWriter writer, StorePackage v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override StorePackage ReadJson(JsonReader reader, Type objectType, StorePackage existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skipping the whole token keeps the reader positioned after the object even when the
            // object has content.
            reader.Skip();
            return new StorePackage();
        }
    }
}
