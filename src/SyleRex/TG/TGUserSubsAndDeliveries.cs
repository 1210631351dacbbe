/*
 * Converts a SubscriptionsState into arrays of user deliveries and subscriptions, converting each
 * element in source order. Built this way, the arrays are never null, unlike those in
 * default(TGUserSubsAndDeliveries).
 */
using SyleRex.TG.Mediator.Bookkeeper.Payments;

namespace SyleRex.TG {
    public struct TGUserSubsAndDeliveries {
        public readonly TGUserDelivery[] UserDeliveries;
        public readonly TGSubscription[] Subscriptions;

        public TGUserSubsAndDeliveries(SubscriptionsState state) {
            UserDeliveries = new TGUserDelivery[state.Deliveries.Count];
            for (var i = 0; i < state.Deliveries.Count; i++)
            {
                UserDeliveries[i] = new TGUserDelivery(state.Deliveries[i]);
            }
            // Sized exactly from Subs.Count, so an empty subscription list gives an empty array.
            Subscriptions = new TGSubscription[state.Subs.Count];
            for (var i = 0; i < state.Subs.Count; i++)
            {
                Subscriptions[i] = new TGSubscription(state.Subs[i]);
            }
        }
    }
}
