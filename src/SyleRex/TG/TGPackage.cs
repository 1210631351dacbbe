/*
 * Builds an immutable snapshot of one store package from a PackageContainer. Scalar fields come
 * from its Package, and the store-specific id comes from the container itself. Goods, deliveries,
 * metadata and localized text are converted into new local arrays, a dictionary and a struct, each
 * filled in source order.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Mediator.Bookkeeper.Payments;

namespace SyleRex.TG {
    public struct TGPackage {
        public readonly Guid Id;
        public readonly string StoreId;
        public readonly string Name;
        public readonly int AnchorCost;
        public readonly StoreCurrency AnchorCurrency;
        public readonly bool Public;
        public readonly bool Disabled;
        public readonly TGGenericInventoryItemAmountPair[] Goods;
        public readonly TGDelivery[] Deliveries;
        public readonly Dictionary<string, string> Meta;
        public readonly TGLocalizedPackage LocalizedInfo;

        public TGPackage(PackageContainer package) {
            Name = package.Package.Name;
            AnchorCost = package.Package.AnchorCost;
            AnchorCurrency = package.Package.AnchorCurrency;
            Public = package.Package.Public;
            Disabled = package.Package.Disabled;
            // Package.Id carries the Guid in its own Id member, which is what is stored here.
            Id = package.Package.Id.Id;
            StoreId = package.StoreSpecificId;

            // Sized from Count and filled by index, so an empty source list yields an empty array
            // rather than null.
            Goods = new TGGenericInventoryItemAmountPair[package.Package.Goods.Count];
            for (var qu = 0; qu < package.Package.Goods.Count; qu++) {
                Goods[qu] = new TGGenericInventoryItemAmountPair(package.Package.Goods[qu]);
            }

            Deliveries = new TGDelivery[package.Package.Deliveries.Count];
            for (var de = 0; de < package.Package.Deliveries.Count; de++) {
                Deliveries[de] = new TGDelivery(package.Package.Deliveries[de]);
            }

            // Capacity is preset to the source count; Dictionary.Add throws if a key repeats.
            Meta = new Dictionary<string, string>(package.Package.Meta.Count);
            foreach (var pair in package.Package.Meta) {
                Meta.Add(pair.Key, pair.Value);
            }

            LocalizedInfo = new TGLocalizedPackage(package.LocalizedPackage);
        }
    }
}
