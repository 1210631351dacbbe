// Stands in for the IRT runtime: the result of a service method, a failure (left) or a success (right).
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IRT
{
    /// <summary>
    /// On the wire the value is one key naming the side: {"Failure": left} or {"Success": right}.
    /// </summary>
    [JsonConverter(typeof(EitherJsonConverter))]
    public sealed class Either<L, R>
    {
        internal Either(bool isLeft, L left, R right)
        {
            IsLeft = isLeft;
            Left = left;
            Right = right;
        }

        public bool IsLeft { get; }
        public L Left { get; }
        public R Right { get; }
    }

    public static class Monadic
    {
        public static Either<L, R> Left<L, R>(L value)
        {
            return new Either<L, R>(true, value, default);
        }

        public static Either<L, R> Right<L, R>(R value)
        {
            return new Either<L, R>(false, default, value);
        }
    }

    public class EitherJsonConverter : JsonConverter
    {
        private const string FailureKey = "Failure";
        private const string SuccessKey = "Success";

        public override bool CanConvert(Type objectType)
        {
            return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Either<,>);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var type = value.GetType();
            bool isLeft = (bool)type.GetProperty("IsLeft").GetValue(value);
            writer.WriteStartObject();
            writer.WritePropertyName(isLeft ? FailureKey : SuccessKey);
            serializer.Serialize(writer, type.GetProperty(isLeft ? "Left" : "Right").GetValue(value));
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var json = JObject.Load(reader);
            var sides = objectType.GetGenericArguments();
            bool isLeft = json.ContainsKey(FailureKey);
            if (!isLeft && !json.ContainsKey(SuccessKey))
            {
                throw new JsonSerializationException($"Either needs a \"{FailureKey}\" or \"{SuccessKey}\" key: {json}");
            }
            var value = json[isLeft ? FailureKey : SuccessKey];
            var content = value.Type == JTokenType.Null ? null : serializer.Deserialize(value.CreateReader(), sides[isLeft ? 0 : 1]);
            return typeof(Monadic).GetMethod(isLeft ? "Left" : "Right").MakeGenericMethod(sides).Invoke(null, new[] { content });
        }
    }
}
