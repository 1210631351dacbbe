/*
 * Lists the ad optimization goals and converts each to and from its exact upper-case name.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Facebook
{
    /// <summary>
    /// Here NONE comes first and so has value 0, and THRUPLAY is 21; CLICKS is 1 in BillingEvent
    /// but 4 here, so casting one of these enums to the other lands on a different name, while
    /// converting by name keeps the meaning.
    /// </summary>
    public enum OptimizationGoal
    {
        NONE,
        APP_INSTALLS,
        BRAND_AWARENESS,
        AD_RECALL_LIFT,
        CLICKS,
        ENGAGED_USERS,
        EVENT_RESPONSES,
        IMPRESSIONS,
        LEAD_GENERATION,
        LINK_CLICKS,
        OFFER_CLAIMS,
        OFFSITE_CONVERSIONS,
        PAGE_ENGAGEMENT,
        PAGE_LIKES,
        POST_ENGAGEMENT,
        REACH,
        SOCIAL_IMPRESSIONS,
        VIDEO_VIEWS,
        APP_DOWNLOADS,
        LANDING_PAGE_VIEWS,
        VALUE,
        THRUPLAY,
    }

    public static class OptimizationGoalHelpers
    {
        /// <summary>
        /// The switch compares the whole string case-sensitively: "REACH" gives REACH, but "Reach",
        /// " REACH" or null fall to the default and throw ArgumentOutOfRangeException, whose
        /// message does not name the rejected value.
        /// </summary>
        public static OptimizationGoal From(string value)
        {
            switch (value)
            {
                case "NONE": return OptimizationGoal.NONE;
                case "APP_INSTALLS": return OptimizationGoal.APP_INSTALLS;
                case "BRAND_AWARENESS": return OptimizationGoal.BRAND_AWARENESS;
                case "AD_RECALL_LIFT": return OptimizationGoal.AD_RECALL_LIFT;
                case "CLICKS": return OptimizationGoal.CLICKS;
                case "ENGAGED_USERS": return OptimizationGoal.ENGAGED_USERS;
                case "EVENT_RESPONSES": return OptimizationGoal.EVENT_RESPONSES;
                case "IMPRESSIONS": return OptimizationGoal.IMPRESSIONS;
                case "LEAD_GENERATION": return OptimizationGoal.LEAD_GENERATION;
                case "LINK_CLICKS": return OptimizationGoal.LINK_CLICKS;
                case "OFFER_CLAIMS": return OptimizationGoal.OFFER_CLAIMS;
                case "OFFSITE_CONVERSIONS": return OptimizationGoal.OFFSITE_CONVERSIONS;
                case "PAGE_ENGAGEMENT": return OptimizationGoal.PAGE_ENGAGEMENT;
                case "PAGE_LIKES": return OptimizationGoal.PAGE_LIKES;
                case "POST_ENGAGEMENT": return OptimizationGoal.POST_ENGAGEMENT;
                case "REACH": return OptimizationGoal.REACH;
                case "SOCIAL_IMPRESSIONS": return OptimizationGoal.SOCIAL_IMPRESSIONS;
                case "VIDEO_VIEWS": return OptimizationGoal.VIDEO_VIEWS;
                case "APP_DOWNLOADS": return OptimizationGoal.APP_DOWNLOADS;
                case "LANDING_PAGE_VIEWS": return OptimizationGoal.LANDING_PAGE_VIEWS;
                case "VALUE": return OptimizationGoal.VALUE;
                case "THRUPLAY": return OptimizationGoal.THRUPLAY;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName returns the declared name, which From accepts back; for a number with no
        /// member, such as (OptimizationGoal)99, it returns null instead of throwing.
        /// </summary>
        public static string ToString(this OptimizationGoal e)
        {
            return Enum.GetName(typeof(OptimizationGoal), e);
        }
    }
}
