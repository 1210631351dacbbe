/*
 * RegisteredItems carries no data beyond fixed RTTI names. Its converter writes an empty object,
 * and reads by skipping the token and creating a new instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(RegisteredItems_JsonNetConverter))]
    public class RegisteredItems
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "RegisteredItems";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.RegisteredItems";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public RegisteredItems() {}

    }

    public class RegisteredItems_JsonNetConverter : JsonNetConverter<RegisteredItems>
    {
        /// <summary>
        /// Nothing of v is read, so the output is {} for any instance, null included.
        /// </summary>
        public override void WriteJson(JsonWriter writer, RegisteredItems v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override RegisteredItems ReadJson(JsonReader reader, Type objectType, RegisteredItems existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole token so the reader ends after it, and existingValue is
            // never reused.
            reader.Skip();
            return new RegisteredItems();
        }
    }
}
