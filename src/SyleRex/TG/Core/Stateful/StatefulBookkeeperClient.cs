/*
 * Groups six bookkeeper service clients behind one object. The constructor builds a single HTTP
 * signed transport from the endpoint, the ServiceClients and the timeout, and gives that same
 * transport to every client, which are then exposed as properties.
 */
using System;
using global::Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.UnifiedSdk;

namespace SyleRex.TG.Core.Stateful
{
    public class StatefulBookkeeperClient
    {
        public StatefulBookkeeperClient(Uri endpoint, ServiceClients clients, int timeout)
        {
            // One transport is made per instance, so all six clients share its endpoint and
            // timeout. Using a different timeout or endpoint means building a new
            // StatefulBookkeeperClient.
            var transport = new TransportFactory().CreateHttpSignedTransport(endpoint, clients, timeout);

            this.Inventory = new InventoryServiceClient(transport);
            this.Payments = new PaymentServiceClient(transport);
            this.Packages = new PackageServiceClient(transport);
            this.Coupons = new CouponsServiceClient(transport);
            this.Subscription = new SubscriptionServiceClient(transport);
            this.UserProfile = new UserProfileServiceClient(transport);
        }

        /// <summary>
        /// Private setters are only assigned in the constructor, so these properties are non-null
        /// once construction succeeds.
        /// </summary>
        public InventoryServiceClient Inventory { get; private set; }
        public PaymentServiceClient Payments { get; private set; }
        public PackageServiceClient Packages { get; private set; }
        public SubscriptionServiceClient Subscription { get; private set; }
        public CouponsServiceClient Coupons { get; private set; }
        public UserProfileServiceClient UserProfile { get; private set; }
    }
}
