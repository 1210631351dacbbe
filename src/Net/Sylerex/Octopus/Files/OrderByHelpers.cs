/*
 * Maps OrderBy to and from its member names, "ASC" and "DESC".
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Files
{
    public static class OrderByHelpers
    {
        public static OrderBy From(string value)
        {
            // Matching is case-sensitive: "asc" or null throws ArgumentOutOfRangeException.
            switch (value)
            {
                case "ASC": return OrderBy.ASC;
                case "DESC": return OrderBy.DESC;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this OrderBy e)
        {
            // Null is returned for a value with no named member.
            return Enum.GetName(typeof(OrderBy), e);
        }
    }
}
