/*
 * Turns the bookkeeper's inventory and coupon records into read-only snapshots for the game, and
 * names the game's inventory items. Each TG wrapper copies its source in its constructor and
 * replaces missing lists with empty ones, so later changes to the source lists don't show through.
 * TGInventoryItem builds a registry in its static initializer: each named item computes its Guid
 * from its name and adds itself to byId, which GetItemById and TryGetItemById then look up.
 * TGInventory and TGCoupons hold the mediators behind the player's inventory and coupons.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Mediator.Bookkeeper;
using SyleRex.TG.Mediator.Bookkeeper.Coupons;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    /// <summary>
    /// The player's inventory as the game reads it: the primary bucket, the additional ones and
    /// the detached ones.
    /// </summary>
    public class TGUserInventory
    {
        public readonly TGBucket Primary;
        public readonly TGBucket[] Additional;
        public readonly TGBucket[] Detached;

        public TGUserInventory(UserInventory inventory)
        {
            // A null inventory or a null primary bucket gives a null Primary, while the two arrays
            // are never null; with no inventory at all, both are empty.
            Primary = inventory?.Primary == null ? null : new TGBucket(inventory.Primary);
            Additional = ToBuckets(inventory?.Additional);
            Detached = ToBuckets(inventory?.Detached);
        }

        /// <summary>
        /// ConvertAll keeps the source order, so index i of the result wraps buckets[i].
        /// </summary>
        private static TGBucket[] ToBuckets(List<Bucket> buckets) =>
            buckets == null ? new TGBucket[0] : buckets.ConvertAll(bucket => new TGBucket(bucket)).ToArray();
    }

    public class TGBucket
    {
        /// <summary>
        /// The bucket's name ("primary" for the primary bucket).
        /// </summary>
        public readonly string Id;
        public readonly Guid Version;
        public readonly TGGenericInventoryItemAmountPair[] Goods;

        public TGBucket(Bucket bucket)
        {
            // The bucket itself must be non-null, but a missing Id gives a null Id here instead of
            // an error.
            Id = bucket.Id?.Bucket;
            Version = bucket.Version;
            // Missing goods become an empty array, so readers can iterate Goods without a null
            // check.
            Goods = bucket.Goods == null ? new TGGenericInventoryItemAmountPair[0] : bucket.Goods.ConvertAll(unit => new TGGenericInventoryItemAmountPair(unit)).ToArray();
        }
    }

    /// <summary>
    /// The player's coupons: those they may claim and those claimed.
    /// </summary>
    public class TGCouponsContainer
    {
        public readonly List<TGTargetedCoupon> Unclaimed;
        public readonly List<IdentifiedCoupon> Claimed;

        public TGCouponsContainer(CouponsState state)
        {
            // state, state.Unclaimed and state.Claimed are all dereferenced, so none of them may
            // be null; unlike the inventory, there is no empty fallback here.
            Unclaimed = state.Unclaimed.ConvertAll(coupon => new TGTargetedCoupon(coupon));
            // The copy constructor gives the snapshot its own list, so adding to or removing from
            // state.Claimed afterwards leaves Claimed unchanged; the coupons in it are the same
            // objects.
            Claimed = new List<IdentifiedCoupon>(state.Claimed);
        }
    }

    public class TGTargetedCoupon
    {
        public readonly string Name;
        public readonly string Code;
        public readonly string Message;
        public readonly DateTime? ValidFrom;
        public readonly DateTime? ValidTill;
        public readonly bool Disabled;
        public readonly long Claims;
        public readonly List<TGStoreItem> Goods;

        public TGTargetedCoupon(TargetedCoupon coupon)
        {
            Name = coupon.Name;
            Code = coupon.Code;
            Message = coupon.Message;
            ValidFrom = coupon.ValidFrom;
            ValidTill = coupon.ValidTill;
            Disabled = coupon.Disabled;
            Claims = coupon.Claims;
            // As with bucket goods, a null goods list becomes an empty one.
            Goods = coupon.Goods == null ? new List<TGStoreItem>() : coupon.Goods.ConvertAll(unit => new TGStoreItem(unit));
        }
    }
}

namespace SyleRex.TG
{
    /// <summary>
    /// The game's inventory items. An item's id is the name-based id of its name (the MD5 of the
    /// name, as a Guid), the one the bookkeeper knows the item by.
    /// </summary>
    public class TGInventoryItem
    {
        /// <summary>
        /// Must stay declared before the item fields. Static initializers run in textual order and
        /// each item's constructor writes into byId, so moving this below them would make the first
        /// constructor hit a null dictionary.
        /// </summary>
        private static readonly Dictionary<Guid, TGInventoryItem> byId = new Dictionary<Guid, TGInventoryItem>();

        public static readonly TGInventoryItem CUR_Gold = new TGInventoryItem("CUR_Gold");
        public static readonly TGInventoryItem CUR_Cherry = new TGInventoryItem("CUR_Cherry");
        public static readonly TGInventoryItem GEN_Life = new TGInventoryItem("GEN_Life");
        public static readonly TGInventoryItem GEN_UnlimitedLivesMinute = new TGInventoryItem("GEN_UnlimitedLivesMinute");
        public static readonly TGInventoryItem TAL_Scroll = new TGInventoryItem("TAL_Scroll");
        public static readonly TGInventoryItem IGB_Arrow = new TGInventoryItem("IGB_Arrow");
        public static readonly TGInventoryItem IGB_CharmBomb = new TGInventoryItem("IGB_CharmBomb");
        public static readonly TGInventoryItem IGB_SuperCharmStar = new TGInventoryItem("IGB_SuperCharmStar");
        public static readonly TGInventoryItem IGB_SuperVolley = new TGInventoryItem("IGB_SuperVolley");
        public static readonly TGInventoryItem PGB_3Moves = new TGInventoryItem("PGB_3Moves");
        public static readonly TGInventoryItem PGB_MagicWand = new TGInventoryItem("PGB_MagicWand");
        public static readonly TGInventoryItem PGB_ArrowVolley = new TGInventoryItem("PGB_ArrowVolley");

        public readonly Guid Id;
        public readonly string Name;

        private TGInventoryItem(string name)
        {
            Name = name;
            // MD5 yields exactly the 16 bytes a Guid needs, and the name is hashed as UTF-8, so
            // the same name always gives the same id on every device.
            Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name)));
            // Two items with the same name would get the same id, and the later one would replace
            // the earlier one in byId.
            byId[Id] = this;
        }

        /// <summary>
        /// Unlike TryGetItemById, an unknown id throws KeyNotFoundException naming the id.
        /// </summary>
        public static TGInventoryItem GetItemById(Guid id) =>
            TryGetItemById(id, out var item) ? item : throw new KeyNotFoundException("No inventory item " + id);

        public static bool TryGetItemById(Guid id, out TGInventoryItem item) => byId.TryGetValue(id, out item);

        public override string ToString() => Name;
    }

    /// <summary>
    /// The player's inventory (through the bookkeeper).
    /// </summary>
    public static class TGInventory
    {
        private static IInventoryMediator controller;

        /// <summary>
        /// Raised when the local inventory changed.
        /// </summary>
        public static event Action OnInventoryUpdated;

        /// <summary>
        /// The only place in this class that raises OnInventoryUpdated, through the Call extension.
        /// </summary>
        private static void RaiseInventoryUpdated() => OnInventoryUpdated.Call();
    }

    /// <summary>
    /// The player's coupons (through the bookkeeper).
    /// </summary>
    public static class TGCoupons
    {
        private static ICouponsMediator controller;
    }
}
