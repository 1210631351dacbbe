/*
 * Maps NotExistConfigFailure to and from JSON as an empty object. On reading it skips the incoming
 * token entirely and returns a new, field-less instance.
 */
using System;
using IRT;

namespace Net.Sylerex.Services.Vortex {
	public class NotExistConfigFailure_JsonNetConverter: IRT.Marshaller.JsonNetConverter<NotExistConfigFailure> {

        public NotExistConfigFailure_JsonNetConverter() { }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, NotExistConfigFailure v, Newtonsoft.Json.JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override NotExistConfigFailure ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, NotExistConfigFailure existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) {
            // The incoming value is skipped rather than inspected, so any properties in it are
            // ignored.
            reader.Skip();
            return new NotExistConfigFailure();
        }
    }
}
