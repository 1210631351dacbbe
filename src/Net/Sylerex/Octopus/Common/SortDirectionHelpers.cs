/*
 * Maps SortDirection to and from the names of its three members.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Common
{
    public static class SortDirectionHelpers
    {
        public static SortDirection From(string value)
        {
            // Matching is exact and case-sensitive: "ascending" or null falls to the default case
            // and throws ArgumentOutOfRangeException.
            switch (value)
            {
                case "None": return SortDirection.None;
                case "Ascending": return SortDirection.Ascending;
                case "Descending": return SortDirection.Descending;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this SortDirection e)
        {
            // Returns null when the value has no named member.
            return Enum.GetName(typeof(SortDirection), e);
        }
    }
}
