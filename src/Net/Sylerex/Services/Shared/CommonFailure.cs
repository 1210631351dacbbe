/*
 * Carries a failure as a signed byte code and a message. The converter writes them as a JSON
 * object with the properties "code" and "message", and reads them back by those same names into
 * the two-argument constructor. Renaming a property on only one side breaks the round trip.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Shared
{
    [JsonConverter(typeof(CommonFailure_JsonNetConverter))]
    public class CommonFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared";
        public static readonly string RTTI_CLASSNAME = "CommonFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.CommonFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public CommonFailure() {}
        public CommonFailure(sbyte code, string message) { Code = code; Message = message; }

        public sbyte Code { get; set; }
        public string Message { get; set; }
    }

    public class CommonFailure_JsonNetConverter : JsonNetConverter<CommonFailure>
    {
        public override void WriteJson(JsonWriter writer, CommonFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Code is written as a JSON number in the range -128 to 127.
            writer.WritePropertyName("code"); writer.WriteValue(v.Code);
            // A null Message is written as JSON null.
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WriteEndObject();
        }

        public override CommonFailure ReadJson(JsonReader reader, Type objectType, CommonFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Values are looked up by name, so property order in the input does not matter. A code
            // outside -128 to 127 in the JSON cannot be converted to sbyte.
            return new CommonFailure(jo["code"].Value<sbyte>(), jo["message"].Value<string>());
        }
    }
}
