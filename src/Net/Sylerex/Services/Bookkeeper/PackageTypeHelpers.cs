/*
 * Converts PackageType to and from its member name. From accepts only the exact, case-sensitive
 * names Consumable and Subscription, and throws ArgumentOutOfRangeException for any other string,
 * including null.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    public static class PackageTypeHelpers
    {
        public static PackageType From(string value)
        {
            switch (value)
            {
                case "Consumable": return PackageType.Consumable;
                case "Subscription": return PackageType.Subscription;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this PackageType e)
        {
            return Enum.GetName(typeof(PackageType), e);
        }
    }
}
