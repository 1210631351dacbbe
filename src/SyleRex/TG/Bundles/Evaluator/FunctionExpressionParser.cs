/*
 * Converts a call node to and from JSON of the form
 * {"type":"CallExpression","callee":{"name":...},"arguments":[...]}. Only the callee's name is
 * kept. Each argument is read as a general expression node, and each is written through the
 * serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class FunctionExpressionParser : JsonNetConverter<FunctionExpression>
    {
        public override FunctionExpression ReadJson(JsonReader reader, Type objectType, FunctionExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // "arguments" must be a JSON array. An empty array yields an empty argument list.
            var args = (JArray) jToken["arguments"];
            var length = args.Count;
            var arguments = new BaseExpression[length];
            // Arguments keep their JSON order. For example, [a, b] becomes Arguments[0] = a and
            // Arguments[1] = b.
            for (var i = 0; i < length; i++)
                arguments[i] = args[i].ToObject<BaseExpression>();

            // "callee" must be an object, because its "name" is read directly.
            return new FunctionExpression { Callee = new Identifier { Name = (string) jToken["callee"]["name"] }, Arguments = new List<BaseExpression>(arguments) };
        }

        public override void WriteJson(JsonWriter writer, FunctionExpression value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("type");
            writer.WriteValue("CallExpression");

            writer.WritePropertyName("callee");
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(value.Callee.Name);
            writer.WriteEndObject();

            writer.WritePropertyName("arguments");
            writer.WriteStartArray();
            // Each argument is written by the converter for its runtime type, in list order.
            foreach (var item in value.Arguments)
                serializer.Serialize(writer, item);
            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }
}
