/*
 * Maps each Class member to its exact name and back; AuthNotificationStruct's converter reads the
 * "class" property through From.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Notifications
{
    public static class ClassHelpers
    {
        public static Class From(string value)
        {
            switch (value)
            {
                case "Auth": return Class.Auth;
                case "Space": return Class.Space;
                case "AppsManagement": return Class.AppsManagement;
                case "AppConfig": return Class.AppConfig;
                case "AppTraits": return Class.AppTraits;
                case "Economy": return Class.Economy;
                case "Analytics": return Class.Analytics;
                case "Marketing": return Class.Marketing;
                case "Multiplayer": return Class.Multiplayer;
                case "Integrations": return Class.Integrations;
                case "Files": return Class.Files;
                case "Support": return Class.Support;
                case "LiveOps": return Class.LiveOps;
                // Unmatched text, including null or a different casing such as "auth", throws
                // ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A plain call such as c.ToString() binds to the enum's instance method, not to this
        /// extension. This method runs only when called as ClassHelpers.ToString(c).
        /// </summary>
        public static string ToString(this Class e)
        {
            return Enum.GetName(typeof(Class), e);
        }
    }
}
