using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.General;

namespace SyleRex.TG.Bundles.Evaluator
{
    /// <summary>
    /// A node of an expression tree as the configs write it (the nodes of a JavaScript syntax
    /// tree: Literal, UnaryExpression, BinaryExpression, ...), told apart by "type".
    /// </summary>
    [Serializable]
    public abstract class BaseExpression
    {
        [JsonProperty("type")]
        public ConditionType ConditionType;

        /// <summary>
        /// The expression written in token; null for a null token.
        /// </summary>
        public static BaseExpression Convert(JToken token) =>
            token == null || token.Type == JTokenType.Null ? null : new BaseExpressionParser().ReadJson(token.CreateReader(), typeof(BaseExpression), null, false, JsonSerializer.CreateDefault());
    }

    /// <summary>
    /// A constant: the JSON value read as valueType.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(LiteralExpressionParser))]
    public class LiteralExpression : BaseExpression
    {
        public readonly JToken Value;
        public readonly VariableType ValueType;

        public LiteralExpression(JToken value, VariableType valueType)
        {
            ConditionType = ConditionType.Literal;
            Value = value;
            ValueType = valueType;
        }
    }

    /// <summary>
    /// An expression reads a trait that has no value yet.
    /// </summary>
    public class TraitNullException : Exception
    {
        public TraitNullException(string message) : base(message) { }
    }

    /// <summary>
    /// An expression reads a trait that is not declared.
    /// </summary>
    public class TraitDoesNotExist : Exception
    {
        public TraitDoesNotExist(string path) : base("Trait \"" + path + "\" does not exist.") { }
    }

    /// <summary>
    /// The executor for predicates: a predicate that reads only traits keeps its result until one
    /// of those traits changes.
    /// </summary>
    public class BoolExpressionExecutorWithCache : ExpressionExecutorWithCache
    {
        public BoolExpressionExecutorWithCache(ExpressionExecutor executor) : base(executor) { }

        public bool EvaluatePredicateExpression(BaseExpression expression) => expression == null || VerifyCondition(expression);
    }

    /// <summary>
    /// A segment of an experiment: the players for whom Structure holds.
    /// </summary>
    public class ExperimentSegment
    {
        [JsonProperty("id")] public string Id;
        [JsonProperty("name")] public string Name;
        [JsonProperty("segmentStructure"), JsonConverter(typeof(Json.ConditionStuctureParser))] public BaseExpression Structure;
    }
}

namespace SyleRex.TG.Json
{
    using SyleRex.TG.Bundles.Evaluator;

    /// <summary>
    /// Reads expression trees (one node, or a list of nodes) by each node's "type".
    /// </summary>
    public class ConditionStuctureParser : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            typeof(BaseExpression).IsAssignableFrom(objectType) || typeof(List<BaseExpression>).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (token.Type == JTokenType.Null) return null;
            if (token is JArray array)
            {
                var list = new List<BaseExpression>(array.Count);
                foreach (var item in array) list.Add(BaseExpression.Convert(item));
                return list;
            }
            return BaseExpression.Convert(token);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is List<BaseExpression> list)
            {
                writer.WriteStartArray();
                foreach (var item in list) WriteJson(writer, item, serializer);
                writer.WriteEndArray();
            }
            else
            {
                JToken.FromObject(value, serializer).WriteTo(writer);
            }
        }
    }
}
