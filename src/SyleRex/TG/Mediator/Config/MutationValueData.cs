/*
 * Describes a variable as a mutation segment sets it. The value comes from the segment's entry for
 * the path rather than from the root, while condition checks and the segment name are delegated to
 * the kept segment.
 */
using SyleRex.TG.Bundles.Config;

namespace SyleRex.TG.Mediator.Config
{
    public class MutationValueData : MonitoringValueData
    {
        private readonly ConfigMutationSegment segment;

        public MutationValueData(ConfigMutationSegment segment, string path, BaseConfigRoot root, string mutationName)
            : base(root, path, mutationName, false, segment.Values[path].Value)
        {
            this.segment = segment;
        }

        public bool CheckCondition()
        {
            return segment.CheckCondition();
        }

        public string SegmentName
        {
            get { return segment.Name; }
        }
    }
}
