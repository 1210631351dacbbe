/*
 * Uses the base settings, except that date-like JSON strings are read as DateTime.
 */
using Newtonsoft.Json;

namespace SyleRex.TG.Json
{
    public class DateTimeJsonSerializer : BaseJsonSerializer
    {
        public DateTimeJsonSerializer()
        {
            settings.DateParseHandling = DateParseHandling.DateTime;
        }
    }
}
