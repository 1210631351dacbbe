/*
 * Immutable copy of a subscription's package Guid, claim and subscribe times, and status, all
 * taken from a Subscription.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG {
    public struct TGSubscription {
        public readonly DateTime LastClaimAt;
        public readonly DateTime SubscribedAt;
        public readonly SubscriptionStatus Status;
        public readonly Guid PackageId;

        public TGSubscription(Subscription subscription) {
            PackageId = subscription.Package.Id;
            LastClaimAt = subscription.LastClaimAt;
            SubscribedAt = subscription.SubscribedAt;
            Status = subscription.Status;
        }
    }
}
