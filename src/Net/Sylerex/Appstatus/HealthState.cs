/*
 * The two health states and their conversion to and from exact names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Appstatus
{
    public enum HealthState
    {
        Healthy,
        Unhealthy,
    }

    public static class HealthStateHelpers
    {
        /// <summary>
        /// The match is case-sensitive: "healthy" or null throws ArgumentOutOfRangeException.
        /// </summary>
        public static HealthState From(string value)
        {
            switch (value)
            {
                case "Healthy": return HealthState.Healthy;
                case "Unhealthy": return HealthState.Unhealthy;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName gives the name; an undefined value gives null.
        /// </summary>
        public static string ToString(this HealthState e)
        {
            return Enum.GetName(typeof(HealthState), e);
        }
    }
}
