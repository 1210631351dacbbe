/*
 * Captures one config variable for monitoring. The constructor resolves the variable from a config
 * root by path, or takes a given override node. It then copies the variable's kind and value into
 * a ConfigurationData, so callers can read the type and print the value without knowing the
 * concrete variable class.
 */
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Mediator.Models;

namespace SyleRex.TG.Mediator.Config
{
    public class MonitoringValueData
    {
        public readonly string SourceId;

        public readonly string Path;

        public readonly ConfigurationData Data;

        public readonly ConfigVariable Variable;

        public string Source => SourceId;

        /// <summary>
        /// The path lookup runs even when overrideNode is given, and its result is then discarded.
        /// The experiment flag picks the generic FindByPath&lt;ConfigVariable&gt; instead of
        /// FindByPathDirect.
        /// </summary>
        public MonitoringValueData(BaseConfigRoot root, string path, string name = null, bool experiment = false, ConfigVariable overrideNode = null)
        {
            SourceId = name;
            Path = path;
            Data = new ConfigurationData();
            ConfigVariable configElement = experiment ? root.FindByPath<ConfigVariable>(path) : root.FindByPathDirect(path);
            if (overrideNode != null)
            {
                configElement = overrideNode;
            }
            Variable = configElement;
            // The type checks run in this order. Any other variable, including a null lookup
            // result, is recorded as a node with a null value.
            if (configElement is ConfigBinary)
            {
                Data.Type = ConfigDataType.Binary;
                Data.Value = ((ConfigBinary)configElement).Value;
            }
            else if (configElement is ConfigBool)
            {
                Data.Type = ConfigDataType.Boolean;
                Data.Value = ((ConfigBool)configElement).Value;
            }
            else if (configElement is ConfigText)
            {
                Data.Type = ConfigDataType.Text;
                Data.Value = ((ConfigText)configElement).Value;
            }
            else if (configElement is ConfigNumber)
            {
                Data.Type = ConfigDataType.Number;
                // Numbers are always stored through ValueDouble, whatever the variable's own
                // numeric form.
                Data.Value = ((ConfigNumber)configElement).ValueDouble;
            }
            else
            {
                Data.Type = ConfigDataType.Node;
                Data.Value = null;
            }
        }

        /// <summary>
        /// The value as the monitoring prints it ("null" for a node or a missing value).
        /// </summary>
        public string GetValueStringRepresentation() => Data.Value?.ToString() ?? "null";
    }
}
