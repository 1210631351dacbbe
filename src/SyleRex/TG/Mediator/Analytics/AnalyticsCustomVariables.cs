using System.Collections.Generic;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.General;

namespace SyleRex.TG.Mediator.Analytics
{
    /// <summary>
    /// The game's values of one analytics event: each by its name (as flows read it, under the
    /// "$event" prefix) and the event column it is sent in. Values without a value are left out.
    /// </summary>
    public class AnalyticsCustomVariables : IVariablesStorage
    {
        public const string PREFIX = "$event";

        private readonly Dictionary<string, AbstractVariable> byName = new Dictionary<string, AbstractVariable>();
        private readonly Dictionary<string, AbstractVariable> byColumn = new Dictionary<string, AbstractVariable>();

        public string VariablesPrefix => PREFIX;

        public IReadOnlyDictionary<string, AbstractVariable> Variables => byName;

        /// <summary>
        /// The values by the event column they go to.
        /// </summary>
        public IReadOnlyDictionary<string, AbstractVariable> Columns => byColumn;

        public void AddInt64Variable(string name, long? value, string column) => Add(name, new Int64Variable(value), column);

        public void AddFloat64Variable(string name, double? value, string column) => Add(name, new Float64Variable(value), column);

        public void AddStringVariable(string name, string value, string column) => Add(name, new StringVariable(value), column);

        private void Add(string name, AbstractVariable variable, string column)
        {
            if (!variable.HasValue) return;
            byName[name] = variable;
            byColumn[column] = variable;
        }

        /// <summary>
        /// Writes the values into their columns of the event.
        /// </summary>
        public void FillEvent(AnalyticsEvent analyticsEvent)
        {
            foreach (var pair in byColumn) analyticsEvent.SetValue(pair.Key, pair.Value);
        }

        /// <summary>
        /// An event (without id) holding these values.
        /// </summary>
        public AnalyticsEvent ToEvent()
        {
            var analyticsEvent = new AnalyticsEvent();
            FillEvent(analyticsEvent);
            return analyticsEvent;
        }

        public bool TryGetVariable(MemberExpression identifier, out AbstractVariable result) =>
            byName.TryGetValue(identifier.Property.Name ?? identifier.Name, out result);
    }
}
