using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.General;
using System;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class MemberExpressionParser : JsonNetConverter<MemberExpression>
    {
        public override MemberExpression ReadJson(JsonReader reader, Type objectType, MemberExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // valueType is parsed first; an unknown type fails before any name is read.
            var memberType = VariableTypeUtils.Parse((string) jToken["valueType"]);

            // The full name and the object and property names are stored separately; the reader
            // does not check that they agree.
            return new MemberExpression(
                (string) jToken["name"],
                (string) jToken["object"]["name"],
                (string) jToken["property"]["name"],
                memberType);
        }

        public override void WriteJson(JsonWriter writer, MemberExpression value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("type");
            writer.WriteValue("MemberExpression");

            // FullPath is written under "name" so the reader restores it as the first constructor
            // argument.
            writer.WritePropertyName("name");
            writer.WriteValue(value.FullPath);

            writer.WritePropertyName("valueType");
            writer.WriteValue(VariableTypeUtils.ToString(value.MemberType));

            writer.WritePropertyName("object");
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(value.ObjectName);
            writer.WriteEndObject();

            writer.WritePropertyName("property");
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(value.PropertyName);
            writer.WriteEndObject();

            writer.WriteEndObject();
        }
    }
}
