/*
 * Holds one running experiment with its chosen variant and segment index, and answers config
 * lookups with that variant's value for the segment.
 */
using SyleRex.TG.Bundles.Experiments;

namespace SyleRex.TG.Bundles.Config
{
    public class ActiveExperiment
    {
        public Experiment Experiment;
        public ExperimentVariant Variant;
        public int SegmentIndex;

        public ActiveExperiment(Experiment experiment, ExperimentVariant variant, int segmentIndex)
        {
            Experiment = experiment;
            Variant = variant;
            SegmentIndex = segmentIndex;
        }

        public ConfigVariable GetValue(string path)
        {
            foreach (var treatment in Variant.Treatments)
            {
                if (treatment.Path != path)
                {
                    continue;
                }

                // The first treatment with an exactly matching path wins; SegmentIndex picks the
                // value, so index 1 returns the second entry in Values.
                return treatment.Values[SegmentIndex];
            }

            // null means this experiment does not override the path.
            return null;
        }
    }
}
