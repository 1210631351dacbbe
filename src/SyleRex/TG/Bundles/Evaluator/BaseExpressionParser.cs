/*
 * Reads any expression node by checking its "type" field and deserializing the whole token as the
 * matching concrete node type. The node parsers in this folder read their child nodes through
 * ToObject<BaseExpression>, so a tree is read by alternating between this dispatch and those
 * parsers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Tools;
using System;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class BaseExpressionParser : JsonNetConverter<BaseExpression>
    {
        /// <summary>
        /// Json.NET skips this converter when writing, so WriteJson is not reached through the
        /// serializer.
        /// </summary>
        public override bool CanWrite => false;

        public override BaseExpression ReadJson(JsonReader reader, Type objectType, BaseExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // An absent type gives null and goes to the default branch, which throws just as an
            // unknown name does.
            var type = (string) jToken["type"];
            switch (type)
            {
                case "Literal":
                    return jToken.ToObject<LiteralExpression>();
                case "UnaryExpression":
                    return jToken.ToObject<UnaryExpression>();
                case "BinaryExpression":
                // Logical nodes are read as BinaryExpression, and BinaryExpressionParser writes
                // them back with type "BinaryExpression".
                case "LogicalExpression":
                    return jToken.ToObject<BinaryExpression>();
                case "ConditionalExpression":
                    return jToken.ToObject<TernaryExpression>();
                case "MemberExpression":
                    return jToken.ToObject<MemberExpression>();
                case "CallExpression":
                    return jToken.ToObject<FunctionExpression>();
                default:
                    throw new Exception(StringUtils.Format("\"{0}\" value is not type of expression node.", type));
            }
        }

        public override void WriteJson(JsonWriter writer, BaseExpression value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
