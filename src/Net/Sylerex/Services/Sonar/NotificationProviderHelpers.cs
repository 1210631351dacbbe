/*
 * Maps NotificationProvider values to and from their names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Sonar
{
    public static class NotificationProviderHelpers
    {
        public static NotificationProvider From(string value)
        {
            switch (value)
            {
                case "OneSignal": return NotificationProvider.OneSignal;
                // Matching is exact and case-sensitive. Only "OneSignal" is accepted; any other
                // string, including null, throws ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this NotificationProvider e)
        {
            // Enum.GetName returns null for a value that has no named member.
            return Enum.GetName(typeof(NotificationProvider), e);
        }
    }
}
