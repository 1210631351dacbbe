/*
 * Defines a failure result that holds a small numeric code and a message, together with its own
 * JSON mapping. The converter, tied to the class by the attribute, writes {"code":…, "message":…}
 * and reads the same two keys back through the two-argument constructor, so the key names in both
 * methods must stay in step.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Common
{
    [JsonConverter(typeof(BasicFailure_JsonNetConverter))]
    public class BasicFailure : BaseFailure, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.common";
        public static readonly string RTTI_CLASSNAME = "BasicFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.common.BasicFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public BasicFailure() {}
        public BasicFailure(sbyte code, string message) { Code = code; Message = message; }

        /// <summary>
        /// This is a signed byte, so only -128 to 127 can be stored, and the JSON "code" must fit
        /// that range to be read back.
        /// </summary>
        public sbyte Code { get; set; }
        public string Message { get; set; }
    }

    public class BasicFailure_JsonNetConverter : JsonNetConverter<BasicFailure>
    {
        public override void WriteJson(JsonWriter writer, BasicFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("code"); writer.WriteValue(v.Code);
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WriteEndObject();
        }

        public override BasicFailure ReadJson(JsonReader reader, Type objectType, BasicFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Keys are matched exactly as WriteJson writes them, case included.
            return new BasicFailure(jo["code"].Value<sbyte>(), jo["message"].Value<string>());
        }
    }
}
