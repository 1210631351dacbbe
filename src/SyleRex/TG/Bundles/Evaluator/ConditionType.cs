/*
 * Node kinds in a condition expression tree, read from JSON by their EnumMember names through
 * StringEnumConverter. The numbers are explicit and leave gaps at 0, 1, 7 and 8, so a numeric
 * value outside these seven maps to no named member.
 */
using SyleRex.TG.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace SyleRex.TG.Bundles.Evaluator
{
     [JsonConverter(typeof(StringEnumConverter))]
    public enum ConditionType
    {
        [EnumMember(Value = "Literal")]
        Literal = 2,
        [EnumMember(Value = "UnaryExpression")]
        UnaryExpression = 3,
        [EnumMember(Value = "BinaryExpression")]
        BinaryExpression = 4,
        [EnumMember(Value = "ConditionalExpression")]
        ConditionalExpression = 5,
        [EnumMember(Value = "LogicalExpression")]
        LogicalExpression = 6,
        [EnumMember(Value = "MemberExpression")]
        MemberExpression = 9,
        [EnumMember(Value = "CallExpression")]
        CallExpression = 10
    }
}
