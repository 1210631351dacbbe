/*
 * Persisted record of a purchase not yet processed: the package Guid, the bucket id as a string
 * and analytics variables. A subtype adds purchase-and-dispose options. PurchaseInfo is written
 * and read through UnprocessedPurchaseSerializer.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Net.Sylerex.Services.Bookkeeper;

using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Bookkeeper.Inventory.Extensions;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class UnprocessedPurchaseState: BaseControllerState
    {
        //Must be non-null if has saved.
        [JsonConverter(typeof(UnprocessedPurchaseSerializer))]
        public UnprocessedPurchase PurchaseInfo;
    }

    public class UnprocessedPurchase
    {
        public Guid PackageId;
        public string BucketId;
        public AnalyticsCustomVariables AnalyticsData;
    }

    public class UnprocessedPurchaseAndDispose: UnprocessedPurchase
    {
        public bool DisposeAll;
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public List<ItemUnit> DisposeItems = new List<ItemUnit>();
    }
}
