/*
 * An empty marker type that serializes to the JSON object {}. Writing emits only the start and end
 * of an object. Reading skips the current token with all its children and builds a new instance,
 * so no incoming field is inspected or stored. The getters report the fixed package and class
 * names from the RTTI constants.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  NotSupportedFailure
    /// </summary>
    [JsonConverter(typeof(NotSupportedFailure_JsonNetConverter))]
    public class NotSupportedFailure
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly System.String RTTI_CLASSNAME = "NotSupportedFailure";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.NotSupportedFailure";

        public NotSupportedFailure() : base()
        {

        }

        public System.String GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public System.String GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public System.String GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }
    }

    /// <summary>
    ///  NotSupportedFailure_JsonNetConverter
    /// </summary>
    public class NotSupportedFailure_JsonNetConverter : IRT.Marshaller.JsonNetConverter<NotSupportedFailure>
    {

        public NotSupportedFailure_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, NotSupportedFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();

        }

        public override NotSupportedFailure ReadJson(JsonReader reader, Type objectType, NotSupportedFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skipping the value, including any nested properties, leaves the reader positioned
            // after it. The returned object is always a new, empty instance.
            reader.Skip();

            return new NotSupportedFailure();
        }
    }
}
