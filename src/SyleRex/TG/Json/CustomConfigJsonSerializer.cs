/*
 * Caller-supplied settings replace all the base settings as given. With null, it omits nulls,
 * ignores reference loops, writes $type names for every object, and leaves dates at Newtonsoft's
 * default parsing.
 */
using Newtonsoft.Json;

namespace SyleRex.TG.Json
{
    public class CustomConfigJsonSerializer : BaseJsonSerializer
    {
        public CustomConfigJsonSerializer(JsonSerializerSettings settings)
        {
            if (settings != null)
                this.settings = settings;
            else
                this.settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    TypeNameHandling = TypeNameHandling.All,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                };
        }
    }
}
