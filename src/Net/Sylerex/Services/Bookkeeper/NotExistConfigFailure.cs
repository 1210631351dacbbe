/*
 * A marker type with no fields, carried in JSON as {}. WriteJson emits only an empty object.
 * ReadJson discards the incoming token and everything nested in it, then returns a freshly
 * constructed instance, so any content sent alongside is lost. The three getters return the fixed
 * RTTI names declared at the top of the class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  NotExistConfigFailure
    /// </summary>
    [JsonConverter(typeof(NotExistConfigFailure_JsonNetConverter))]
    public class NotExistConfigFailure
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly System.String RTTI_CLASSNAME = "NotExistConfigFailure";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.NotExistConfigFailure";

        public NotExistConfigFailure() : base()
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
    ///  NotExistConfigFailure_JsonNetConverter
    /// </summary>
    public class NotExistConfigFailure_JsonNetConverter : IRT.Marshaller.JsonNetConverter<NotExistConfigFailure>
    {

        public NotExistConfigFailure_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, NotExistConfigFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();

        }

        public override NotExistConfigFailure ReadJson(JsonReader reader, Type objectType, NotExistConfigFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the whole current value, nested tokens included. The reader then ends
            // up past it as the serializer requires, and nothing from the JSON reaches the new
            // instance.
            reader.Skip();

            return new NotExistConfigFailure();
        }
    }
}
