/*
 * Holds a list of leaderboard segmentations built from a JSON array, one entry per array element,
 * serialized under the name "Value".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static SyleRex.TG.Mediator.Leaderboard;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigLeaderboardSegments : ConfigVariable
    {
        [JsonProperty("Value")]
        public List<LeaderboardSegmentation> Segments = new List<LeaderboardSegmentation>();

        public ConfigLeaderboardSegments()
        {
        }

        public ConfigLeaderboardSegments(JToken jtoken, string mutationId, string segmentId) : base(mutationId,
            segmentId)
        {
            // A token that is not an array leaves the list empty rather than failing.
            if (jtoken is JArray jArray)
            {
                foreach (var j in jArray)
                {
                    var variable = LeaderboardSegmentation.CreateFromJToken(j);
                    Segments.Add(variable);
                }
            }
        }

        /// <summary>
        /// Reports Text although it is not a ConfigText. As a result, ConfigNode.PopulateNode
        /// leaves it out and ToApiVariable returns null for it.
        /// </summary>
        public override ConfigDataType Type => ConfigDataType.Text;
    }
}
