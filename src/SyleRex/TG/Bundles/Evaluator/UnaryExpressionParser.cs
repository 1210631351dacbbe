/*
 * Converts a one-operand node to and from JSON with "operator" and "argument" fields. The argument
 * can be any expression node.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class UnaryExpressionParser : JsonNetConverter<UnaryExpression>
    {
        public override UnaryExpression ReadJson(JsonReader reader, Type objectType, UnaryExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // "argument" must be present, because ToObject is called on it directly. The operator
            // is kept as plain text.
            return new UnaryExpression
            {
                Operator = (string) jToken["operator"],
                Argument = jToken["argument"].ToObject<BaseExpression>()
            };
        }

        public override void WriteJson(JsonWriter writer, UnaryExpression value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("type");
            // This is the type name that BaseExpressionParser maps back to UnaryExpression.
            writer.WriteValue("UnaryExpression");

            writer.WritePropertyName("operator");
            writer.WriteValue(value.Operator);

            writer.WritePropertyName("argument");
            // The argument is written by the converter for its runtime type.
            serializer.Serialize(writer, value.Argument);

            writer.WriteEndObject();
        }
    }
}
