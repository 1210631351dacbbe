/*
 * Models a bookkeeper operation as a closed set of five cases. Each case is a sealed nested class
 * that wraps one payload value of the same-named type in this namespace. Callers tell the cases
 * apart by runtime type, for example with is or a type switch. JSON goes through the converter
 * named in the attribute.
 */
using System;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Bookkeeper
{
    [JsonConverter(typeof(BookkeeperOperation_JsonNetConverter))]
    public abstract class BookkeeperOperation
    {
        /// <summary>
        /// The private constructor lets only nested classes derive, so no case can be added outside
        /// this type.
        /// </summary>
        private BookkeeperOperation() {}

        public sealed class InventoryGrant : BookkeeperOperation
        {
            /// <summary>
            /// global:: is needed because, inside this class, InventoryGrant would mean the nested
            /// case and not the payload type of the same name.
            /// </summary>
            public InventoryGrant(global::Net.Sylerex.Services.Bookkeeper.InventoryGrant value) { Value = value; }
            /// <summary>
            /// Set only by the constructor. A null payload is accepted.
            /// </summary>
            public global::Net.Sylerex.Services.Bookkeeper.InventoryGrant Value { get; private set; }
        }

        public sealed class InventoryDispose : BookkeeperOperation
        {
            public InventoryDispose(global::Net.Sylerex.Services.Bookkeeper.InventoryDispose value) { Value = value; }
            public global::Net.Sylerex.Services.Bookkeeper.InventoryDispose Value { get; private set; }
        }

        public sealed class InventoryTrade : BookkeeperOperation
        {
            public InventoryTrade(global::Net.Sylerex.Services.Bookkeeper.InventoryTrade value) { Value = value; }
            public global::Net.Sylerex.Services.Bookkeeper.InventoryTrade Value { get; private set; }
        }

        public sealed class InventoryDrop : BookkeeperOperation
        {
            public InventoryDrop(global::Net.Sylerex.Services.Bookkeeper.InventoryDrop value) { Value = value; }
            public global::Net.Sylerex.Services.Bookkeeper.InventoryDrop Value { get; private set; }
        }

        public sealed class PurchaseMigrate : BookkeeperOperation
        {
            public PurchaseMigrate(global::Net.Sylerex.Services.Bookkeeper.PurchaseMigrate value) { Value = value; }
            public global::Net.Sylerex.Services.Bookkeeper.PurchaseMigrate Value { get; private set; }
        }
    }
}
