/*
 * Immutable copy of a package's localized title, description, display price string and price in
 * cents. A derived dollar amount is added on top.
 */
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using Newtonsoft.Json;

namespace SyleRex.TG {
    public struct TGLocalizedPackage {
        public readonly string LocalizedTitle;
        public readonly string LocalizedDescription;
        public readonly string LocalizedPriceString;
        public readonly int LocalizedPriceCents;

        public TGLocalizedPackage(LocalizedPackage package) {
            LocalizedTitle = package.LocalizedTitle;
            LocalizedPriceCents = package.LocalizedPriceCents;
            LocalizedDescription = package.LocalizedDescription;
            LocalizedPriceString = package.LocalizedPriceString;
        }

        /// <summary>
        /// Computed from LocalizedPriceCents on each read, so JsonIgnore keeps it out of Newtonsoft
        /// serialization. The division is done in float and then cast to decimal: 1999 cents gives
        /// 1999 / 100f = 19.99f, which becomes a decimal.
        /// </summary>
        [JsonIgnore]
        public decimal PriceDollars {
            get { return (decimal)(LocalizedPriceCents / 100f); }
        }
    }
}
