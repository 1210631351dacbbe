/*
 * Slicing lists three modes, and SlicingHelpers converts between each mode and its exact member
 * name.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    public enum Slicing
    {
        Bucket,
        Rolling,
        Unlimited,
    }

    public static class SlicingHelpers
    {
        public static Slicing From(string value)
        {
            switch (value)
            {
                case "Bucket": return Slicing.Bucket;
                case "Rolling": return Slicing.Rolling;
                case "Unlimited": return Slicing.Unlimited;
                // Matching is exact and case-sensitive, so "bucket" or "" throws.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// In C#, instance methods win over extensions, so e.ToString() runs Enum's own method.
        /// This one runs when called as SlicingHelpers.ToString(e); both give names such as
        /// "Rolling".
        /// </summary>
        public static string ToString(this Slicing e)
        {
            return Enum.GetName(typeof(Slicing), e);
        }
    }
}
