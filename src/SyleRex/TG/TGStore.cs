/*
 * Snapshot of store state that keeps only packages whose IsAvailableToPurchase is true, each
 * converted to a TGPackage under its original key. Packages is not readonly, so the dictionary
 * reference can be replaced after construction.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Mediator.Bookkeeper;

namespace SyleRex.TG {
    public struct TGStore {
        public readonly DateTime UpdatedAt;
        public readonly string IsoCurrencyCode;
        public Dictionary<Guid, TGPackage> Packages;

        public TGStore(StoreState state) {
            UpdatedAt = state.UpdatedAt;
            IsoCurrencyCode = state.IsoCurrencyCode;
            Packages = new Dictionary<Guid, TGPackage>();
            foreach (var purchasablePackage in state.Packages) {
                if (purchasablePackage.Value.IsAvailableToPurchase) {
                    Packages.Add(purchasablePackage.Key, new TGPackage(purchasablePackage.Value));
                }
            }
        }
    }
}
