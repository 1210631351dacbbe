/*
 * Converts InventorySupportOperation values to and from their exact member names.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Notifications
{
    public static class InventorySupportOperationHelpers
    {
        public static InventorySupportOperation From(string value)
        {
            switch (value)
            {
                case "Grant": return InventorySupportOperation.Grant;
                case "Dispose": return InventorySupportOperation.Dispose;
                case "Drop": return InventorySupportOperation.Drop;
                // Matching is case-sensitive, and any other text, null included, throws
                // ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName returns null for a value outside the defined members. Written as
        /// e.ToString(), the call picks the enum's instance method, not this one.
        /// </summary>
        public static string ToString(this InventorySupportOperation e)
        {
            return Enum.GetName(typeof(InventorySupportOperation), e);
        }
    }
}
