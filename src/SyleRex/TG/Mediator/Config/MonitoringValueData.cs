using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Mediator.Models;

namespace SyleRex.TG.Mediator.Config
{
    public class MonitoringValueData
    {
        public readonly string SourceId;

        public readonly string Path;

        public readonly ConfigurationData Data;

        public MonitoringValueData(BaseConfigRoot root, string path, string name, bool experiment = false, ConfigElement overrideNode = null)
        {
            SourceId = name;
            Path = path;
            Data = new ConfigurationData();
            ConfigElement configElement = experiment ? root.FindByPath<ConfigVariable>(path) : root.FindElement(path);
            if (overrideNode != null)
            {
                configElement = overrideNode;
            }
            if (configElement is ConfigBinaryElement)
            {
                Data.Type = ConfigDataType.Binary;
                Data.Value = ((ConfigBinaryElement)configElement).Value;
            }
            else if (configElement is ConfigBoolElement)
            {
                Data.Type = ConfigDataType.Boolean;
                Data.Value = ((ConfigBoolElement)configElement).Value;
            }
            else if (configElement is ConfigTextElement)
            {
                Data.Type = ConfigDataType.Text;
                Data.Value = ((ConfigTextElement)configElement).Value;
            }
            else if (configElement is ConfigDateTimeElement)
            {
                Data.Type = ConfigDataType.Text;
                Data.Value = ((ConfigDateTimeElement)configElement).AsDateTime(true).ToString();
            }
            else if (configElement is ConfigNumberElement)
            {
                Data.Type = ConfigDataType.Number;
                Data.Value = ((ConfigNumberElement)configElement).ValueDouble;
            }
            else
            {
                Data.Type = ConfigDataType.Node;
                Data.Value = null;
            }
        }
    }
}
