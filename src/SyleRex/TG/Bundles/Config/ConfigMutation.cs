/*
 * Builds the in-memory form of a config mutation from JSON. A mutation owns ordered segments, and
 * each segment owns a predicate formula and typed values keyed by their full config path.
 * ConfigMutation passes its id and path down to each segment, which passes them on to every value.
 * Each value's key is therefore the mutation path, extended by the value's own "Path" when it has
 * one. Each segment records its position in the JSON array, and CompareTo orders segments by that
 * position.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigMutationSegmentValue
    {
        public string Path;
        public ConfigVariable Value;

        public ConfigMutationSegmentValue()
        {
        }

        /// <summary>
        /// The data type comes from the "Type" field and the value is built by
        /// ConfigVariableFactory. A missing or empty "Path" keeps the mutation path; otherwise it
        /// is appended, so mutation path "shop" and Path "price" give "shop.price".
        /// </summary>
        public ConfigMutationSegmentValue(string mutationId, string segmentId, JToken jObject, string mutationPath)
        {
            var dataType = ConfigVariableFactory.GetConfigDataType((string)jObject["Type"]);
            Value = ConfigVariableFactory.Create(dataType, jObject, null, mutationId, segmentId);
            var pathJToken = jObject["Path"];
            var valPath = pathJToken != null ? (string)pathJToken : string.Empty;
            Path = string.IsNullOrEmpty(valPath) ? mutationPath : StringUtils.Concat(mutationPath, ".", valPath);
        }
    }

    public class ConfigMutationSegment : IComparable<ConfigMutationSegment>
    {
        /// <summary>
        /// Position in the JSON segments array. It is not serialized, so a segment made by the
        /// parameterless constructor keeps 0 unless it is set elsewhere.
        /// </summary>
        [JsonIgnore]
        public int Index;

        public string Id;
        public string Name;
        public BaseExpression Formula;
        public Dictionary<string, ConfigMutationSegmentValue> Values;

        /// <summary>
        /// Whether the player is in this segment now, by the traits the SDK holds.
        /// </summary>
        public bool CheckCondition()
        {
            // The traits controller is read by reflection from the static member "controller" of
            // TGTraits. It is wrapped in a fresh caching executor on every call, so no cached
            // result carries over between calls.
            var traits = Reflector.GetStaticValue<TraitsController>(typeof(TGTraits), "controller");
            return new BoolExpressionExecutorWithCache(new ExpressionExecutor(traits)).EvaluatePredicateExpression(Formula);
        }

        public ConfigMutationSegment()
        {
            Values = new Dictionary<string, ConfigMutationSegmentValue>();
        }

        public ConfigMutationSegment(string mutationId, JObject jObject, string path, int index)
        {
            Index = index;
            Values = new Dictionary<string, ConfigMutationSegmentValue>();
            // Id stays null when "id" is absent, and the values below then receive a null segment
            // id.
            JToken id = jObject["id"];
            if (id != null)
            {
                Id = (string)id;
            }
            Name = (string)jObject["name"];
            Formula = BaseExpression.Convert(jObject["segmentStructure"]);

            // A missing or non-array "values" leaves Values empty. Two values that resolve to the
            // same path make Dictionary.Add throw.
            var arr = jObject["values"] as JArray;
            if (arr != null)
            {
                foreach (var mutationSegmentValue in arr)
                {
                    var configMutationSegmentValue = new ConfigMutationSegmentValue(mutationId, Id, mutationSegmentValue, path);
                    Values.Add(configMutationSegmentValue.Path, configMutationSegmentValue);
                }
            }
        }

        /// <summary>
        /// Segments are ordered by array position only; Id and Name play no part.
        /// </summary>
        public int CompareTo(ConfigMutationSegment other)
        {
            return Index.CompareTo(other.Index);
        }
    }

    public class ConfigMutation
    {
        public string Id;
        public string Name;
        public string NodeId;
        public string Path;
        public List<ConfigMutationSegment> Segments;

        public ConfigMutation()
        {
            Segments = new List<ConfigMutationSegment>();
        }

        public ConfigMutation(JObject jObject)
        {
            Id = (string)jObject["id"];
            NodeId = (string)jObject["nodeId"];
            Name = (string)jObject["name"];
            Path = (string)jObject["path"];

            Segments = new List<ConfigMutationSegment>();
            var jArraySegments = jObject["segments"] as JArray;
            if (jArraySegments != null)
            {
                // i becomes each segment's Index, so CompareTo keeps the JSON order. The cast to
                // JObject throws for an element that is not an object.
                for (int i = 0; i < jArraySegments.Count; i++)
                {
                    var jTokenSegment = jArraySegments[i];
                    var configMutationSegment = new ConfigMutationSegment(Id, (JObject)jTokenSegment, Path, i);
                    Segments.Add(configMutationSegment);
                }
            }
        }
    }
}
