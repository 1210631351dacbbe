/*
 * String config value that can also be read as a date and time, parsed on first use and cached.
 */
using System;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Config
{
    public class ConfigText : ConfigVariable<string>
    {
        /// <summary>
        /// Null until the first date read. After that Value is not parsed again, so a later change
        /// to Value is not reflected.
        /// </summary>
        private DateTimeOffset? dateTimeOffset;

        public ConfigText(JToken jtoken, string mutationId = null, string segmentId = null) : base(jtoken, mutationId,
            segmentId)
        {
        }

        public ConfigText(string value, string mutationId = null, string segmentId = null) : base(value, mutationId,
            segmentId)
        {
        }

        private DateTimeOffset CachedDateTimeOffset
        {
            get
            {
                if (dateTimeOffset == null)
                {
                    var val = DateTimeOffset.Parse(Value);
                    dateTimeOffset = val;
                }

                return dateTimeOffset.Value;
            }
        }

        public override ConfigDataType Type => ConfigDataType.Text;

        public DateTime AsDateTime(bool ignoreTimezone)
        {
            // With ignoreTimezone, the written clock time is kept and the offset dropped;
            // otherwise it is converted to the machine's local zone. E.g. 10:00 at +02:00 gives
            // 10:00 in the first case, and 08:00 on a UTC machine in the second.
            return ignoreTimezone ? CachedDateTimeOffset.DateTime : CachedDateTimeOffset.LocalDateTime;
        }
    }
}
