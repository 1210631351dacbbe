/*
 * Converts a two-operand node to and from JSON with "operator", "left" and "right" fields. Each
 * operand is read as a general expression node, so operands may be any node kind.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class BinaryExpressionParser : JsonNetConverter<BinaryExpression>
    {
        public override BinaryExpression ReadJson(JsonReader reader, Type objectType, BinaryExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // Both "left" and "right" must be present, because ToObject is called on them
            // directly. existingValue is ignored, and a new node is built each time.
            return new BinaryExpression
            {
                Operator = (string) jToken["operator"],
                Left = jToken["left"].ToObject<BaseExpression>(),
                Right = jToken["right"].ToObject<BaseExpression>()
            };
        }

        public override void WriteJson(JsonWriter writer, BinaryExpression value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // The "type" field is what BaseExpressionParser dispatches on when reading this node
            // back.
            writer.WritePropertyName("type");
            writer.WriteValue("BinaryExpression");

            writer.WritePropertyName("operator");
            writer.WriteValue(value.Operator);

            writer.WritePropertyName("left");
            // Operands go through the serializer, so each one is written by the converter for its
            // own runtime type.
            serializer.Serialize(writer, value.Left);

            writer.WritePropertyName("right");
            serializer.Serialize(writer, value.Right);

            writer.WriteEndObject();
        }
    }
}
