/*
 * Lists the four statuses and converts them to and from their exact names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Facebook
{
    public enum Status
    {
        ACTIVE,
        PAUSED,
        DELETED,
        ARCHIVED,
    }

    public static class StatusHelpers
    {
        /// <summary>
        /// Only the four exact upper-case names match; anything else, null included, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Status From(string value)
        {
            switch (value)
            {
                case "ACTIVE": return Status.ACTIVE;
                case "PAUSED": return Status.PAUSED;
                case "DELETED": return Status.DELETED;
                case "ARCHIVED": return Status.ARCHIVED;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the member name, or null for an undefined value.
        /// </summary>
        public static string ToString(this Status e)
        {
            return Enum.GetName(typeof(Status), e);
        }
    }
}
