/*
 * Converts a literal node to and from JSON with "value", "valueType" and "type" fields. The raw
 * JSON value is passed unchanged to the LiteralExpression constructor, together with the parsed
 * variable type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.General;
using System;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class LiteralExpressionParser : JsonNetConverter<LiteralExpression>
    {
        public override LiteralExpression ReadJson(JsonReader reader, Type objectType, LiteralExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // The value stays a JToken here, whatever its JSON kind.
            var value = jToken["value"];
            // A missing or unrecognised valueType makes VariableTypeUtils.Parse throw.
            var type = VariableTypeUtils.Parse((string) jToken["valueType"]);
            return new LiteralExpression(value, type);
        }

        public override void WriteJson(JsonWriter writer, LiteralExpression value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("value");
            serializer.Serialize(writer, value.Value);

            writer.WritePropertyName("valueType");
            writer.WriteValue(VariableTypeUtils.ToString(value.ValueType));

            // "type" is written last. The reader loads the whole token before looking at it, so
            // field order does not matter.
            writer.WritePropertyName("type");
            writer.WriteValue("Literal");

            writer.WriteEndObject();
        }
    }
}
