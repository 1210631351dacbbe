/*
 * Dimension lists three breakdown axes, and DimensionHelpers maps each one to and from its exact
 * member name. QueryResult's converter uses this mapping for its "breakdown" field.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Crawler
{
    public enum Dimension
    {
        Country,
        Platform,
        AppVersion,
    }

    public static class DimensionHelpers
    {
        public static Dimension From(string value)
        {
            switch (value)
            {
                case "Country": return Dimension.Country;
                case "Platform": return Dimension.Platform;
                case "AppVersion": return Dimension.AppVersion;
                // Matching is case-sensitive, so "country" or an unknown name throws.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// e.ToString() still binds to Enum's instance method; this extension runs only when called
        /// as DimensionHelpers.ToString(e). Both return names such as "AppVersion".
        /// </summary>
        public static string ToString(this Dimension e)
        {
            return Enum.GetName(typeof(Dimension), e);
        }
    }
}
