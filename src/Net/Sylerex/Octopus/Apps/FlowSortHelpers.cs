/*
 * Converts between FlowSort values and their member names. From maps an exact, case-sensitive name
 * to its value, and ToString returns the name back.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    public static class FlowSortHelpers
    {
        public static FlowSort From(string value)
        {
            switch (value)
            {
                case "ID": return FlowSort.ID;
                case "Name": return FlowSort.Name;
                case "CreatedBy": return FlowSort.CreatedBy;
                case "UpdatedAt": return FlowSort.UpdatedAt;
                // Any other text throws, including null, an empty string or different casing such
                // as "name".
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Written as e.ToString(), the call binds to Enum's own instance method, so this extension
        /// runs only when called as FlowSortHelpers.ToString(e).
        /// </summary>
        public static string ToString(this FlowSort e)
        {
            return Enum.GetName(typeof(FlowSort), e);
        }
    }
}
