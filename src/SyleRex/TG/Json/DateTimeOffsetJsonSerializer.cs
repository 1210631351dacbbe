/*
 * Uses the base settings, except that date-like JSON strings are read as DateTimeOffset.
 */
using Newtonsoft.Json;

namespace SyleRex.TG.Json
{
    public class DateTimeOffsetJsonSerializer : BaseJsonSerializer
    {
        public DateTimeOffsetJsonSerializer()
        {
            settings.DateParseHandling = DateParseHandling.DateTimeOffset;
        }
    }
}
