/*
 * Text config value whose string is also parsed into a PackageID, whose Guid Id GetPackageId and
 * TryGetPackageId return.
 */
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigPackageId : ConfigText
    {
        public readonly PackageID PackageIdentifier;

        public ConfigPackageId(JToken value, string mutationId = null, string segmentId = null) : base(value,
            mutationId, segmentId)
        {
            PackageIdentifier = PackageID.From((string) value);
        }
    }
}
