/*
 * Converts Status values to and from their exact member names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Notifications
{
    public static class StatusHelpers
    {
        public static Status From(string value)
        {
            switch (value)
            {
                case "Success": return Status.Success;
                case "Failure": return Status.Failure;
                // Matching is case-sensitive, and anything else, null included, throws
                // ArgumentOutOfRangeException, so an unknown status in JSON fails the read.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this Status e)
        {
            return Enum.GetName(typeof(Status), e);
        }
    }
}
