/*
 * Defines the two sort directions and converts them from and to their exact names. Any other
 * string, or null, makes From throw ArgumentOutOfRangeException.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    public enum Ordering
    {
        Ascending,
        Descending,
    }

    public static class OrderingHelpers
    {
        public static Ordering From(string value)
        {
            switch (value)
            {
                case "Ascending": return Ordering.Ascending;
                case "Descending": return Ordering.Descending;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName gives null for a value outside the two members.
        /// </summary>
        public static string ToString(this Ordering e)
        {
            return Enum.GetName(typeof(Ordering), e);
        }
    }
}
