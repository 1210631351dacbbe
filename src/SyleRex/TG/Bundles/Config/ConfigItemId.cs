/*
 * Text config value whose string is also parsed into an ItemID, whose Guid Id GetItemId and
 * TryGetItemId return.
 */
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigItemId : ConfigText
    {
        public readonly ItemID ItemIdentifier;

        public ConfigItemId(JToken value, string mutationId = null, string segmentId = null) : base(value, mutationId,
            segmentId)
        {
            ItemIdentifier = ItemID.From((string) value);
        }
    }
}
