/*
 * Converts between StoreCurrency values and their names. From accepts only the exact,
 * case-sensitive "USD" and throws ArgumentOutOfRangeException for anything else, null included.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    public static class StoreCurrencyHelpers
    {
        public static StoreCurrency From(string value)
        {
            switch (value)
            {
                case "USD": return StoreCurrency.USD;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public static string ToString(this StoreCurrency e)
        {
            return Enum.GetName(typeof(StoreCurrency), e);
        }
    }
}
