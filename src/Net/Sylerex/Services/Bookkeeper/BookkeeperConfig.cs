/*
 * Defines an empty BookkeeperConfig that round-trips through JSON as {}. Any keys in the input are
 * skipped, and a fresh instance is returned.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(BookkeeperConfig_JsonNetConverter))]
    public class BookkeeperConfig
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "BookkeeperConfig";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.BookkeeperConfig";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public BookkeeperConfig() {}

    }

    public class BookkeeperConfig_JsonNetConverter : JsonNetConverter<BookkeeperConfig>
    {
        public override void WriteJson(JsonWriter writer, BookkeeperConfig v, JsonSerializer serializer)
        {
            // Always an empty object, since the class has no properties to write.
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override BookkeeperConfig ReadJson(JsonReader reader, Type objectType, BookkeeperConfig existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the value and everything it contains, leaving the reader positioned
            // for whatever follows.
            reader.Skip();
            return new BookkeeperConfig();
        }
    }
}
