/*
 * Converts a member access node to and from JSON. The node holds a name, a value type, and an
 * object and a property, each stored as a nested {"name": ...} object. The writer emits every
 * field the reader expects, including "type", so a written node can be read back through
 * BaseExpressionParser.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.General;
using System;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Evaluator
{
    public class MemberExpressionParser : JsonNetConverter<MemberExpression>
    {
        public override MemberExpression ReadJson(JsonReader reader, Type objectType, MemberExpression existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Null)
                return null;

            // The value type becomes ContextType. An unknown string makes Parse throw.
            var memberType = VariableTypeUtils.Parse((string) jToken["valueType"]);

            // The name and the object and property names are stored separately; the reader does
            // not check that they agree.
            return new MemberExpression
            {
                Name = (string) jToken["name"],
                Object = new Identifier { Name = (string) jToken["object"]["name"] },
                Property = new Identifier { Name = (string) jToken["property"]["name"] },
                ContextType = memberType
            };
        }

        public override void WriteJson(JsonWriter writer, MemberExpression value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("type");
            writer.WriteValue("MemberExpression");

            // Name is written under "name", where the reader reads it back.
            writer.WritePropertyName("name");
            writer.WriteValue(value.Name);

            writer.WritePropertyName("valueType");
            // A ContextType outside the five known types makes VariableTypeUtils.ToString throw,
            // and the writer stops there.
            writer.WriteValue(VariableTypeUtils.ToString(value.ContextType));

            // Object and Property must be non-null, because their Name is read unconditionally.
            writer.WritePropertyName("object");
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(value.Object.Name);
            writer.WriteEndObject();

            writer.WritePropertyName("property");
            writer.WriteStartObject();
            writer.WritePropertyName("name");
            writer.WriteValue(value.Property.Name);
            writer.WriteEndObject();

            writer.WriteEndObject();
        }
    }
}
