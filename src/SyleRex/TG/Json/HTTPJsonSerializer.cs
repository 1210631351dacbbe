/*
 * Replaces the base settings with a fresh object that omits null members and skips reference
 * loops, so dates return to Newtonsoft's default DateTime parsing.
 */
using Newtonsoft.Json;

namespace SyleRex.TG.Json
{
    public class HTTPJsonSerializer : BaseJsonSerializer
    {
        public HTTPJsonSerializer()
        {
            settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            };
        }
    }
}
