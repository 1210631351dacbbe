/*
 * Maps ExpiredEventFailure to and from JSON. It writes an empty object, and on reading it skips
 * whatever token is present and returns a new instance, because the type has no state to restore.
 */
using System;
using IRT;

namespace Net.Sylerex.Services.Vortex {
	public class ExpiredEventFailure_JsonNetConverter: IRT.Marshaller.JsonNetConverter<ExpiredEventFailure> {

        public ExpiredEventFailure_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, ExpiredEventFailure v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override ExpiredEventFailure ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, ExpiredEventFailure existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // Skip moves the reader past the whole token, including any nested content, so the
            // outer read continues at the right place.
            reader.Skip();
            return new ExpiredEventFailure();
        }
    }
}
