/*
 * Holds a mutation identifier and the list of active segment numbers. The list starts empty, and
 * the parameterless constructor leaves the identifier null.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Bundles.GameEvents
{
    public class MutationResult
    {
        public string MutationId;
        public List<int> ActiveSegments = new List<int>();

        public MutationResult()
        {
        }

        public MutationResult(string mutationId)
        {
            MutationId = mutationId;
        }
    }
}
