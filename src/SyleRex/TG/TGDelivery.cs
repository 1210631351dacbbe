/*
 * Copies one delivery rule into an immutable struct. The nullable Limit, Multiplier and Offset
 * values pass through as they are, including null. The delivery's Unit becomes a generic
 * item-amount pair.
 */
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG {
    public struct TGDelivery {
        public readonly bool Cumulate;
        public readonly ushort? Limit;
        public readonly ushort? Multiplier;
        public readonly ushort? Offset;
        public readonly DeliverySchedule Schedule;
        public readonly TGGenericInventoryItemAmountPair Item;

        public TGDelivery(Delivery delivery) {
            Cumulate = delivery.Cumulate;
            Limit = delivery.Limit;
            Multiplier = delivery.Multiplier;
            Offset = delivery.Offset;
            Schedule = delivery.Schedule;
            Item = new TGGenericInventoryItemAmountPair(delivery.Unit);
        }
    }
}
