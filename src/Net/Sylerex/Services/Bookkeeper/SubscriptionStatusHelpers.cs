/*
 * Parses the four SubscriptionStatus names, exactly and case-sensitively, into enum values and
 * turns values back into names. Unmatched or null input throws ArgumentOutOfRangeException.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    public static class SubscriptionStatusHelpers
    {
        public static SubscriptionStatus From(string value)
        {
            switch (value)
            {
                case "Active": return SubscriptionStatus.Active;
                case "Defunct": return SubscriptionStatus.Defunct;
                case "Inactive": return SubscriptionStatus.Inactive;
                case "Unavailable": return SubscriptionStatus.Unavailable;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns null rather than throwing when e is not a defined member.
        /// </summary>
        public static string ToString(this SubscriptionStatus e)
        {
            return Enum.GetName(typeof(SubscriptionStatus), e);
        }
    }
}
