/*
 * Converts one package delivery into a TGUserDelivery: the package Guid, the goods available now,
 * and the upcoming items with their times. Both arrays are sized from the source Count and filled
 * by index, so empty sources give empty arrays and source order is kept.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG {
    public struct TGUserDelivery {
        public readonly Guid PackageId;
        public readonly TGGenericInventoryItemAmountPair[] AvailableGoods;
        public readonly TGNextItem[] Next;

        public TGUserDelivery(Net.Sylerex.Services.Bookkeeper.PackageDelivery delivery) {
            PackageId = delivery.Package.Id;
            AvailableGoods = new TGGenericInventoryItemAmountPair[delivery.Goods.Count];
            for (var i = 0; i < delivery.Goods.Count; i++) {
                AvailableGoods[i] = new TGGenericInventoryItemAmountPair(delivery.Goods[i]);
            }

            Next = new TGNextItem[delivery.Next.Count];
            for (var k = 0; k < delivery.Next.Count; k++) {
                Next[k] = new TGNextItem(delivery.Next[k]);
            }
        }
    }
}
