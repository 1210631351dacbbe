/*
 * Gives the SDK's typed values one model based on JSON. Create maps a VariableType and a JSON
 * token to the matching subclass. Each subclass reports its type, whether it holds a value and its
 * value as a JToken. Equality, hashing and text in the base all go through that token, so two
 * variables compare by type and JSON value. Value types share the nullable AbstractVariable<T>,
 * while strings use a null reference as their empty state.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.General
{
    /// <summary>
    /// A typed value of the SDK (traits, flow variables, expression results). It may be declared
    /// without a value yet.
    /// </summary>
    [Serializable]
    public abstract class AbstractVariable
    {
        [JsonIgnore]
        public abstract VariableType Type { get; }

        [JsonIgnore]
        public abstract bool HasValue { get; }

        /// <summary>
        /// The value as JSON (null when there is none); dates as ISO 8601.
        /// </summary>
        public abstract JToken GetJsonToken();

        public abstract AbstractVariable Copy();

        /// <summary>
        /// A variable of this type with the given JSON value; null or an absent value gives none.
        /// </summary>
        public static AbstractVariable Create(VariableType type, JToken value)
        {
            // A missing token and a JSON null both give a variable without a value rather than an
            // exception.
            var empty = value == null || value.Type == JTokenType.Null;
            switch (type)
            {
                case VariableType.Int: return new Int64Variable(empty ? (long?)null : value.Value<long>());
                case VariableType.Double: return new Float64Variable(empty ? (double?)null : value.Value<double>());
                case VariableType.String: return new StringVariable(empty ? null : value.Value<string>());
                case VariableType.Boolean: return new BoolVariable(empty ? (bool?)null : value.Value<bool>());
                // Dates are stored in UTC, so a time with an offset is shifted to UTC instead of
                // being kept as given.
                case VariableType.DateTime: return new DateTimeVariable(empty ? (DateTime?)null : value.Value<DateTime>().ToUniversalTime());
                // Any other VariableType is rejected with ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Type must match as well, so Int64 5 and Float64 5.0 differ. Two empty variables of the
        /// same type are equal, because both tokens are null.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is AbstractVariable other && other.Type == Type && JToken.DeepEquals(other.GetJsonToken(), GetJsonToken());

        public override int GetHashCode() => ((int)Type * 397) ^ (GetJsonToken()?.ToString().GetHashCode() ?? 0);

        /// <summary>
        /// Compact JSON, so a StringVariable holding a prints "a" with its quotes, while any empty
        /// variable prints null.
        /// </summary>
        public override string ToString() => HasValue ? GetJsonToken().ToString(Formatting.None) : "null";
    }

    /// <summary>
    /// A variable whose value is a nullable T.
    /// </summary>
    [Serializable]
    public abstract class AbstractVariable<T> : AbstractVariable where T : struct
    {
        [JsonProperty("value")]
        public T? Value;

        protected AbstractVariable(T? value)
        {
            Value = value;
        }

        public override bool HasValue => Value.HasValue;

        /// <summary>
        /// No value gives a null token, not a JSON null; Create reads either back as empty.
        /// </summary>
        public override JToken GetJsonToken() => Value.HasValue ? new JValue(Value.Value) : null;
    }

    [Serializable]
    public class Int64Variable : AbstractVariable<long>
    {
        public Int64Variable(long? value) : base(value) { }

        public override VariableType Type => VariableType.Int;

        public override AbstractVariable Copy() => new Int64Variable(Value);
    }

    [Serializable]
    public class Float64Variable : AbstractVariable<double>
    {
        public Float64Variable(double? value) : base(value) { }

        public override VariableType Type => VariableType.Double;

        public override AbstractVariable Copy() => new Float64Variable(Value);
    }

    [Serializable]
    public class BoolVariable : AbstractVariable<bool>
    {
        public BoolVariable(bool? value) : base(value) { }

        public override VariableType Type => VariableType.Boolean;

        public override AbstractVariable Copy() => new BoolVariable(Value);
    }

    [Serializable]
    public class DateTimeVariable : AbstractVariable<DateTime>
    {
        public DateTimeVariable(DateTime? value) : base(value) { }

        public override VariableType Type => VariableType.DateTime;

        /// <summary>
        /// Writes the value as a round-trip "o" string in UTC, which Create reads back and converts
        /// to UTC again.
        /// </summary>
        public override JToken GetJsonToken() => Value.HasValue ? new JValue(Value.Value.ToUniversalTime().ToString("o")) : null;

        public override AbstractVariable Copy() => new DateTimeVariable(Value);
    }

    [Serializable]
    public class StringVariable : AbstractVariable
    {
        [JsonProperty("value")]
        public string Value;

        public StringVariable(string value)
        {
            Value = value;
        }

        public override VariableType Type => VariableType.String;

        /// <summary>
        /// Only a null string means there is no value.
        /// </summary>
        public override bool HasValue => Value != null;

        public override JToken GetJsonToken() => Value == null ? null : new JValue(Value);

        public override AbstractVariable Copy() => new StringVariable(Value);
    }

    /// <summary>
    /// An operator or function of the expressions, known by its name.
    /// </summary>
    public abstract class BaseOperatorInfo
    {
        public const string IDENTIFIER = "";

        public readonly string Name;

        protected BaseOperatorInfo(string name)
        {
            Name = name;
        }
    }
}
