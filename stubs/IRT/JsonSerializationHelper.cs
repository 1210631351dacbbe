// Stands in for the IRT runtime: Json.NET conversion of a generated interface through its default implementation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IRT
{
    public static class JsonSerializationHelper
    {
        /// <summary>
        /// Writes the interface's properties (its own and inherited) under camel-case keys, and reads
        /// them into a new TImpl. Callers wrap the value as {"full class name": {...}}; ReadJson takes
        /// the wrapped or the bare object. As in the generated converters, timestamps use
        /// JsonNetTimeFormats, enums their names, and identifier types (a static From(string)
        /// without a converter of their own) their ToString text.
        /// </summary>
        public class JsonNetConverter<TI, TImpl> : JsonNetConverter<TI> where TImpl : TI
        {
            private static readonly PropertyInfo[] properties = new[] { typeof(TI) }.Concat(typeof(TI).GetInterfaces())
                .SelectMany(type => type.GetProperties()).Where(property => property.CanRead && property.CanWrite).ToArray();

            public override void WriteJson(JsonWriter writer, TI value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                foreach (var property in properties)
                {
                    writer.WritePropertyName(KeyOf(property));
                    WriteValue(writer, property.GetValue(value), property.PropertyType, serializer);
                }
                writer.WriteEndObject();
            }

            public override TI ReadJson(JsonReader reader, Type objectType, TI existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return default;
                }
                var json = JObject.Load(reader);
                var first = json.Properties().FirstOrDefault();
                if (json.Count == 1 && first.Value is JObject inner && properties.All(property => KeyOf(property) != first.Name))
                {
                    json = inner;
                }
                TI result = (TI)Activator.CreateInstance(typeof(TImpl));
                foreach (var property in properties)
                {
                    property.SetValue(result, ReadValue(json[KeyOf(property)], property.PropertyType, serializer));
                }
                return result;
            }

            private static string KeyOf(PropertyInfo property)
            {
                return char.ToLowerInvariant(property.Name[0]) + property.Name.Substring(1);
            }
        }

        private static MethodInfo FromMethod(Type type)
        {
            if (type.GetCustomAttribute<JsonConverterAttribute>() != null)
            {
                return null;
            }
            var from = type.GetMethod("From", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            return from != null && type.IsAssignableFrom(from.ReturnType) ? from : null;
        }

        private static Type ListElement(Type type)
        {
            return type.IsGenericType && typeof(IList).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;
        }

        private static void WriteValue(JsonWriter writer, object value, Type type, JsonSerializer serializer)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            var element = ListElement(type);
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is DateTime time)
            {
                writer.WriteValue(time.ToString(time.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault, CultureInfo.InvariantCulture));
            }
            else if (type.IsEnum || FromMethod(type) != null)
            {
                writer.WriteValue(value.ToString());
            }
            else if (element != null)
            {
                writer.WriteStartArray();
                foreach (var item in (IList)value)
                {
                    WriteValue(writer, item, element, serializer);
                }
                writer.WriteEndArray();
            }
            else
            {
                serializer.Serialize(writer, value);
            }
        }

        private static object ReadValue(JToken token, Type type, JsonSerializer serializer)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            var element = ListElement(type);
            var from = FromMethod(type);
            if (type == typeof(DateTime))
            {
                return DateTime.ParseExact(token.Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, token.Value<string>());
            }
            if (from != null)
            {
                return from.Invoke(null, new object[] { token.Value<string>() });
            }
            if (element != null)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (JArray)token)
                {
                    list.Add(ReadValue(item, element, serializer));
                }
                return list;
            }
            return token.ToObject(type, serializer);
        }
    }
}
