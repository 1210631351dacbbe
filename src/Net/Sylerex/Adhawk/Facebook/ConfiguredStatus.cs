/*
 * Lists the configured statuses and converts them to and from their exact names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Facebook
{
    public enum ConfiguredStatus
    {
        ACTIVE,
        PAUSED,
        DELETED,
        ARCHIVED,
    }

    public static class ConfiguredStatusHelpers
    {
        /// <summary>
        /// Case-sensitive exact match: "PAUSED" gives PAUSED, and any other text, null included,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static ConfiguredStatus From(string value)
        {
            switch (value)
            {
                case "ACTIVE": return ConfiguredStatus.ACTIVE;
                case "PAUSED": return ConfiguredStatus.PAUSED;
                case "DELETED": return ConfiguredStatus.DELETED;
                case "ARCHIVED": return ConfiguredStatus.ARCHIVED;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName yields the name From accepts; an undefined value gives null.
        /// </summary>
        public static string ToString(this ConfiguredStatus e)
        {
            return Enum.GetName(typeof(ConfiguredStatus), e);
        }
    }
}
