/*
 * Converts an experiment treatment to and from JSON holding a path, a data type name and an array
 * of values. On writing, each variable is turned into a JObject and only its "Value" property is
 * emitted. The type name therefore appears once, and the values array holds bare values. On
 * reading, ExperimentElementsFactory rebuilds each variable from the data type, the whole object
 * and one element of that array.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Config;
using IRT.Marshaller;

namespace SyleRex.TG.Bundles.Experiments
{
    public class ExperimentTreatmentConverter : JsonNetConverter<ExperimentTreatment>
    {
        public override void WriteJson(JsonWriter writer, ExperimentTreatment value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("path");
            writer.WriteValue(value.Path);
            writer.WritePropertyName("type");
            writer.WriteValue(ConfigVariableFactory.GetConfigDataTypeString(value.Type));
            writer.WritePropertyName("values");
            writer.WriteStartArray();

            foreach (var variable in value.Values)
            {
                // FromObject serializes the variable with a default serializer. Only its "Value"
                // entry is kept.
                var variableObj = JObject.FromObject(variable);
                serializer.Serialize(writer, variableObj["Value"]);
            }

            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override ExperimentTreatment ReadJson(JsonReader reader, System.Type objectType,
            ExperimentTreatment existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // This checks the reader's current token before loading, so a JSON null gives a null
            // treatment.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var json = JObject.Load(reader);
            var path = (string) json["path"];

            var type = (string) json["type"];
            var dataType = ConfigVariableFactory.GetConfigDataType(type);

            var values = (JArray) json["values"];

            var variables = new ConfigVariable[values.Count];
            // The variables keep array order, and N values yield N variables.
            for (var i = 0; i < values.Count; i++)
                variables[i] = ExperimentElementsFactory.CreateVariable(dataType, json, values[i]);
    
            return new ExperimentTreatment(path, dataType, variables);
        }
    }
}
