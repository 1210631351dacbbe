/*
 * Converts between PermModule values and their exact member names, so text produced from a value
 * maps back to that same value. From accepts only the listed names and throws on anything else.
 * ToString returns the member name through Enum.GetName.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Auth
{
    public static class PermModuleHelpers
    {
        public static PermModule From(string value)
        {
            // Matching is ordinal and case-sensitive, so "kpigeneral" or " KPIGeneral" reach the
            // default branch, and so does a null value, since it matches no case.
            switch (value)
            {
                case "None": return PermModule.None;
                case "KPIGeneral": return PermModule.KPIGeneral;
                case "KPIFinancial": return PermModule.KPIFinancial;
                case "KPIUserAcquisition": return PermModule.KPIUserAcquisition;
                case "Configuration": return PermModule.Configuration;
                case "EconomyInventory": return PermModule.EconomyInventory;
                case "EconomyPackages": return PermModule.EconomyPackages;
                case "EconomyCoupons": return PermModule.EconomyCoupons;
                case "SocialLeaderboards": return PermModule.SocialLeaderboards;
                case "SocialTeams": return PermModule.SocialTeams;
                case "SocialMatches": return PermModule.SocialMatches;
                case "AnalyticsTraits": return PermModule.AnalyticsTraits;
                case "AnalyticsEventsMapper": return PermModule.AnalyticsEventsMapper;
                case "AnalyticsExperiments": return PermModule.AnalyticsExperiments;
                case "LiveOpsGameEvents": return PermModule.LiveOpsGameEvents;
                case "LiveOpsUserExplorer": return PermModule.LiveOpsUserExplorer;
                case "LiveOpsFlow": return PermModule.LiveOpsFlow;
                case "UserAcquisitionCreativeAssets": return PermModule.UserAcquisitionCreativeAssets;
                case "UserAcquisitionCreativeCopy": return PermModule.UserAcquisitionCreativeCopy;
                case "SupportPlayerLookup": return PermModule.SupportPlayerLookup;
                case "SupportLeaderboards": return PermModule.SupportLeaderboards;
                case "SupportTeams": return PermModule.SupportTeams;
                case "SupportMatchMonitoring": return PermModule.SupportMatchMonitoring;
                case "Services": return PermModule.Services;
                // Unknown, differently cased or null input throws rather than falling back to
                // None, so None comes only from the literal "None".
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// An enum's own ToString instance method wins over this extension in member lookup, so
        /// value.ToString() runs Enum.ToString, and this method runs only when called as
        /// PermModuleHelpers.ToString(value). For a value with no defined name, Enum.GetName
        /// returns null.
        /// </summary>
        public static string ToString(this PermModule e)
        {
            return Enum.GetName(typeof(PermModule), e);
        }
    }
}
