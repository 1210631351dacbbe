/*
 * Gives InvalidPaymentFailure, a type with no fields, a fixed package and class name and a JSON
 * form that is always an empty object. Writing emits {}. Reading discards whatever object is
 * present and returns a new instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper {
    /// <summary>
    /// Json.NET picks this converter from the attribute wherever the type is serialized.
    /// </summary>
    [JsonConverter(typeof(InvalidPaymentFailure_JsonNetConverter))]
    public class InvalidPaymentFailure {
        /// <summary>
        /// The three RTTI strings are constants, so every instance reports the same names.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly string RTTI_CLASSNAME = "InvalidPaymentFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InvalidPaymentFailure";

        public InvalidPaymentFailure() {
        }

        public string GetPackageName() {
            return RTTI_PACKAGE;
        }

        public string GetClassName() {
            return RTTI_CLASSNAME;
        }

        public string GetFullClassName() {
            return RTTI_FULLCLASSNAME;
        }
    }

    public class InvalidPaymentFailure_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InvalidPaymentFailure> {
        public InvalidPaymentFailure_JsonNetConverter() {
        }

        public override void WriteJson(JsonWriter writer, InvalidPaymentFailure v, JsonSerializer serializer) {
            writer.WriteStartObject();

            writer.WriteEndObject();
        }

        public override InvalidPaymentFailure ReadJson(JsonReader reader, System.Type objectType, InvalidPaymentFailure existingValue,
                                       bool hasExistingValue, JsonSerializer serializer) {
            // Skip moves past the whole current token, nested content included, so the reader ends
            // up where the caller expects even though nothing is read from it.
            reader.Skip();
            return new InvalidPaymentFailure
            (
            );
        }
    }
}
