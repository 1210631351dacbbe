// Stands in for the game's server: the Bookkeeper IRT services (inventory, packages, payments, profile, coupons, subscriptions).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IRT;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
using ServerBucket = GameServerStandIn.ItemBucket;

namespace GameServerStandIn
{
    /// <summary>
    /// The services behind the generated dispatchers. Balances change by the operations asked;
    /// no purchase is ever paid, so validation answers invalid and a purchase is refused.
    /// </summary>
    internal static class Bookkeeper
    {
        public static IEnumerable<IServiceDispatcher<Caller, string>> Dispatchers(GameServer gameServer)
        {
            var marshaller = new IRT.Marshaller.JsonDotNet.JsonNetMarshaller();
            yield return new Inventory(marshaller, gameServer);
            yield return new Payments(marshaller, gameServer);
            yield return new Profile(marshaller, gameServer);
            yield return new Coupons(marshaller, gameServer);
            yield return new SubscriptionServiceDispatcher<Caller, string>(marshaller, new Subscriptions(gameServer));
            yield return new Packages(marshaller, gameServer);
        }

        private const string Primary = "";

        private static CommonFailure Refused(GameServer gameServer, string what)
        {
            gameServer.Log("GameServer: refused " + what);
            return new CommonFailure(1, "The stand-in server does not do " + what);
        }

        private static string Name(BucketID bucket) => bucket?.Bucket ?? Primary;

        private static string Key(ItemID item) => item.App + ":" + item.Id;

        public static UserInventory ToInventory(Player player)
        {
            if (!player.Buckets.ContainsKey(Primary))
            {
                player.Buckets[Primary] = new ServerBucket();
            }
            var buckets = player.Buckets.Select(pair => new Bucket(
                pair.Value.Items.Where(item => item.Value > 0).Select(item => new ItemUnit(item.Value, new ItemID(Guid.Parse(item.Key.Split(':')[1]), Guid.Parse(item.Key.Split(':')[0])))).ToList(),
                pair.Value.Version,
                new BucketID(player.App, player.Id, pair.Key == Primary ? "primary" : pair.Key))).ToList();
            return new UserInventory(new List<Bucket>(), buckets.Where(bucket => bucket.Id.Bucket != "primary").ToList(), buckets.Single(bucket => bucket.Id.Bucket == "primary"));
        }

        private static InventoryTransactionSuccess Success(Player player, string bucket) =>
            new InventoryTransactionSuccess(new BucketID(player.App, player.Id, bucket == Primary ? "primary" : bucket), player.Buckets[bucket].Version);

        /// <summary>
        /// Adds (sign 1) or takes (sign -1) the items in one bucket; taking needs the bucket and
        /// enough of each item, or nothing changes.
        /// </summary>
        private static bool Change(Player player, string bucket, List<ItemUnit> items, int sign)
        {
            if (!player.Buckets.TryGetValue(bucket, out var target))
            {
                if (sign < 0 && bucket != Primary)
                {
                    return false;
                }
                player.Buckets[bucket] = target = new ServerBucket();
            }
            if (sign < 0 && items.Any(item => (target.Items.TryGetValue(Key(item.Item), out var amount) ? amount : 0) < item.Amount))
            {
                return false;
            }
            foreach (var item in items)
            {
                target.Items[Key(item.Item)] = (target.Items.TryGetValue(Key(item.Item), out var amount) ? amount : 0) + sign * item.Amount;
            }
            target.Version = Guid.NewGuid();
            return true;
        }

        private class Inventory : InventoryServiceServer<Caller, string>
        {
            private readonly GameServer gameServer;

            public Inventory(IMarshaller<string> marshaller, GameServer gameServer) : base(marshaller)
            {
                this.gameServer = gameServer;
            }

            public override InventoryService.OutRetrieve Retrieve(Caller ctx) => new InventoryService.OutRetrieve.UserInventory(ToInventory(ctx.Player));

            public override InventoryService.OutGrant Grant(Caller ctx, List<ItemUnit> items, BucketID bucket)
            {
                Change(ctx.Player, Name(bucket), items, 1);
                gameServer.Changed();
                return new InventoryService.OutGrant.InventoryTransactionSuccess(Success(ctx.Player, Name(bucket)));
            }

