/*
 * Writes CollectNotAvailableFailure as {} and reads it back by discarding whatever JSON stands in
 * its place.
 */
namespace Net.Sylerex.Services.Bookkeeper {
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using IRT.Marshaller;


	public class CollectNotAvailableFailure_JsonNetConverter : JsonNetConverter<CollectNotAvailableFailure> {
		public CollectNotAvailableFailure_JsonNetConverter() {
		}
		
		public override void WriteJson(JsonWriter writer, CollectNotAvailableFailure v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WriteEndObject();
		}
		
		public override CollectNotAvailableFailure ReadJson(JsonReader reader, Type objectType, CollectNotAvailableFailure existingValue, Boolean hasExistingValue, JsonSerializer serializer) {
			// Skip moves the reader past the current token and any children, so any content, even
			// a non-empty object, still yields a fresh empty instance.
			reader.Skip();
			return new CollectNotAvailableFailure();
		}
	}
}
