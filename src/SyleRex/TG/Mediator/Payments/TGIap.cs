using System;
using UnityEngine.Purchasing;

namespace SyleRex.TG.Mediator.Payments
{
    /// <summary>
    /// One in-app product as the store settings list it: the developer's and the store's product
    /// ids, the data of the player's store locale (filled in from the store once it answers) and
    /// the international data that prices are reported in.
    /// </summary>
    [Serializable]
    public class TGIap
    {
        public string DevId = string.Empty;
        public string ProdId = string.Empty;
        public string LocalizedPriceString = string.Empty;
        public ProductType ProductType = ProductType.Consumable;
        public ProductData LocalData = new ProductData();
        public ProductData InternationalData = new ProductData();

        /// <summary>
        /// The id that the store sells the product under.
        /// </summary>
        public string Id
        {
            get { return ProdId; }
        }

        [Serializable]
        public class ProductData
        {
            public string Title = string.Empty;
            public string Description = string.Empty;
            public int PriceCents;
        }
    }
}
