namespace SyleRex.TG.Mediator.Models
{
    /// <summary>
    /// A config value as the monitoring shows it: its kind and the value itself (null for a node).
    /// </summary>
    public class ConfigurationData
    {
        public ConfigDataType Type;
        public object Value;
    }
}
