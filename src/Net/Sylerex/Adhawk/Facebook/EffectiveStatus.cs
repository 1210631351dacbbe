/*
 * Lists the effective statuses, a wider set than the configured ones that adds review, billing and
 * parent-paused states, and converts them to and from their exact names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Facebook
{
    /// <summary>
    /// Values follow declaration order from 0, so ARCHIVED is 8 and WITH_ISSUES is 11; the names,
    /// not these numbers, are what the helpers read and write.
    /// </summary>
    public enum EffectiveStatus
    {
        ACTIVE,
        PAUSED,
        DELETED,
        PENDING_REVIEW,
        DISAPPROVED,
        PREAPPROVED,
        PENDING_BILLING_INFO,
        CAMPAIGN_PAUSED,
        ARCHIVED,
        ADSET_PAUSED,
        IN_PROCESS,
        WITH_ISSUES,
    }

    public static class EffectiveStatusHelpers
    {
        /// <summary>
        /// Exact, case-sensitive switch; unknown text or null throws ArgumentOutOfRangeException
        /// rather than falling back to a default status.
        /// </summary>
        public static EffectiveStatus From(string value)
        {
            switch (value)
            {
                case "ACTIVE": return EffectiveStatus.ACTIVE;
                case "PAUSED": return EffectiveStatus.PAUSED;
                case "DELETED": return EffectiveStatus.DELETED;
                case "PENDING_REVIEW": return EffectiveStatus.PENDING_REVIEW;
                case "DISAPPROVED": return EffectiveStatus.DISAPPROVED;
                case "PREAPPROVED": return EffectiveStatus.PREAPPROVED;
                case "PENDING_BILLING_INFO": return EffectiveStatus.PENDING_BILLING_INFO;
                case "CAMPAIGN_PAUSED": return EffectiveStatus.CAMPAIGN_PAUSED;
                case "ARCHIVED": return EffectiveStatus.ARCHIVED;
                case "ADSET_PAUSED": return EffectiveStatus.ADSET_PAUSED;
                case "IN_PROCESS": return EffectiveStatus.IN_PROCESS;
                case "WITH_ISSUES": return EffectiveStatus.WITH_ISSUES;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the member name through Enum.GetName, or null for an undefined value.
        /// </summary>
        public static string ToString(this EffectiveStatus e)
        {
            return Enum.GetName(typeof(EffectiveStatus), e);
        }
    }
}
