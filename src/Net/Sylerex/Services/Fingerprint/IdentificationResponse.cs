/*
 * Response DTO carrying a single IdentityId, with a Json.NET converter that writes it under the
 * "identity" key and reads it back from that same key.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(IdentificationResponse_JsonNetConverter))]
    public class IdentificationResponse
    {
        /// <summary>
        /// These constants back the three Get*Name methods; the full name is the package plus "."
        /// plus the class name.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "IdentificationResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.IdentificationResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The parameterless constructor leaves Identity null.
        /// </summary>
        public IdentificationResponse() {}
        public IdentificationResponse(IdentityId identity) { Identity = identity; }

        public IdentityId Identity { get; set; }
    }

    public class IdentificationResponse_JsonNetConverter : JsonNetConverter<IdentificationResponse>
    {
        public override void WriteJson(JsonWriter writer, IdentificationResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Identity goes through the serializer rather than WriteValue, so any converter
            // attached to IdentityId applies.
            writer.WritePropertyName("identity"); serializer.Serialize(writer, v.Identity);
            writer.WriteEndObject();
        }

        public override IdentificationResponse ReadJson(JsonReader reader, Type objectType, IdentificationResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Extra properties are ignored. A missing "identity" key makes jo["identity"] null, so
            // the ToObject call throws NullReferenceException.
            return new IdentificationResponse(jo["identity"].ToObject<IdentityId>(serializer));
        }
    }
}
