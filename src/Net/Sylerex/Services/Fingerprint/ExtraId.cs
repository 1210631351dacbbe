/*
 * ExtraId lists six kinds of extra identifier, and ExtraIdHelpers converts each one to and from
 * its exact member name.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    public enum ExtraId
    {
        Device,
        Browser,
        Facebook,
        Email,
        GooglePlay,
        AppleGameCenter,
    }

    public static class ExtraIdHelpers
    {
        public static ExtraId From(string value)
        {
            switch (value)
            {
                case "Device": return ExtraId.Device;
                case "Browser": return ExtraId.Browser;
                case "Facebook": return ExtraId.Facebook;
                case "Email": return ExtraId.Email;
                case "GooglePlay": return ExtraId.GooglePlay;
                case "AppleGameCenter": return ExtraId.AppleGameCenter;
                // Matching is case-sensitive and exact, so "email" or "Google Play" throws.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Because instance methods take precedence, id.ToString() uses Enum's own method; this one
        /// runs when called as ExtraIdHelpers.ToString(id). Both yield names such as "GooglePlay".
        /// </summary>
        public static string ToString(this ExtraId e)
        {
            return Enum.GetName(typeof(ExtraId), e);
        }
    }
}
