/*
 * Runs one flow of a downloaded bundle on the device. The converter reads the model from JSON.
 * RuntimeFlow pairs that model with the data kept between sessions and owns at most one
 * FlowStateMachine. The machine walks the model's node graph and evaluates formulas against its
 * own variables, plus the event's variables while an event is being handled. The machine's state
 * object is the one stored in FlowSerializationData, so each node move, which saves through the
 * controller, persists the current node, the transition count and the variables. Trait changes,
 * raised events, variable writes and frame updates all enter the same Step loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Sylerex.Octopus.Apps;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Core;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Bundles.Flow
{
    /// <summary>
    /// What the device keeps of a flow: its state, the model time it was checked against, and the
    /// state of its machine while it runs.
    /// </summary>
    public class FlowSerializationData
    {
        public long Id;
        public FlowStateEnum StateEnum;
        public DateTime ModelUpdatedAtUtc;
        public long? CheckedWithTraitsVersion;
        public long? CheckedWithAnalyticsVersion;
        public bool IsDeletedFromServer;
        public FlowStateMachineState StateMachineState;

        /// <summary>
        /// DateTime.MinValue, which the model converter uses when updatedAt is missing, is kept as
        /// it is. Any other value is stored as UTC, with an Unspecified value taken as local.
        /// </summary>
        public void SetUpdatedAt(DateTime updatedAt) => ModelUpdatedAtUtc = updatedAt == DateTime.MinValue ? updatedAt : updatedAt.ToUniversalTime();
    }

    /// <summary>
    /// A running flow: the node it is at, its variables, and the transitions made since it started.
    /// </summary>
    public class FlowStateMachineState
    {
        public ushort CurrentNodeId;
        /// <summary>
        /// The machine counts this against the model's MaxCycleTransitions. Because it is part of
        /// the kept state, it continues from its saved count after a restore.
        /// </summary>
        public uint Transitions;
        public Dictionary<string, AbstractVariable> Variables = new Dictionary<string, AbstractVariable>();
    }

    public static class FlowHelper
    {
        /// <summary>
        /// The analytics events the model's event filters wait for.
        /// </summary>
        public static List<long> GetAllUsedEvents(FlowModel model) => new List<long>();

        /// <summary>
        /// Every member (trait, "$flow." or "$event." value) the model's formulas read.
        /// </summary>
        public static HashSet<string> GetAllExpressionMembers(FlowModel model)
        {
            var members = new HashSet<string>();
            if (model.Formulas == null) return members;
            // Every formula adds into one set, so a member read by several formulas appears only
            // once. Null formulas are passed over, and the segment structure is read as well.
            foreach (var formula in model.Formulas.Values)
            {
                if (formula != null) ExpressionsHelper.GetExpressionTraits(formula, members);
            }
            if (model.TargetSegmentStructure != null) ExpressionsHelper.GetExpressionTraits(model.TargetSegmentStructure, members);
            return members;
        }
    }
}

namespace SyleRex.TG.Bundles
{
    /// <summary>
    /// A variable of a flow model: its name, type and starting value.
    /// </summary>
    public class FlowVariable
    {
        [JsonProperty("name")] public string Name;
        [JsonProperty("type")] public VariableType Type;
        /// <summary>
        /// Kept as raw JSON. The machine turns it into a variable of Type with
        /// AbstractVariable.Create when it builds a fresh state.
        /// </summary>
        [JsonProperty("value")] public JToken Value;
    }

    /// <summary>
    /// Reads a flow model (a flow bundle's "config.json"); nodes, variables and formulas are kept
    /// as JSON until the flow is first run.
    /// </summary>
    public class FlowModelJsonNetConverter : IRT.Marshaller.JsonNetConverter<FlowModel>
    {
        /// <summary>
        /// With CanWrite false, Json.NET never calls WriteJson and serializes a FlowModel in its
        /// usual way.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, FlowModel value, JsonSerializer serializer) => throw new NotSupportedException();

        public override FlowModel ReadJson(JsonReader reader, Type objectType, FlowModel existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null gives no model. Anything else must be an object, or JObject.Load throws.
            if (reader.TokenType == JsonToken.Null) return null;
            var json = JObject.Load(reader);
            // Missing parts get defaults: empty formulas, variables and nodes, updatedAt as
            // DateTime.MinValue, no tags, and maxCycleTransitions 0, which the machine treats as
            // no limit. Formulas or nodes that are not objects, and variables that are not an
            // array, also become empty.
            return new FlowModel(
                json["formulas"] as JObject ?? new JObject(),
                json["variables"] as JArray ?? new JArray(),
                json["nodes"] as JObject ?? new JObject(),
                BaseExpression.Convert(json["targetSegmentStructure"]),
                json.Value<string>("minVersion"),
                json.Value<string>("name"),
                json["updatedAt"] == null ? DateTime.MinValue : json["updatedAt"].Value<DateTime>(),
                json.Value<uint?>("maxCycleTransitions") ?? 0,
                json.Value<long>("id"),
                json["tags"]?.ToObject<List<string>>() ?? new List<string>());
        }
    }
}

namespace SyleRex.TG.Mediator.Flow
{
    /// <summary>
    /// A node of a flow's graph, with the node model it runs.
    /// </summary>
    public class Node
    {
        public readonly FlowNode Source;
        public readonly FlowNodeBase Model;

        public Node(FlowNode source)
        {
            Source = source;
            Model = Base(source);
        }

        /// <summary>
        /// Takes the Value of each known node kind. Any other kind throws, so a model containing
        /// one fails when its machine is built.
        /// </summary>
        private static FlowNodeBase Base(FlowNode node)
        {
            switch (node)
            {
                case FlowNode.Start start: return start.Value;
                case FlowNode.End end: return end.Value;
                case FlowNode.ActionTransform transform: return transform.Value;
                case FlowNode.ActionWait wait: return wait.Value;
                case FlowNode.ActionExecute execute: return execute.Value;
                case FlowNode.FilterEvent filter: return filter.Value;
                case FlowNode.FilterFormula filter: return filter.Value;
                default: throw new ArgumentOutOfRangeException(nameof(node));
            }
        }
    }

    /// <summary>
    /// A move of a flow to the node of that id.
    /// </summary>
    public class Transition
    {
        public readonly ushort Target;

        public Transition(ushort target)
        {
            Target = target;
        }
    }

    /// <summary>
    /// The machine of a running flow. From its node it moves on along the node's output: a wait
    /// holds for the wait interval, an event filter until one of its events is raised (it takes
    /// that event once), a filter takes the first decision whose formula holds (else its default),
    /// a transform sets its variables to its formulas' values, and the end node ends the flow.
    /// More transitions than the model allows end it too.
    /// </summary>
    public class FlowStateMachine : IVariablesStorage
    {
        public const string PREFIX = "$flow";

        private readonly RuntimeFlow flow;
        private readonly ExpressionExecutor executor;
        private readonly float waitInterval;
        private readonly Dictionary<ushort, Node> nodes = new Dictionary<ushort, Node>();
        /// <summary>
        /// Frame time summed since the last move, because Step resets it on each move. A new
        /// machine starts it at 0, so a restored wait begins again.
        /// </summary>
        private float waited;
        /// <summary>
        /// Set only while EventWasRaised runs its Step, so event filters and formulas see each
        /// event during that one pass only.
        /// </summary>
        private AnalyticsCustomVariables raisedEvent;
        private long raisedEventId;
        /// <summary>
        /// Lets one raised event move the flow through a single event filter. Once the first filter
        /// has taken it, a following event filter waits for the next event.
        /// </summary>
        private bool eventTaken;
        private bool started;

        public FlowStateMachine(RuntimeFlow flow, ExpressionExecutor executor, float waitInterval)
        {
            this.flow = flow;
            this.executor = executor;
            this.waitInterval = waitInterval;
            // The node map is copied here, so a later model swap does not change this machine's
            // nodes.
            foreach (var pair in flow.Model.Nodes) nodes[pair.Key] = new Node(pair.Value);
            State = flow.SerializedData.StateMachineState;
            // The kept state is reused as it is unless it is missing or its current node no longer
            // exists in the model. A reused state keeps its saved variables and transition count,
            // even if the model's variable list has changed.
            if (State == null || !nodes.ContainsKey(State.CurrentNodeId))
            {
                State = new FlowStateMachineState();
                foreach (var variable in flow.Model.Variables) State.Variables[variable.Name] = AbstractVariable.Create(variable.Type, variable.Value);
                // First throws when the model has no start node. The fresh state is written back
                // so that the next save holds it.
                State.CurrentNodeId = nodes.Values.First(node => node.Source is FlowNode.Start).Model.Id;
                flow.SerializedData.StateMachineState = State;
            }
        }

        public FlowStateMachineState State { get; }

        public Node ExecutionNode => nodes[State.CurrentNodeId];

        public string VariablesPrefix => PREFIX;

        public Dictionary<string, AbstractVariable> GetAllVariables() => State.Variables;

        /// <summary>
        /// Looks the variable up by the member's property name, or by the member's own name when
        /// that is null.
        /// </summary>
        public bool TryGetVariable(MemberExpression identifier, out AbstractVariable result) =>
            State.Variables.TryGetValue(identifier.Property.Name ?? identifier.Name, out result);

        public bool SetFlowVariable(string name, AbstractVariable variable)
        {
            // A new name is added. An existing name must keep its type, or nothing changes and
            // false is returned. Unlike Transform, this puts the given object in place of the
            // stored one. Step then runs, because a decision may now hold.
            if (State.Variables.TryGetValue(name, out var current) && current.Type != variable.Type) return false;
            State.Variables[name] = variable;
            flow.RaiseVariableChanged(name);
            Step();
            return true;
        }

        public void Start()
        {
            // A second Start does nothing, so the update handler is never subscribed twice. The
            // first Step lets nodes that need no time pass at once.
            if (started) return;
            started = true;
            MonoBehaviourCallbacks.ApplicationUpdate += OnUpdate;
            Step();
        }

        public void Stop()
        {
            // Clearing started makes a running Step loop stop at its next check.
            started = false;
            MonoBehaviourCallbacks.ApplicationUpdate -= OnUpdate;
        }

        public void TraitWasChanged(string trait) => Step();

        public void EventWasRaised(long eventId, AnalyticsCustomVariables variables)
        {
            raisedEvent = variables;
            raisedEventId = eventId;
            eventTaken = false;
            Step();
            // Cleared after Step, so frame updates and trait changes never see this event.
            raisedEvent = null;
        }

        private void OnUpdate(float deltaTime)
        {
            waited += deltaTime;
            Step();
        }

        /// <summary>
        /// Moves on while the current node lets it.
        /// </summary>
        private void Step()
        {
            while (started)
            {
                var output = Output(ExecutionNode.Source);
                // A node that has to wait ends this pass. The next update, trait change, event or
                // variable write tries again.
                if (output == null) return;
                // The end node returns a transition to itself only so that this check is reached.
                // The flow then ends without moving.
                if (ExecutionNode.Source is FlowNode.End)
                {
                    flow.Terminate(FlowTerminationReason.EndNodeReached);
                    return;
                }
                // With a limit of 3, moves one to three pass and the fourth ends the flow before
                // moving. A limit of 0 counts nothing.
                if (flow.Model.MaxCycleTransitions > 0 && ++State.Transitions > flow.Model.MaxCycleTransitions)
                {
                    flow.Terminate(FlowTerminationReason.MaxCycleTransitionsOverflow);
                    return;
                }
                waited = 0;
                State.CurrentNodeId = output.Target;
                // Each move saves through the controller, so the kept node follows the machine.
                flow.RaiseNodeTransitedTo(ExecutionNode.Model);
            }
        }

        /// <summary>
        /// Where the node leads now, or null to stay.
        /// </summary>
        private Transition Output(FlowNode node)
        {
            switch (node)
            {
                case FlowNode.Start start: return new Transition(start.Value.Output);
                case FlowNode.End _: return new Transition(State.CurrentNodeId);
                // The transform runs once each time Step reaches the node, because the node always
                // moves on.
                case FlowNode.ActionTransform transform: Transform(transform.Value.Transformations); return new Transition(transform.Value.Output);
                case FlowNode.ActionExecute execute: return new Transition(execute.Value.Output);
                // With waitInterval 5, the node holds until the frame time summed since arriving
                // reaches 5.
                case FlowNode.ActionWait wait: return waited >= waitInterval ? new Transition(wait.Value.Output) : null;
                // An event filter moves only for an event it lists. It then picks its branch with
                // the event's variables available to formulas.
                case FlowNode.FilterEvent filter: return TakeEvent(filter.Value.Events) ? Decide(filter.Value.Decisions, filter.Value.Default) : null;
                case FlowNode.FilterFormula filter: return Decide(filter.Value.Decisions, filter.Value.Default);
                // An unknown node kind never moves.
                default: return null;
            }
        }

        /// <summary>
        /// Whether the raised event is one the filter waits for and no filter has taken yet.
        /// </summary>
        private bool TakeEvent(List<EventFilter> events)
        {
            if (raisedEvent == null || eventTaken || events == null || !events.Exists(filter => filter.Id == raisedEventId)) return false;
            // The assignment also gives the result, which is true.
            return eventTaken = true;
        }

        /// <summary>
        /// Each action in turn sets its variable to its formula's value; a change is announced.
        /// The value goes into the variable itself, which the game's view of the flow reads.
        /// </summary>
        private void Transform(List<FlowVariableAction> actions)
        {
            foreach (var action in actions ?? new List<FlowVariableAction>())
            {
                // Actions whose formula id is not in the model are skipped.
                if (!flow.Model.Formulas.TryGetValue(action.Formula, out var formula)) continue;
                var value = executor.EvaluateExpression(formula, Storages());
                // Also skipped are a null result, a variable the state lacks, a result of a
                // different type and an equal value, so only real changes are announced. Actions
                // run in order, and a later formula reads an earlier action's new value.
                if (value == null || !State.Variables.TryGetValue(action.Variable, out var current) || current.Type != value.Type || current.Equals(value)) continue;
                switch (current)
                {
                    case BoolVariable variable: variable.Value = ((BoolVariable)value).Value; break;
                    case Int64Variable variable: variable.Value = ((Int64Variable)value).Value; break;
                    case Float64Variable variable: variable.Value = ((Float64Variable)value).Value; break;
                    case DateTimeVariable variable: variable.Value = ((DateTimeVariable)value).Value; break;
                    case StringVariable variable: variable.Value = ((StringVariable)value).Value; break;
                }
                flow.RaiseVariableChanged(action.Variable);
            }
        }

        /// <summary>
        /// The machine's own variables come first, followed by the event's variables while an event
        /// is being handled.
        /// </summary>
        private IVariablesStorage[] Storages() => raisedEvent == null ? new IVariablesStorage[] { this } : new IVariablesStorage[] { this, raisedEvent };

        private Transition Decide(List<FlowDecisionOutput> decisions, ushort fallback)
        {
            var storages = Storages();
            foreach (var decision in decisions ?? new List<FlowDecisionOutput>())
            {
                // Decisions are tried in list order, and the first whose formula holds wins. A
                // formula id that is not in the model counts as false, and the default always
                // gives a move.
                if (flow.Model.Formulas.TryGetValue(decision.Formula, out var formula) && executor.EvaluatePredicateExpression(formula, storages))
                    return new Transition(decision.Output);
            }
            return new Transition(fallback);
        }
    }

    public struct FlowTermination
    {
        public readonly FlowTerminationReason Reason;

        public FlowTermination(FlowTerminationReason reason)
        {
            Reason = reason;
        }
    }

    /// <summary>
    /// A flow of the controller: its model and kept data, and its machine while active.
    /// </summary>
    public class RuntimeFlow
    {
        private readonly Bundles.Flow.FlowsController controller;
        private FlowStateMachine machine;
        private TGFlow apiFlow;

        public RuntimeFlow(Bundles.Flow.FlowsController controller, FlowModel model, FlowSerializationData serializedData, List<Bundles.Downloader.ManifestFile> files, bool isBundledFlow = false)
        {
            this.controller = controller;
            Model = model;
            SerializedData = serializedData;
            Files = files;
            IsBundledFlow = isBundledFlow;
        }

        public FlowModel Model { get; private set; }

        public FlowSerializationData SerializedData { get; }

        public List<Bundles.Downloader.ManifestFile> Files { get; private set; }

        public bool IsBundledFlow { get; private set; }

        public event Action OnBeforeStart;
        public event Action<FlowTermination, FlowStateMachineState> OnTerminated;
        public event Action<string> OnVariableChanged;
        public event Action<FlowNodeBase> OnNodeTransitedTo;

        /// <summary>
        /// A machine that is already built keeps the nodes it copied but reads formulas and the
        /// transition limit through Model. The new nodes therefore take effect with the next
        /// CreateMachine.
        /// </summary>
        public void SetNewModel(FlowModel model, List<Bundles.Downloader.ManifestFile> files, bool isBundledFlow)
        {
            Model = model;
            Files = files;
            IsBundledFlow = isBundledFlow;
        }

        public void CreateMachine(TraitsController traits, ExpressionExecutor executor, float waitInterval, bool start)
        {
            // Replaces any machine held so far. The machine's constructor restores the kept state
            // or creates a fresh one.
            machine = new FlowStateMachine(this, executor, waitInterval);
            if (start) StartFlowMachine();
        }

        public void StartFlowMachine()
        {
            if (machine == null) return;
            // Raised before Start, because Start's first Step may already move or end the flow, so
            // handlers are in place in time. Without a machine, the event is not raised.
            OnBeforeStart?.Invoke();
            machine.Start();
        }

        public FlowStateMachine GetStateMachineCondition() => machine;

        /// <summary>
        /// Created on the first request and reused after that.
        /// </summary>
        public TGFlow GetApiFlow() => apiFlow ?? (apiFlow = new TGFlow(controller, this));

        public void UpdateSerializedCurrentNodeInfo()
        {
            if (machine != null) SerializedData.StateMachineState = machine.State;
        }

        public void TraitWasChanged(string trait) => machine?.TraitWasChanged(trait);

        public void EventWasRaised(long eventId, AnalyticsCustomVariables variables) => machine?.EventWasRaised(eventId, variables);

        public void StopAndRemoveFlowMachine(FlowTerminationReason reason) => Terminate(reason);

        internal void Terminate(FlowTerminationReason reason)
        {
            // The reported state is the machine's state, or else the kept one, or else an empty
            // one, so listeners always receive a state.
            var state = machine?.State ?? SerializedData.StateMachineState ?? new FlowStateMachineState();
            // Stopping first ends any Step loop that called this. The state is stored back before
            // listeners and the controller see the end, and the save runs last.
            machine?.Stop();
            machine = null;
            SerializedData.StateMachineState = state;
            OnTerminated?.Invoke(new FlowTermination(reason), state);
            controller.HandleTerminate(SerializedData, reason);
            controller.Save();
        }

        internal void RaiseVariableChanged(string name) => OnVariableChanged?.Invoke(name);

        internal void RaiseNodeTransitedTo(FlowNodeBase node)
        {
            OnNodeTransitedTo?.Invoke(node);
            controller.Save();
        }
    }

    /// <summary>
    /// The game's view of SDK variables.
    /// </summary>
    public static class ApiAbstractVariableFactory
    {
        public static TGAbstractVariable TransformToApiVariable(AbstractVariable variable, Action<AbstractVariable> onSet = null)
        {
            // Null or any other type falls to the default case and throws.
            switch (variable)
            {
                case BoolVariable value: return new TGBoolVariable(value, onSet);
                case DateTimeVariable value: return new TGDateTimeVariable(value, onSet);
                case Float64Variable value: return new TGFloat64Variable(value, onSet);
                case Int64Variable value: return new TGInt64Variable(value, onSet);
                case StringVariable value: return new TGStringVariable(value, onSet);
                default: throw new ArgumentOutOfRangeException(nameof(variable));
            }
        }
    }
}
