/*
 * Converts between CredsProvider values and their upper-case names in both directions.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Creds
{
    public static class CredsProviderHelpers
    {
        public static CredsProvider From(string value)
        {
            // Matching is exact and case-sensitive; any other string, null included, throws
            // ArgumentOutOfRangeException.
            switch (value)
            {
                case "FACEBOOK": return CredsProvider.FACEBOOK;
                case "APPLOVIN": return CredsProvider.APPLOVIN;
                case "ADWORDS": return CredsProvider.ADWORDS;
                case "IRONSOURCE": return CredsProvider.IRONSOURCE;
                case "ADCOLONY": return CredsProvider.ADCOLONY;
                case "UNITY": return CredsProvider.UNITY;
                case "VUNGLE": return CredsProvider.VUNGLE;
                case "CHARTBOOST": return CredsProvider.CHARTBOOST;
                case "APPLESEARCH": return CredsProvider.APPLESEARCH;
                case "TAPJOY": return CredsProvider.TAPJOY;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this CredsProvider e)
        {
            // Returns the member name, the same upper-case text From accepts, or null for a value
            // with no named member.
            return Enum.GetName(typeof(CredsProvider), e);
        }
    }
}
