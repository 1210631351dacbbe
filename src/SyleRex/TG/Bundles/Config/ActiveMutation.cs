/*
 * Pairs a config mutation with the segments currently switched on for it, starting with none.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Bundles.Config
{
    public class ActiveMutation
    {
        public ConfigMutation Mutation;
        public List<ConfigMutationSegment> Segments;

        public ActiveMutation(ConfigMutation mutation)
        {
            Mutation = mutation;
            Segments = new List<ConfigMutationSegment>();
        }
    }
}
