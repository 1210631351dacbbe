/*
 * Immutable pairing of an item amount with the DateTime taken from a NextItemUnit.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG {
    public struct TGNextItem {
        public readonly TGGenericInventoryItemAmountPair Item;
        public readonly DateTime When;

        public TGNextItem(NextItemUnit itemUnit) {
            Item = new TGGenericInventoryItemAmountPair(itemUnit.Unit);
            When = itemUnit.When;
        }
    }
}
