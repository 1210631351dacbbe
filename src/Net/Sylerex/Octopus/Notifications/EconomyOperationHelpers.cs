/*
 * Converts EconomyOperation values to and from their exact, case-sensitive names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Notifications
{
    public static class EconomyOperationHelpers
    {
        public static EconomyOperation From(string value)
        {
            switch (value)
            {
                case "Created": return EconomyOperation.Created;
                case "Updated": return EconomyOperation.Updated;
                case "Deleted": return EconomyOperation.Deleted;
                case "Promoted": return EconomyOperation.Promoted;
                case "Demoted": return EconomyOperation.Demoted;
                // Text outside the five names, such as "created" or null, throws
                // ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this EconomyOperation e)
        {
            // Enum.GetName returns null for a value that is not a defined member.
            return Enum.GetName(typeof(EconomyOperation), e);
        }
    }
}
