/*
 * Enumerates the two mobile platforms and converts them to and from their exact member names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Fingerprint
{
    public enum OS
    {
        Android,
        IOS,
    }

    public static class OSHelpers
    {
        public static OS From(string value)
        {
            switch (value)
            {
                case "Android": return OS.Android;
                case "IOS": return OS.IOS;
                // Matching is case-sensitive; any other string, including null, throws
                // ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this OS e)
        {
            return Enum.GetName(typeof(OS), e);
        }
    }
}
