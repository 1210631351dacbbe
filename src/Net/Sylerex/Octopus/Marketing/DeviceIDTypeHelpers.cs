/*
 * Turns DeviceIDType values into their exact member names and back.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Marketing
{
    public static class DeviceIDTypeHelpers
    {
        public static DeviceIDType From(string value)
        {
            switch (value)
            {
                case "Advertisement": return DeviceIDType.Advertisement;
                case "Vendor": return DeviceIDType.Vendor;
                case "DeviceID": return DeviceIDType.DeviceID;
                case "RandomID": return DeviceIDType.RandomID;
                // Matching is exact and case-sensitive, so "vendor", an empty string or null all
                // fall to the default and throw ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this DeviceIDType e)
        {
            return Enum.GetName(typeof(DeviceIDType), e);
        }
    }
}
