/*
 * Holds a general failure: a signed byte code and a text message. Its converter emits {"code": …,
 * "message": …} and rebuilds the object from those two names through the constructor. Layout and
 * limits match CommonFailure, but the two are distinct types with distinct RTTI names.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Shared
{
    [JsonConverter(typeof(GenericFailure_JsonNetConverter))]
    public class GenericFailure
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.shared";
        public static readonly string RTTI_CLASSNAME = "GenericFailure";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.shared.GenericFailure";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public GenericFailure() {}
        public GenericFailure(sbyte code, string message) { Code = code; Message = message; }

        public sbyte Code { get; set; }
        public string Message { get; set; }
    }

    public class GenericFailure_JsonNetConverter : JsonNetConverter<GenericFailure>
    {
        public override void WriteJson(JsonWriter writer, GenericFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // WriteValue(sbyte) emits a plain JSON integer, for example -3 rather than a string.
            writer.WritePropertyName("code"); writer.WriteValue(v.Code);
            // A null Message still produces the property, with the value null.
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WriteEndObject();
        }

        public override GenericFailure ReadJson(JsonReader reader, Type objectType, GenericFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // The object is loaded whole and read by key, so field order is free. A code such as
            // 200 does not fit sbyte, and its conversion fails instead of wrapping round.
            return new GenericFailure(jo["code"].Value<sbyte>(), jo["message"].Value<string>());
        }
    }
}
