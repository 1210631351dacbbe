/*
 * Holds a flow's metadata from construction while keeping variables, nodes and formulas as raw
 * JSON until InitializeFlowNodesAndFormulas parses them. Parsing happens once per instance: the
 * outcome is cached, and a failure is logged and reported as false. The flow controller calls it
 * before using the parsed collections.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Net.Sylerex.Octopus.Apps;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Core;
using SyleRex.TG.Json;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles
{
    [JsonConverter(typeof(FlowModelJsonNetConverter))]
    public class FlowModel
    {
        // ReSharper disable MemberCanBePrivate.Global
        public readonly long Id;
        public readonly string MinVersion;
        public readonly string Name;
        public readonly DateTime UpdatedAt;
        public readonly uint MaxCycleTransitions;
        public readonly BaseExpression TargetSegmentStructure;

        public List<string> Tags;

        private readonly JObject formulasJObject;
        private readonly JObject nodesJObject;
        private readonly JArray variablesJArray;
        /// <summary>
        /// Null until parsing has been tried, then the cached outcome, so a failed parse is not
        /// retried.
        /// </summary>
        private bool? initializeHeavyItemsResult;

        /// <summary>
        /// Builds a model with empty collections and no JSON sources.
        /// </summary>
        public FlowModel(long id, string name, uint maxCycle)
        {
            Id = id;
            Name = name;
            MaxCycleTransitions = maxCycle;
            TargetSegmentStructure = null;
            Variables = new List<FlowVariable>();
            Nodes = new Dictionary<ushort, FlowNode>();
            Formulas = new Dictionary<ushort, BaseExpression>();
            Variables = new List<FlowVariable>();
            Tags = new List<string>();
        }
        // ReSharper restore MemberCanBePrivate.Global

        public FlowModel(JObject formulasJObject, JArray variablesJArray, JObject nodesJObject, BaseExpression targetSegmentStructure,
            string minVersion, string name, DateTime updatedAt, uint maxCycleTransitions, long id, List<string> tags)
        {
            // After this constructor, Variables, Nodes and Formulas stay null until parsing
            // succeeds.
            MinVersion = minVersion;
            Name = name;
            UpdatedAt = updatedAt;
            Id = id;
            Tags = tags;
            MaxCycleTransitions = maxCycleTransitions;
            TargetSegmentStructure = targetSegmentStructure;
            this.formulasJObject = formulasJObject;
            this.variablesJArray = variablesJArray;
            this.nodesJObject = nodesJObject;
        }

        public List<FlowVariable> Variables { get; private set; }
        public Dictionary<ushort, FlowNode> Nodes { get; private set; }
        public Dictionary<ushort, BaseExpression> Formulas { get; private set; }

        public bool InitializeFlowNodesAndFormulas()
        {
            if (initializeHeavyItemsResult.HasValue)
                return initializeHeavyItemsResult.Value;

            try
            {
                // Results are parsed into locals and published only after all three parts succeed,
                // so a failure leaves the properties as they were.
                var variables = new List<FlowVariable>();
                var nodes = new Dictionary<ushort, FlowNode>();
                var formulas = new Dictionary<ushort, BaseExpression>();
                foreach (var serializedNode in variablesJArray)
                {
                    var variable = BaseSingleton<PersistenceJsonSerializer>.Instance.Deserialize<FlowVariable>(serializedNode);
                    variables.Add(variable);
                }

                foreach (var property in nodesJObject.Properties())
                {
                    var node = BaseSingleton<PersistenceJsonSerializer>.Instance.Deserialize<FlowNode>(property.Value);
                    // Property names are node ids; a name that is not a number in 0..65535, for
                    // example "70000", throws, and the whole parse returns false.
                    var id = ushort.Parse(property.Name);
                    nodes.Add(id, node);
                }

                foreach (var property in formulasJObject.Properties())
                {
                    // Each formula's expression is read from its "structure" member, and its id
                    // comes from the property name as for nodes.
                    var formula = BaseExpression.Convert(property.Value["structure"]);
                    var id = ushort.Parse(property.Name);
                    formulas.Add(id, formula);
                }

                Variables = variables;
                Nodes = nodes;
                Formulas = formulas;
                initializeHeavyItemsResult = true;
            }
            catch (Exception e)
            {
                FlowDebug.LogError("FlowModel:: Can't deserialize flow model with exception: \"{0}\". Stacktrace:\n{1}", e.Message, e.StackTrace);
                // Caching false means later calls also return false without logging again.
                initializeHeavyItemsResult = false;
            }

            return initializeHeavyItemsResult.Value;
        }
    }
}
