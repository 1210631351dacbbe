/*
 * An ad data record with no fields, along with its RTTI names and a converter that always writes
 * an empty JSON object and reads any value as a fresh instance.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Facebook
{
    [JsonConverter(typeof(FacebookAdData_JsonNetConverter))]
    public class FacebookAdData
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook";
        public static readonly string RTTI_CLASSNAME = "FacebookAdData";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdData";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public FacebookAdData() {}

    }

    public class FacebookAdData_JsonNetConverter : JsonNetConverter<FacebookAdData>
    {
        /// <summary>
        /// Writes {} regardless of v, so nothing of the instance reaches the output.
        /// </summary>
        public override void WriteJson(JsonWriter writer, FacebookAdData v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public override FacebookAdData ReadJson(JsonReader reader, Type objectType, FacebookAdData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip moves the reader past the whole value, nested content included, so the
            // enclosing reader resumes at the next token; the content itself is discarded.
            reader.Skip();
            return new FacebookAdData();
        }
    }
}
