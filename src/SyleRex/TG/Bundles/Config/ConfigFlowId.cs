/*
 * Text config value whose string is also parsed into a FlowID, whose numeric Id GetFlowId and
 * TryGetFlowId return.
 */
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Apps;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigFlowId : ConfigText
    {
        public readonly FlowID FlowIdentifier;

        public ConfigFlowId(JToken value, string mutationId = null, string segmentId = null) : base(value,
            mutationId, segmentId)
        {
            FlowIdentifier = FlowID.From((string) value);
        }
    }
}
