/*
 * Persisted controller states: verified payments keyed by string, and the current subscription and
 * delivery lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class PaymentsState : BaseControllerState
    {
        /// <summary>
        /// Stored under the JSON key "UserPayments" although the field is named VerifiedPayments.
        /// </summary>
        [JsonProperty("UserPayments")] public Dictionary<string, NakedPayment> VerifiedPayments = new Dictionary<string, NakedPayment>();
    }
    
    public class SubscriptionsState : BaseControllerState
    {
        public List<Subscription> Subs = new List<Subscription>();
        public List<PackageDelivery> Deliveries = new List<PackageDelivery>();
    }
}
