/*
 * Immutable pairing of a full TGInventoryItem with an amount, both set only by the constructor.
 */
namespace SyleRex.TG {
    public struct TGInventoryItemAmountPair {
        public readonly int Amount;
        public readonly TGInventoryItem Item;

        public TGInventoryItemAmountPair(TGInventoryItem item, int itemAmount) {
            Item = item;
            Amount = itemAmount;
        }
    }
}
