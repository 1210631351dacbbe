/*
 * A converter that reads the token's text through DateTimeOffset.Parse and writes values through
 * the serializer unchanged.
 */
using System;
using Newtonsoft.Json;

namespace SyleRex.TG.Json
{
   
    public class DateTimeOffsetParser : JsonConverter
    {
        public override bool CanRead { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            // Applies to every type, so it suits explicit per-member use.
            return true;
        }

        public DateTimeOffsetParser()
        {
            
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Parsing uses the current culture's date formats. A null token has no Value and
            // throws here.
            var s = reader.Value.ToString();
            return DateTimeOffset.Parse(s);
		}
    }
}
