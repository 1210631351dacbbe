/*
 * Defines a success result that carries only a message and attaches its own JSON converter through
 * the attribute. The converter writes it as {"message": …} and reads it back by passing that one
 * key to the one-argument constructor; any other keys in the input are ignored.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Common
{
    [JsonConverter(typeof(BasicSuccess_JsonNetConverter))]
    public class BasicSuccess : BaseSuccess, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.common";
        public static readonly string RTTI_CLASSNAME = "BasicSuccess";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.common.BasicSuccess";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public BasicSuccess() {}
        public BasicSuccess(string message) { Message = message; }

        public string Message { get; set; }
    }

    public class BasicSuccess_JsonNetConverter : JsonNetConverter<BasicSuccess>
    {
        public override void WriteJson(JsonWriter writer, BasicSuccess v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null Message is written as JSON null.
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WriteEndObject();
        }

        public override BasicSuccess ReadJson(JsonReader reader, Type objectType, BasicSuccess existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Always returns a fresh object; existingValue is not reused.
            return new BasicSuccess(jo["message"].Value<string>());
        }
    }
}
