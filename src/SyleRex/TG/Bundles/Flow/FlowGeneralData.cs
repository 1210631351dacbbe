/*
 * Pairs a flow name with its tag list, storing both references as given.
 */
using System.Collections.Generic;

namespace SyleRex.TG.Bundles.Flow
{
    public class FlowGeneralData
    {
        public string Name;
        public List<string> Tags;

        public FlowGeneralData(string name, List<string> tags)
        {
            Name = name;
            Tags = tags;
        }
    }
}
