/*
 * Converts between Market values and their member names. From accepts only the exact,
 * case-sensitive names, and ToString returns the name.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    public static class MarketHelpers
    {
        public static Market From(string value)
        {
            switch (value)
            {
                case "AppleAppStore": return Market.AppleAppStore;
                case "GooglePlay": return Market.GooglePlay;
                case "AmazonMarketplace": return Market.AmazonMarketplace;
                case "Facebook": return Market.Facebook;
                // Any other string throws, including null or a different casing such as
                // "googleplay".
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Instance syntax m.ToString() binds to Enum's own method, so this runs only as
        /// MarketHelpers.ToString(m).
        /// </summary>
        public static string ToString(this Market e)
        {
            return Enum.GetName(typeof(Market), e);
        }
    }
}
