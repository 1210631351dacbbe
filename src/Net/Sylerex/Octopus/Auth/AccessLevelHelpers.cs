/*
 * Converts between AccessLevel values and their names. From accepts only the four exact,
 * case-sensitive names, and ToString returns a value's name.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    public static class AccessLevelHelpers
    {
        public static AccessLevel From(string value)
        {
            switch (value)
            {
                case "None": return AccessLevel.None;
                case "Read": return AccessLevel.Read;
                case "Write": return AccessLevel.Write;
                case "WriteLive": return AccessLevel.WriteLive;
                // Unknown text throws, and so do null and a different casing such as "read".
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Called as a.ToString(), this resolves to Enum's instance method instead, so it is used
        /// as AccessLevelHelpers.ToString(a).
        /// </summary>
        public static string ToString(this AccessLevel e)
        {
            return Enum.GetName(typeof(AccessLevel), e);
        }
    }
}