            public override InventoryService.OutDispose Dispose(Caller ctx, List<ItemUnit> items, BucketID bucket)
            {
                if (Name(bucket) != Primary && !ctx.Player.Buckets.ContainsKey(Name(bucket)))
                {
                    return new InventoryService.OutDispose.UnknownBucketFailure(new UnknownBucketFailure());
                }
                if (!Change(ctx.Player, Name(bucket), items, -1))
                {
                    return new InventoryService.OutDispose.NotEnoughItemsFailure(new NotEnoughItemsFailure());
                }
                gameServer.Changed();
                return new InventoryService.OutDispose.InventoryTransactionSuccess(Success(ctx.Player, Name(bucket)));
            }

            public override InventoryService.OutDrop Drop(Caller ctx, BucketID bucket)
            {
                if (!ctx.Player.Buckets.Remove(Name(bucket)))
                {
                    return new InventoryService.OutDrop.UnknownBucketFailure(new UnknownBucketFailure());
                }
                gameServer.Changed();
                return new InventoryService.OutDrop.CommonSuccess(new CommonSuccess());
            }

            public override InventoryService.OutTrade Trade(Caller ctx, List<ItemUnit> grantItems, List<ItemUnit> consumeItems, BucketID grantToBucket, BucketID consumeFromBucket)
            {
                if (Name(consumeFromBucket) != Primary && !ctx.Player.Buckets.ContainsKey(Name(consumeFromBucket)))
                {
                    return new InventoryService.OutTrade.UnknownBucketFailure(new UnknownBucketFailure());
                }
                if (!Change(ctx.Player, Name(consumeFromBucket), consumeItems, -1))
                {
                    return new InventoryService.OutTrade.NotEnoughItemsFailure(new NotEnoughItemsFailure());
                }
                Change(ctx.Player, Name(grantToBucket), grantItems, 1);
                gameServer.Changed();
                return new InventoryService.OutTrade.TradeTransactionSuccess(new TradeTransactionSuccess(Success(ctx.Player, Name(grantToBucket)), Success(ctx.Player, Name(consumeFromBucket))));
            }
        }

        private class Payments : PaymentServiceServer<Caller, string>
        {
            private readonly GameServer gameServer;

            public Payments(IMarshaller<string> marshaller, GameServer gameServer) : base(marshaller)
            {
                this.gameServer = gameServer;
            }

            public override PaymentService.OutValidate Validate(Caller ctx, Payment payment)
            {
                gameServer.Log("GameServer: payment " + payment.Id?.Id + " is not paid");
                var store = payment is ApplePayment ? Store.AppStore : payment is AmazonPayment ? Store.AmazonMarketplace : Store.GooglePlay;
                return new PaymentService.OutValidate.PaymentValidationResult(new PaymentValidationResult.PaymentInvalid(new PaymentInvalid("not paid", store, payment.Id)));
            }

            public override PaymentService.OutPurchase Purchase(Caller ctx, Payment payment, BucketID targetBucket, int? timeOffset)
            {
                gameServer.Log("GameServer: purchase " + payment.Id?.Id + " refused: not paid");
                return new PaymentService.OutPurchase.PurchaseFailure(new PurchaseFailure.InvalidPaymentFailure(new InvalidPaymentFailure()));
            }

            public override PaymentService.OutPurchaseAndDispose PurchaseAndDispose(Caller ctx, Payment payment, bool disposeAll, List<ItemUnit> itemsToDispose, BucketID targetBucket, int? timeOffset)
            {
                gameServer.Log("GameServer: purchase " + payment.Id?.Id + " refused: not paid");
                return new PaymentService.OutPurchaseAndDispose.PurchaseFailure(new PurchaseFailure.InvalidPaymentFailure(new InvalidPaymentFailure()));
            }

            public override PaymentService.OutGetPurchases GetPurchases(Caller ctx, OffsetLimit iterator) =>
                new PaymentService.OutGetPurchases.UserPurchases(new UserPurchases(0, iterator, new List<Payment>()));

            public override PaymentService.OutMigrate Migrate(Caller ctx, List<Payment> payments) =>
                new PaymentService.OutMigrate.CommonFailure(Refused(gameServer, "payment migration: no payment is paid"));
        }

