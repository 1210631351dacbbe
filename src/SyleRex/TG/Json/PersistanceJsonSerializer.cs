/*
 * Settings used for files written by AsyncPersistenceManager. Every object carries a $type name so
 * concrete types are rebuilt on reading, nulls are omitted, reference loops are skipped, and date
 * strings stay strings.
 */
using Newtonsoft.Json;

namespace SyleRex.TG.Json
{
    public class PersistanceJsonSerializer : BaseJsonSerializer
    {
        public PersistanceJsonSerializer()
        {
            this.settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                TypeNameHandling = TypeNameHandling.All,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
            };
        }
    }
}
