/*
 * Maps Environment to and from the names of its members.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Common
{
    public static class EnvironmentHelpers
    {
        public static Environment From(string value)
        {
            // Matching is exact and case-sensitive; any other string, null included, throws
            // ArgumentOutOfRangeException.
            switch (value)
            {
                case "Sandbox": return Environment.Sandbox;
                case "Live": return Environment.Live;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this Environment e)
        {
            // Enum.GetName gives null for a value with no named member.
            return Enum.GetName(typeof(Environment), e);
        }
    }
}
