/*
 * Defines a failure case without fields, written by its converter as an empty JSON object. When
 * read back, the incoming value is skipped unexamined and a new instance is returned, so any
 * payload a sender attaches never reaches the caller.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(GrantUnknownItemsFailure_JsonNetConverter))]
    public class GrantUnknownItemsFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "GrantUnknownItemsFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.GrantUnknownItemsFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public GrantUnknownItemsFailure() {}

    }

    public class GrantUnknownItemsFailure_JsonNetConverter : JsonNetConverter<GrantUnknownItemsFailure>
    {
        /// <summary>
        /// The instance v is ignored because there is nothing to write; every instance produces the
        /// same {}.
        /// </summary>
        public override void WriteJson(JsonWriter writer, GrantUnknownItemsFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override GrantUnknownItemsFailure ReadJson(JsonReader reader, Type objectType, GrantUnknownItemsFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the entire value so the surrounding reader stays in step; a non-empty
            // or non-object value still yields an empty instance.
            reader.Skip();
            return new GrantUnknownItemsFailure();
        }
    }
}
