/*
 * Immutable pairing of an item Guid with an amount. It is built either directly from both values
 * or from an ItemUnit, whose Item supplies the Id.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;

namespace SyleRex.TG {
    public struct TGGenericInventoryItemAmountPair {
        public readonly int Amount;
        public readonly Guid ItemId;

        public TGGenericInventoryItemAmountPair(Guid item, int itemAmount) {
            ItemId = item;
            Amount = itemAmount;
        }

        public TGGenericInventoryItemAmountPair(ItemUnit itemUnit) {
            Amount = itemUnit.Amount;
            ItemId = itemUnit.Item.Id;
        }
    }
}
