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
    /// a purchase is taken only when the billing stand-in was paid for its transaction (which only
    /// a test's own call sets), and its package's deliveries are then served and collected.
    /// </summary>
    internal static class Bookkeeper
    {
        public static IEnumerable<IServiceDispatcher<Caller, string>> Dispatchers(GameServer gameServer)
        {
            var marshaller = new IRT.Marshaller.JsonDotNet.JsonNetMarshaller();
            var file = Path.Combine(gameServer.DataFolder, "packages.json");
            var packages = File.Exists(file)
                ? new AppPackages(File.GetLastWriteTimeUtc(file), marshaller.Unmarshal<List<MultiStorePackage>>(File.ReadAllText(file)))
                : new AppPackages(DateTime.UnixEpoch, new List<MultiStorePackage>());
            yield return new Inventory(marshaller, gameServer);
            yield return new Payments(marshaller, gameServer, packages);
            yield return new Profile(marshaller, gameServer);
            yield return new Coupons(marshaller, gameServer);
            yield return new SubscriptionServiceDispatcher<Caller, string>(marshaller, new Subscriptions(gameServer));
            yield return new Packages(marshaller, packages);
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

        /// <summary>
        /// The player's deliveries as of now: a delivery that does not cumulate keeps only its
        /// latest due unit; due units are the package's goods, each delivery's next unit its next.
        /// </summary>
        private static List<PackageDelivery> Deliveries(Player player)
        {
            var now = DateTime.UtcNow;
            player.Deliveries.RemoveAll(unit => !unit.Cumulate && unit.When <= now &&
                player.Deliveries.Any(later => later.Package == unit.Package && later.Line == unit.Line && later.When > unit.When && later.When <= now));
            return player.Deliveries.GroupBy(unit => unit.Package).Select(package => new PackageDelivery(
                package.Where(unit => unit.When > now).GroupBy(unit => unit.Line).Select(line => line.OrderBy(unit => unit.When).First()).Select(unit => new NextItemUnit(unit.When, Unit(unit))).ToList(),
                package.Where(unit => unit.When <= now).GroupBy(unit => unit.Item).Select(item => new ItemUnit(item.Sum(unit => unit.Amount), Unit(item.First()).Item)).ToList(),
                PackageID.From(package.Key))).ToList();
        }

        private static ItemUnit Unit(DueUnit unit) =>
            new ItemUnit(unit.Amount, new ItemID(Guid.Parse(unit.Item.Split(':')[1]), Guid.Parse(unit.Item.Split(':')[0])));

        private static TimeSpan Period(DeliverySchedule schedule)
        {
            switch (schedule)
            {
                case DeliverySchedule.Minutely: return TimeSpan.FromMinutes(1);
                case DeliverySchedule.Hourly: return TimeSpan.FromHours(1);
                case DeliverySchedule.Daily: return TimeSpan.FromDays(1);
                case DeliverySchedule.Weekly: return TimeSpan.FromDays(7);
                case DeliverySchedule.Monthly: return TimeSpan.FromDays(30);
                case DeliverySchedule.Yearly: return TimeSpan.FromDays(365);
                default: return TimeSpan.Zero;
            }
        }

        private class Payments : PaymentServiceServer<Caller, string>
        {
            private readonly GameServer gameServer;
            private readonly AppPackages packages;

            public Payments(IMarshaller<string> marshaller, GameServer gameServer, AppPackages packages) : base(marshaller)
            {
                this.gameServer = gameServer;
                this.packages = packages;
            }

            private static Store StoreOf(Payment payment) => payment is ApplePayment ? Store.AppStore : payment is AmazonPayment ? Store.AmazonMarketplace : Store.GooglePlay;

            /// <summary>
            /// The payment's package when the billing stand-in was paid for the payment's
            /// transaction with that package's product and no purchase has taken it yet.
            /// </summary>
            private MultiStorePackage Paid(Caller ctx, Payment payment)
            {
                var package = packages.All.FirstOrDefault(p => p.Id.Id == payment.Package?.Id);
                var transaction = payment.Id?.Id;
                if (package == null || transaction == null || ctx.Player.Transactions.Contains(transaction) ||
                    !UnityEngine.Purchasing.StandIn.StoreStandIn.PaidTransactions.TryGetValue(transaction, out var paid))
                {
                    return null;
                }
                return package.StoreID.TryGetValue(StoreOf(payment), out var product) && product == paid.Product ? package : null;
            }

            public override PaymentService.OutValidate Validate(Caller ctx, Payment payment)
            {
                gameServer.Log("GameServer: payment " + payment.Id?.Id + " is not paid");
                var store = payment is ApplePayment ? Store.AppStore : payment is AmazonPayment ? Store.AmazonMarketplace : Store.GooglePlay;
                return new PaymentService.OutValidate.PaymentValidationResult(new PaymentValidationResult.PaymentInvalid(new PaymentInvalid("not paid", store, payment.Id)));
            }

            /// <summary>
            /// Grants a paid package's goods to the bucket and schedules its deliveries: a
            /// delivery's units come one every Multiplier periods of its schedule, the first after
            /// Offset periods, Limit of them (one when it has no limit or is perpetual).
            /// </summary>
            public override PaymentService.OutPurchase Purchase(Caller ctx, Payment payment, BucketID targetBucket, int? timeOffset)
            {
                var package = Paid(ctx, payment);
                if (package == null)
                {
                    gameServer.Log("GameServer: purchase " + payment.Id?.Id + " refused: not paid");
                    return new PaymentService.OutPurchase.PurchaseFailure(new PurchaseFailure.InvalidPaymentFailure(new InvalidPaymentFailure()));
                }
                ctx.Player.Transactions.Add(payment.Id.Id);
                Change(ctx.Player, Name(targetBucket), package.Goods, 1);
                var now = DateTime.UtcNow;
                for (int line = 0; line < package.Deliveries.Count; line++)
                {
                    var delivery = package.Deliveries[line];
                    var period = Period(delivery.Schedule);
                    var units = period == TimeSpan.Zero ? 1 : delivery.Limit ?? 1;
                    for (int unit = 0; unit < units; unit++)
                    {
                        ctx.Player.Deliveries.Add(new DueUnit
                        {
                            Package = package.Id.ToString(), Line = line, Cumulate = delivery.Cumulate, Item = Key(delivery.Unit.Item), Amount = delivery.Unit.Amount,
                            When = now + period * ((delivery.Offset ?? 0) + unit * (delivery.Multiplier ?? 1)),
                        });
                    }
                }
                gameServer.Changed();
                gameServer.Log("GameServer: purchase " + payment.Id.Id + " of " + package.Name + " taken");
                return new PaymentService.OutPurchase.PurchaseResponse(new PurchaseResponse(
                    new PurchaseSubsAndDeliveries(new List<Subscription>(), Deliveries(ctx.Player).Where(d => d.Package.Id == package.Id.Id).ToList()), payment.Id, ToInventory(ctx.Player)));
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
                    new UserSubsAndDeliveries { Deliveries = Deliveries(ctx.Player) }, ToInventory(ctx.Player), new UserPurchases(0, paymentsIterator, new List<Payment>())));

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
                new SubscriptionService.OutRetrieve.UserSubsAndDeliveries(new UserSubsAndDeliveries { Deliveries = Deliveries(ctx.Player) });

            /// <summary>
            /// Grants the package's due units to the bucket; they are then gone.
            /// </summary>
            public SubscriptionService.OutCollect Collect(Caller ctx, PackageID package, BucketID targetBucket, int? timezone, DateTime? testTime)
            {
                var due = Deliveries(ctx.Player).FirstOrDefault(d => d.Package.Id == package.Id)?.Goods;
                if (due == null || due.Count == 0)
                {
                    gameServer.Log("GameServer: nothing to collect for " + package);
                    return new SubscriptionService.OutCollect.CollectNotAvailableFailure(new CollectNotAvailableFailure());
                }
                Change(ctx.Player, Name(targetBucket), due, 1);
                var now = DateTime.UtcNow;
                ctx.Player.Deliveries.RemoveAll(unit => unit.Package == package.ToString() && unit.When <= now);
                gameServer.Changed();
                return new SubscriptionService.OutCollect.UserInventory(ToInventory(ctx.Player));
            }
        }

        /// <summary>
        /// The packages of data/packages.json (the package service's JSON), none without it.
        /// </summary>
        private class Packages : IServiceDispatcher<Caller, string>
        {
            private readonly IMarshaller<string> marshaller;
            private readonly AppPackages packages;

            public Packages(IMarshaller<string> marshaller, AppPackages packages)
            {
                this.marshaller = marshaller;
                this.packages = packages;
            }

            public string GetSupportedService() => "PackageService";

            public string[] GetSupportedMethods() => new[] { "retrieve", "check" };

            public string Dispatch(Caller ctx, string method, string data) => method == "retrieve"
                ? marshaller.Marshal<PackageService.OutRetrieve>(new PackageService.OutRetrieve.AppPackages(packages))
                : marshaller.Marshal<PackageService.OutCheck>(new PackageService.OutCheck.AppPackagesCheck(new AppPackagesCheck(packages.UpdatedAt)));
        }
    }
}
