/*
 * A credentials record with no fields, with its RTTI names and a converter that writes {} and
 * turns any JSON value into a new empty instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Facebook
{
    [JsonConverter(typeof(FacebookCresdData_JsonNetConverter))]
    public class FacebookCresdData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook";
        public static readonly string RTTI_CLASSNAME = "FacebookCresdData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookCresdData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FacebookCresdData() {}

    }

    public class FacebookCresdData_JsonNetConverter : JsonNetConverter<FacebookCresdData>
    {
        /// <summary>
        /// The output is always {}; nothing is read from v.
        /// </summary>
        public override void WriteJson(JsonWriter writer, FacebookCresdData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override FacebookCresdData ReadJson(JsonReader reader, Type objectType, FacebookCresdData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The value, however deeply nested, is skipped so the parent reader stays in step; any
            // fields it held are dropped.
            reader.Skip();
            return new FacebookCresdData();
        }
    }
}