        private class Profile : UserProfileServiceServer<Caller, string>
        {
            private readonly GameServer gameServer;

            public Profile(IMarshaller<string> marshaller, GameServer gameServer) : base(marshaller)
            {
                this.gameServer = gameServer;
            }

            public override UserProfileService.OutRetrieve Retrieve(Caller ctx, int? timezone, DateTime? testTime, OffsetLimit paymentsIterator) =>
                new UserProfileService.OutRetrieve.UserProfile(new UserProfile(new UserCouponsResponse(new List<TargetedCoupon>(), new List<IdentifiedCoupon>()),
                    new UserSubsAndDeliveries(), ToInventory(ctx.Player), new UserPurchases(0, paymentsIterator, new List<Payment>())));

            public override UserProfileService.OutMutate Mutate(Caller ctx, List<BookkeeperOperation> ops) =>
                new UserProfileService.OutMutate.CommonFailure(Refused(gameServer, "profile mutations"));
        }

        private class Coupons : CouponsServiceServer<Caller, string>
        {
            private readonly GameServer gameServer;

            public Coupons(IMarshaller<string> marshaller, GameServer gameServer) : base(marshaller)
            {
                this.gameServer = gameServer;
            }

            public override CouponsService.OutClaim Claim(Caller ctx, string code, BucketID targetBucket)
            {
                gameServer.Log("GameServer: coupon " + code + " is not known");
                return new CouponsService.OutClaim.BadCouponFailure(new BadCouponFailure(BadCouponType.CouponDisabled));
            }

            public override CouponsService.OutPurchase Purchase(Caller ctx, CouponTemplateID id, List<Guid> recipients, BucketID costBucket) =>
                new CouponsService.OutPurchase.CommonFailure(Refused(gameServer, "coupon purchases"));

            public override CouponsService.OutGetCoupons GetCoupons(Caller ctx) =>
                new CouponsService.OutGetCoupons.UserCouponsResponse(new UserCouponsResponse(new List<TargetedCoupon>(), new List<IdentifiedCoupon>()));
        }

        private class Subscriptions : ISubscriptionServiceServer<Caller>
        {
            private readonly GameServer gameServer;

            public Subscriptions(GameServer gameServer)
            {
                this.gameServer = gameServer;
            }

            public SubscriptionService.OutRetrieve Retrieve(Caller ctx, int? timezone, DateTime? testTime) =>
                new SubscriptionService.OutRetrieve.UserSubsAndDeliveries(new UserSubsAndDeliveries());

            public SubscriptionService.OutCollect Collect(Caller ctx, PackageID package, BucketID targetBucket, int? timezone, DateTime? testTime)
            {
                gameServer.Log("GameServer: nothing to collect for " + package);
                return new SubscriptionService.OutCollect.CollectNotAvailableFailure(new CollectNotAvailableFailure());
            }
        }

        /// <summary>
        /// The packages of data/packages.json (the package service's JSON), none without it.
        /// </summary>
        private class Packages : IServiceDispatcher<Caller, string>
        {
            private readonly IMarshaller<string> marshaller;
            private readonly AppPackages packages;

            public Packages(IMarshaller<string> marshaller, GameServer gameServer)
            {
                this.marshaller = marshaller;
                var file = Path.Combine(gameServer.DataFolder, "packages.json");
                packages = File.Exists(file)
                    ? new AppPackages(File.GetLastWriteTimeUtc(file), marshaller.Unmarshal<List<MultiStorePackage>>(File.ReadAllText(file)))
                    : new AppPackages(DateTime.UnixEpoch, new List<MultiStorePackage>());
            }

            public string GetSupportedService() => "PackageService";

            public string[] GetSupportedMethods() => new[] { "retrieve", "check" };

            public string Dispatch(Caller ctx, string method, string data) => method == "retrieve"
                ? marshaller.Marshal<PackageService.OutRetrieve>(new PackageService.OutRetrieve.AppPackages(packages))
                : marshaller.Marshal<PackageService.OutCheck>(new PackageService.OutCheck.AppPackagesCheck(new AppPackagesCheck(packages.UpdatedAt)));
        }
    }
}
