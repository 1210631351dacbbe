/*
 * Converts a conditional node to and from JSON with "test", "consequent" and "alternate" fields.
 * Each of the three branches is read as a general expression node and written through the
 * serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class TernaryExpressionParser : JsonNetConverter<TernaryExpression>
    {
        public override TernaryExpression ReadJson(JsonReader reader, Type objectType, TernaryExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // All three fields must be present, because ToObject is called on each one directly.
            // existingValue is ignored.
            return new TernaryExpression
            {
                Test = jToken["test"].ToObject<BaseExpression>(),
                Consequent = jToken["consequent"].ToObject<BaseExpression>(),
                Alternate = jToken["alternate"].ToObject<BaseExpression>()
            };
        }

        public override void WriteJson(JsonWriter writer, TernaryExpression value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("type");
            // This name matches the "ConditionalExpression" case in BaseExpressionParser, so a
            // written node is read back as a TernaryExpression.
            writer.WriteValue("ConditionalExpression");

            writer.WritePropertyName("test");
            // The branches are written in the same order the reader reads them.
            serializer.Serialize(writer, value.Test);

            writer.WritePropertyName("consequent");
            serializer.Serialize(writer, value.Consequent);

            writer.WritePropertyName("alternate");
            serializer.Serialize(writer, value.Alternate);

            writer.WriteEndObject();
        }
    }
}
