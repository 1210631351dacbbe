/*
 * Lists the billing events and maps them to and from their exact upper-case names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Facebook
{
    /// <summary>
    /// Members take the default values 0 to 9 in declaration order, so NONE is 4; inserting or
    /// reordering members changes these numbers but not the names the helpers use.
    /// </summary>
    public enum BillingEvent
    {
        APP_INSTALLS,
        CLICKS,
        IMPRESSIONS,
        LINK_CLICKS,
        NONE,
        OFFER_CLAIMS,
        PAGE_LIKES,
        POST_ENGAGEMENT,
        VIDEO_VIEWS,
        THRUPLAY,
    }

    public static class BillingEventHelpers
    {
        /// <summary>
        /// Matching is exact and case-sensitive: "CLICKS" gives CLICKS, while "clicks", null or an
        /// unlisted name throws ArgumentOutOfRangeException.
        /// </summary>
        public static BillingEvent From(string value)
        {
            switch (value)
            {
                case "APP_INSTALLS": return BillingEvent.APP_INSTALLS;
                case "CLICKS": return BillingEvent.CLICKS;
                case "IMPRESSIONS": return BillingEvent.IMPRESSIONS;
                case "LINK_CLICKS": return BillingEvent.LINK_CLICKS;
                case "NONE": return BillingEvent.NONE;
                case "OFFER_CLAIMS": return BillingEvent.OFFER_CLAIMS;
                case "PAGE_LIKES": return BillingEvent.PAGE_LIKES;
                case "POST_ENGAGEMENT": return BillingEvent.POST_ENGAGEMENT;
                case "VIDEO_VIEWS": return BillingEvent.VIDEO_VIEWS;
                case "THRUPLAY": return BillingEvent.THRUPLAY;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName returns the member's name, which From maps back; a number with no member,
        /// such as (BillingEvent)42, gives null.
        /// </summary>
        public static string ToString(this BillingEvent e)
        {
            return Enum.GetName(typeof(BillingEvent), e);
        }
    }
}
