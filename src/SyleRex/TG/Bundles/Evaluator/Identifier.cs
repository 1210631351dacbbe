/*
 * Identifier whose name is read from the JSON field "name".
 */
using Newtonsoft.Json;
namespace SyleRex.TG.Bundles.Evaluator
{
    public struct Identifier
    {
        [JsonProperty("name")]
        public string Name;
    }
}
