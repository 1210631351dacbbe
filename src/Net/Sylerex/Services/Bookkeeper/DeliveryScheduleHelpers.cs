/*
 * Converts DeliverySchedule values to and from their exact member names, as the Delivery converter
 * uses them for its schedule key.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    public static class DeliveryScheduleHelpers
    {
        public static DeliverySchedule From(string value)
        {
            switch (value)
            {
                case "Perpetual": return DeliverySchedule.Perpetual;
                case "Minutely": return DeliverySchedule.Minutely;
                case "Hourly": return DeliverySchedule.Hourly;
                case "Daily": return DeliverySchedule.Daily;
                case "Weekly": return DeliverySchedule.Weekly;
                case "Monthly": return DeliverySchedule.Monthly;
                case "Yearly": return DeliverySchedule.Yearly;
                // Matching is case-sensitive, so "daily" or null throws
                // ArgumentOutOfRangeException.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns null for a value that is not a defined member.
        /// </summary>
        public static string ToString(this DeliverySchedule e)
        {
            return Enum.GetName(typeof(DeliverySchedule), e);
        }
    }
}
