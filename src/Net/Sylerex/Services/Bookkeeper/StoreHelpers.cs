/*
 * Maps the three store names exactly to Store values and back; any other input, null included,
 * throws ArgumentOutOfRangeException.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    public static class StoreHelpers
    {
        public static Store From(string value)
        {
            switch (value)
            {
                case "AppStore": return Store.AppStore;
                case "GooglePlay": return Store.GooglePlay;
                case "AmazonMarketplace": return Store.AmazonMarketplace;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Enum.GetName yields null for an undefined value instead of a number.
        /// </summary>
        public static string ToString(this Store e)
        {
            return Enum.GetName(typeof(Store), e);
        }
    }
}
