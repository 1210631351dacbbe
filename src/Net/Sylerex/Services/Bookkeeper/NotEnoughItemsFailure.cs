/*
 * A field-less marker type whose JSON form is the empty object {}. Its converter writes only the
 * opening and closing of an object. On reading it skips whatever token the reader is on, children
 * included, and returns a new instance, so the incoming content is neither checked nor kept. The
 * RTTI constants hold the names the three getters return.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  NotEnoughItemsFailure
    /// </summary>
    [JsonConverter(typeof(NotEnoughItemsFailure_JsonNetConverter))]
    public class NotEnoughItemsFailure
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly System.String RTTI_CLASSNAME = "NotEnoughItemsFailure";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.NotEnoughItemsFailure";

        public NotEnoughItemsFailure() : base()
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
    ///  NotEnoughItemsFailure_JsonNetConverter
    /// </summary>
    public class NotEnoughItemsFailure_JsonNetConverter : IRT.Marshaller.JsonNetConverter<NotEnoughItemsFailure>
    {

        public NotEnoughItemsFailure_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, NotEnoughItemsFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();

        }

        public override NotEnoughItemsFailure ReadJson(JsonReader reader, Type objectType, NotEnoughItemsFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves past the current token and all its children. This leaves the reader after
            // the value, where the serializer expects it once ReadJson returns, even if the JSON
            // held fields.
            reader.Skip();

            return new NotEnoughItemsFailure();
        }
    }
}
