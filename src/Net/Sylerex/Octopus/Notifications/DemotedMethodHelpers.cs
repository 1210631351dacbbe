/*
 * Converts DemotedMethod values to and from their exact names, Rollback and Close.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Notifications
{
    public static class DemotedMethodHelpers
    {
        public static DemotedMethod From(string value)
        {
            switch (value)
            {
                case "Rollback": return DemotedMethod.Rollback;
                case "Close": return DemotedMethod.Close;
                // Any other text, null included, throws ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this DemotedMethod e)
        {
            return Enum.GetName(typeof(DemotedMethod), e);
        }
    }
}
