/*
 * Converts BadCouponType values to and from their exact member names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    public static class BadCouponTypeHelpers
    {
        public static BadCouponType From(string value)
        {
            switch (value)
            {
                case "CouponDisabled": return BadCouponType.CouponDisabled;
                case "CouponLimitReached": return BadCouponType.CouponLimitReached;
                case "CouponExpired": return BadCouponType.CouponExpired;
                // Names are matched case-sensitively, and other text, null included, throws
                // ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns null for a value that is not a defined member.
        /// </summary>
        public static string ToString(this BadCouponType e)
        {
            return Enum.GetName(typeof(BadCouponType), e);
        }
    }
}
