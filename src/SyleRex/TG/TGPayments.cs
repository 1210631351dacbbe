/*
 * Static facade that runs an SDK state check before most store and purchase calls and then
 * forwards them to the shared controller field. User-specific calls require finished login, while
 * store setup and the cached-state properties require only finished initialization. Where the
 * check's result is tested, a failed check returns before the controller is reached. The two
 * overloads taking AnalyticsData flatten it into an AnalyticsCustomVariables set; the plain
 * overloads pass null in that position. The custom store identifier policy is shared static state
 * that can only be set before initialization.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Bookkeeper;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using UnityEngine.Purchasing;

namespace SyleRex.TG {
    public static class TGPayments {
        /// <summary>
        /// Target of every forwarded call. No member of this class assigns it, so it must already
        /// hold a mediator whenever a forwarding member runs past its state check.
        /// </summary>
        [UsedImplicitly] private static IStoreMediator controller;
        /// <summary>
        /// Backing field for CustomStoreIdentifierPolicy; writes go through the setter, which
        /// refuses changes once TGApi reports initialization.
        /// </summary>
        private static StoreIdentifierPolicyDelegate customStoreIdentifierPolicy;

        /// <summary>
        /// Optional analytics values attached to a purchase, all nullable. Both analytics overloads
        /// below read every field into a named custom variable, so a new field has no effect until
        /// it is added to both mapping lists.
        /// </summary>
        public class AnalyticsData
        {
            public long? GoldChange;
            public long? LastLevel;
            public long? LastLevelVer;
            public long? CurrencyPlansId;
            public long? LastNonCoreGameEventId;
            public long? LastLevelPathAttempt;
            public long? LastLevelPassed;
            public long? GamesPlayedOnLastLevel;
            public long? LastPathId;
            public long? ActionType;
            public long? ShopType;
            public long? SalePackageId;
            public string MutationId;
            public string SegmentId;
            public long? LifeChange;
            public long? CherryChange;
            public long? IgbArrowChange;
            public long? PgbMagicWandChange;
            public long? Pgb3MovesChange;
            public long? PgbArrowVolleyChange;
            public long? IgbSuperCharmChange;
            public long? IgbCharmBombChange;
            public long? IgbSuperArrowVolleyChange;
            public long? UnlimitedLivesActive;
            public long? SalePackageTierId;
            public string LastCoreGameEventId;
            public long? CrbColorBombActive;
            public long? CrbLineClearActive;
            public long? SurfacePoint;
            public long? CrbEnchantmentPotionActive;
            public long? StreakCount;
            public string BuffActive;
            public string TempCurrencyBalance;
            public long? CherryAvailable;
            public long? OfferType;
            public long? AreYouSure;
            public long? MovesTaken;
            public long? Target1Goal;
            public long? Target2Goal;
            public long? Target3Goal;
            public long? Target4Goal;
            public long? Target1Collected;
            public long? Target2Collected;
            public long? Target3Collected;
            public long? Target4Collected;
            public long? Target1Type;
            public long? Target2Type;
            public long? Target3Type;
            public long? Target4Type;
            public long? Target1StrengthGoal;
            public long? Target2StrengthGoal;
            public long? Target3StrengthGoal;
            public long? Target4StrengthGoal;
            public long? Target1StrengthCollected;
            public long? Target2StrengthCollected;
            public long? Target3StrengthCollected;
            public long? Target4StrengthCollected;
            public long? PgbUsed;
            public long? IgbUsed;
            public string TournamentSegmentId;
            public long? MovesRemaining;
        }

        /// <summary>
        /// Subscribers receive TGUnprocessedPurchaseInfo through RaiseUnprocessedPaymentComplete.
        /// </summary>
        public static event Action<TGUnprocessedPurchaseInfo> OnUnprocessedPaymentComplete;

        /// <summary>
        /// Returns early when the event has no subscribers; otherwise it passes the delegate and
        /// info to SafeCallback.Call instead of invoking the event directly. No member of this
        /// class calls it, and UsedImplicitly stops analysis from flagging it as unused.
        /// </summary>
        [UsedImplicitly]
        private static void RaiseUnprocessedPaymentComplete(TGUnprocessedPurchaseInfo info) {
            if (OnUnprocessedPaymentComplete == null) {
                return;
            }

            SafeCallback.Call(OnUnprocessedPaymentComplete, info);
        }

        /// <summary>
        /// Needs finished initialization, not login. On a failed check the wrapped failure callback
        /// goes to the checker and the controller is not called; otherwise both callbacks are
        /// wrapped and forwarded.
        /// </summary>
        public static void InitStore(Action<TGStore> onSuccess, Action<Exception> onFail) {
            if (!SdkStateChecker.CheckInitComplete("init store", onFail.Wrap())) {
                return;
            }

            controller.InitStore(onSuccess.Wrap(), onFail.Wrap());
        }

        public static bool IsStoreInitialized {
            get {
                // The check's boolean result is ignored here. Its handler rethrows any exception
                // passed to it, so a failure reported through that handler reaches the caller as
                // an exception rather than a false value.
                SdkStateChecker.CheckInitComplete("get local store", ex => { throw ex; });
                return controller.IsStoreInitialized();
            }
        }

        /// <summary>
        /// Must be assigned before TGApi initialization. Once TGApi.IsInit is true, the setter only
        /// logs an error and keeps the previous policy, so a late assignment has no effect. The
        /// getter has no such restriction.
        /// </summary>
        public static StoreIdentifierPolicyDelegate CustomStoreIdentifierPolicy {
            set {
                if (TGApi.IsInit) {
                    FlowDebug.LogError("Can't set custom store identifier policy after initialization.");
                    return;
                }

                customStoreIdentifierPolicy = value;
            }
            get { return customStoreIdentifierPolicy; }
        }

        /// <summary>
        /// Purchase with inventory disposal and no analytics; requires completed login. disposeAll
        /// and disposeItems pass through unchanged, and null fills the analytics-variables
        /// argument.
        /// </summary>
        public static void PurchaseAndDispose(Guid id, string bucket, bool disposeAll, 
            List<TGInventoryItemAmountPair> disposeItems, Action<PurchaseEventArgs> onSuccess, 
            Action<Exception> onFail) {
            // The wrapped onFail is handed to the checker. When login is incomplete the method
            // returns here and the controller is never called.
            if (!SdkStateChecker.CheckLogInComplete("make purchase", onFail.Wrap())) {
                return;
            }

            controller.PurchaseAndDispose(id, bucket, null, disposeAll, disposeItems, onSuccess.Wrap(), onFail.Wrap());
        }

        /// <summary>
        /// Same flow as the plain PurchaseAndDispose without the disposal arguments; null is again
        /// passed for the analytics variables.
        /// </summary>
        public static void Purchase(Guid id, string bucket, Action<PurchaseEventArgs> onSuccess,
            Action<Exception> onFail) {
            if (!SdkStateChecker.CheckLogInComplete("make purchase", onFail.Wrap())) {
                return;
            }

            controller.Purchase(id, bucket, null, onSuccess.Wrap(), onFail.Wrap());
        }

        /// <summary>
        /// Asks the controller to fetch subscription and delivery state after login. Compare
        /// UserSubsAndDeliveries, which reads the controller's current state and needs only
        /// initialization.
        /// </summary>
        public static void RetrieveUserSubsAndDeliveries(Action<TGUserSubsAndDeliveries> onSuccess,
            Action<Exception> onFail) {
            if (!SdkStateChecker.CheckLogInComplete("retrieve subs and deliveries", onFail.Wrap())) {
                return;
            }

            controller.RetrieveUserSubsAndDeliveries(onSuccess.Wrap(), onFail.Wrap());
        }

        /// <summary>
        /// Collects one package's deliveries; the success callback receives the resulting
        /// TGUserInventory. The bucket may be null, as the overload below passes.
        /// </summary>
        public static void CollectDeliveries(Guid packageId, string bucket, Action<TGUserInventory> onSuccess,
            Action<Exception> onFail) {
            if (!SdkStateChecker.CheckLogInComplete("collect deliveries", onFail.Wrap())) {
                return;
            }

            controller.Collect(packageId, bucket, onSuccess.Wrap(), onFail.Wrap());
        }
        
        /// <summary>
        /// Passes a null bucket, so the login check still happens once, inside the overload above.
        /// </summary>
        public static void CollectDeliveries(Guid packageId, Action<TGUserInventory> onSuccess,
            Action<Exception> onFail) {
            CollectDeliveries(packageId, null, onSuccess, onFail);
        }

        /// <summary>
        /// Requires initialization only, and the check gets a null handler.
        /// </summary>
        public static TGUserSubsAndDeliveries UserSubsAndDeliveries {
            get {
                // A failed check returns default(TGUserSubsAndDeliveries), whose UserDeliveries
                // and Subscriptions arrays are null rather than empty, so callers must check for
                // null.
                if (!SdkStateChecker.CheckInitComplete("get local purchase history", null)) {
                    return default(TGUserSubsAndDeliveries);
                }

                return controller.GetUserSubsAndDeliveries();
            }
        }

        public static TGPayment[] LocalPurchaseHistory {
            get {
                // A failed check returns a new empty array, unlike UserSubsAndDeliveries, so
                // callers can iterate the result without a null check.
                if (!SdkStateChecker.CheckInitComplete("get local purchase history", null)) {
                    return new TGPayment[0];
                }

                return controller.GetUserPayments();
            }
        }

        public static TGStore Store {
            get {
                // As in IsStoreInitialized, the result is ignored and the handler rethrows any
                // exception it receives, so the getter throws instead of returning a default
                // TGStore.
                SdkStateChecker.CheckInitComplete("get local store", ex => { throw ex; });
                return controller.GetStore();
            }
        }

        /// <summary>
        /// Analytics variant of PurchaseAndDispose. Login is checked before analyticsData is read,
        /// so a failed check never touches it. After the check, analyticsData must be non-null,
        /// because each field access below dereferences it.
        /// </summary>
        public static void PurchaseAndDispose(Guid id, string bucket, bool disposeAll, List<TGInventoryItemAmountPair> disposeItems, AnalyticsData analyticsData, Action<PurchaseEventArgs> onSuccess, Action<Exception> onFail)
        {
            if (!SdkStateChecker.CheckLogInComplete("make purchase", onFail.Wrap())) {
                return;
            }

            // A fresh variable set is built per call. Each Add call pairs a camelCase key with the
            // field's value and a slot identifier; Int64 fields use identifiers beginning with
            // int, and string fields use ones beginning with char.
            AnalyticsCustomVariables variables = new AnalyticsCustomVariables();

			// This key-to-slot list must match the one in Purchase below entry for entry. Changing
			// a slot in only one list would make the two purchase paths report the same field
			// under different identifiers. Nullable values are passed unchanged; no default is
			// substituted here.
			variables.AddInt64Variable("goldChange", analyticsData.GoldChange, "int4");            
            variables.AddInt64Variable("lastLevel", analyticsData.LastLevel, "int25");
            variables.AddInt64Variable("lastLevelVer", analyticsData.LastLevelVer, "int26");
            variables.AddInt64Variable("currencyPlansId", analyticsData.CurrencyPlansId, "int27");
            variables.AddInt64Variable("lastNonCoreGameEventId", analyticsData.LastNonCoreGameEventId, "int29");
            variables.AddInt64Variable("lastLevelPathAttempt", analyticsData.LastLevelPathAttempt, "int30");
            variables.AddInt64Variable("lastLevelPassed", analyticsData.LastLevelPassed, "int32");
            variables.AddInt64Variable("gamesPlayedOnLastLevel", analyticsData.GamesPlayedOnLastLevel, "int28");
            variables.AddInt64Variable("lastPathId", analyticsData.LastPathId, "int120");
            variables.AddInt64Variable("actionType", analyticsData.ActionType, "int24");
            variables.AddInt64Variable("shopType", analyticsData.ShopType, "int33");
            variables.AddInt64Variable("salePackageId", analyticsData.SalePackageId, "int34");
            variables.AddStringVariable("mutationId", analyticsData.MutationId, "char2");
            variables.AddStringVariable("segmentId", analyticsData.SegmentId, "char3");
            variables.AddInt64Variable("lifeChange", analyticsData.LifeChange, "int6");
            variables.AddInt64Variable("cherryChange", analyticsData.CherryChange, "int8");
            variables.AddInt64Variable("igbArrowChange", analyticsData.IgbArrowChange, "int10");
            variables.AddInt64Variable("pgbMagicWandChange", analyticsData.PgbMagicWandChange, "int12");
            variables.AddInt64Variable("pgb3MovesChange", analyticsData.Pgb3MovesChange, "int14");
            variables.AddInt64Variable("pgbArrowVolleyChange", analyticsData.PgbArrowVolleyChange, "int16");
            variables.AddInt64Variable("igbSuperCharmChange", analyticsData.IgbSuperCharmChange, "int18");
            variables.AddInt64Variable("igbCharmBombChange", analyticsData.IgbCharmBombChange, "int20");
            variables.AddInt64Variable("igbSuperArrowVolleyChange", analyticsData.IgbSuperArrowVolleyChange, "int22");
            variables.AddInt64Variable("unlimitedLivesActive", analyticsData.UnlimitedLivesActive, "int74");
            variables.AddInt64Variable("salePackageTierId", analyticsData.SalePackageTierId, "int35");
            variables.AddStringVariable("lastCoreGameEventId", analyticsData.LastCoreGameEventId, "char4");
            variables.AddInt64Variable("crbColorBombActive", analyticsData.CrbColorBombActive, "int75");
            variables.AddInt64Variable("crbLineClearActive", analyticsData.CrbLineClearActive, "int76");
            variables.AddInt64Variable("surfacePoint", analyticsData.SurfacePoint, "int36");
            variables.AddInt64Variable("crbEnchantmentPotionActive", analyticsData.CrbEnchantmentPotionActive, "int78");
            variables.AddInt64Variable("streakCount", analyticsData.StreakCount, "int73");
            variables.AddStringVariable("buffActive", analyticsData.BuffActive, "char40");
            variables.AddStringVariable("tempCurrencyBalance", analyticsData.TempCurrencyBalance, "char10");
            variables.AddInt64Variable("cherryAvailable", analyticsData.CherryAvailable, "int40");
            variables.AddInt64Variable("offerType", analyticsData.OfferType, "int37");
            variables.AddInt64Variable("areYouSure", analyticsData.AreYouSure, "int41");
            variables.AddInt64Variable("movesTaken", analyticsData.MovesTaken, "int38");
            variables.AddInt64Variable("target1Goal", analyticsData.Target1Goal, "int46");
            variables.AddInt64Variable("target2Goal", analyticsData.Target2Goal, "int47");
            variables.AddInt64Variable("target3Goal", analyticsData.Target3Goal, "int48");
            variables.AddInt64Variable("target4Goal", analyticsData.Target4Goal, "int49");
            variables.AddInt64Variable("target1Collected", analyticsData.Target1Collected, "int50");
            variables.AddInt64Variable("target2Collected", analyticsData.Target2Collected, "int51");
            variables.AddInt64Variable("target3Collected", analyticsData.Target3Collected, "int52");
            variables.AddInt64Variable("target4Collected", analyticsData.Target4Collected, "int53");
            variables.AddInt64Variable("target1Type", analyticsData.Target1Type, "int54");
            variables.AddInt64Variable("target2Type", analyticsData.Target2Type, "int55");
            variables.AddInt64Variable("target3Type", analyticsData.Target3Type, "int56");
            variables.AddInt64Variable("target4Type", analyticsData.Target4Type, "int57");
            variables.AddInt64Variable("target1StrengthGoal", analyticsData.Target1StrengthGoal, "int58");
            variables.AddInt64Variable("target2StrengthGoal", analyticsData.Target2StrengthGoal, "int59");
            variables.AddInt64Variable("target3StrengthGoal", analyticsData.Target3StrengthGoal, "int60");
            variables.AddInt64Variable("target4StrengthGoal", analyticsData.Target4StrengthGoal, "int61");
            variables.AddInt64Variable("target1StrengthCollected", analyticsData.Target1StrengthCollected, "int62");
            variables.AddInt64Variable("target2StrengthCollected", analyticsData.Target2StrengthCollected, "int63");
            variables.AddInt64Variable("target3StrengthCollected", analyticsData.Target3StrengthCollected, "int64");
            variables.AddInt64Variable("target4StrengthCollected", analyticsData.Target4StrengthCollected, "int65");
            variables.AddInt64Variable("pgbUsed", analyticsData.PgbUsed, "int68");
            variables.AddInt64Variable("igbUsed", analyticsData.IgbUsed, "int69");
            variables.AddStringVariable("tournamentSegmentId", analyticsData.TournamentSegmentId, "char9");
            variables.AddInt64Variable("movesRemaining", analyticsData.MovesRemaining, "int39");
            
            // Forwards exactly like the plain overload, except the populated variables replace the
            // null analytics argument.
            controller.PurchaseAndDispose(id, bucket, variables, disposeAll, disposeItems, onSuccess.Wrap(), onFail.Wrap());
        }

        /// <summary>
        /// Analytics variant of Purchase, with the same order of preconditions as the analytics
        /// PurchaseAndDispose: login first, then a non-null analyticsData.
        /// </summary>
        public static void Purchase(Guid id, string bucket, AnalyticsData analyticsData, Action<PurchaseEventArgs> onSuccess, Action<Exception> onFail)
        {
            if (!SdkStateChecker.CheckLogInComplete("make purchase", onFail.Wrap()))
            {
                return;
            }

            // A new set per call, so values from one purchase never carry over into the next.
            AnalyticsCustomVariables variables = new AnalyticsCustomVariables();
            
            // Mirrors the list in the analytics PurchaseAndDispose; keep both in step when a field
            // is added or remapped.
            variables.AddInt64Variable("goldChange", analyticsData.GoldChange, "int4");            
            variables.AddInt64Variable("lastLevel", analyticsData.LastLevel, "int25");
            variables.AddInt64Variable("lastLevelVer", analyticsData.LastLevelVer, "int26");
            variables.AddInt64Variable("currencyPlansId", analyticsData.CurrencyPlansId, "int27");
            variables.AddInt64Variable("lastNonCoreGameEventId", analyticsData.LastNonCoreGameEventId, "int29");
            variables.AddInt64Variable("lastLevelPathAttempt", analyticsData.LastLevelPathAttempt, "int30");
            variables.AddInt64Variable("lastLevelPassed", analyticsData.LastLevelPassed, "int32");
            variables.AddInt64Variable("gamesPlayedOnLastLevel", analyticsData.GamesPlayedOnLastLevel, "int28");
            variables.AddInt64Variable("lastPathId", analyticsData.LastPathId, "int120");
            variables.AddInt64Variable("actionType", analyticsData.ActionType, "int24");
            variables.AddInt64Variable("shopType", analyticsData.ShopType, "int33");
            variables.AddInt64Variable("salePackageId", analyticsData.SalePackageId, "int34");
            variables.AddStringVariable("mutationId", analyticsData.MutationId, "char2");
            variables.AddStringVariable("segmentId", analyticsData.SegmentId, "char3");
            variables.AddInt64Variable("lifeChange", analyticsData.LifeChange, "int6");
            variables.AddInt64Variable("cherryChange", analyticsData.CherryChange, "int8");
            variables.AddInt64Variable("igbArrowChange", analyticsData.IgbArrowChange, "int10");
            variables.AddInt64Variable("pgbMagicWandChange", analyticsData.PgbMagicWandChange, "int12");
            variables.AddInt64Variable("pgb3MovesChange", analyticsData.Pgb3MovesChange, "int14");
            variables.AddInt64Variable("pgbArrowVolleyChange", analyticsData.PgbArrowVolleyChange, "int16");
            variables.AddInt64Variable("igbSuperCharmChange", analyticsData.IgbSuperCharmChange, "int18");
            variables.AddInt64Variable("igbCharmBombChange", analyticsData.IgbCharmBombChange, "int20");
            variables.AddInt64Variable("igbSuperArrowVolleyChange", analyticsData.IgbSuperArrowVolleyChange, "int22");
            variables.AddInt64Variable("unlimitedLivesActive", analyticsData.UnlimitedLivesActive, "int74");
            variables.AddInt64Variable("salePackageTierId", analyticsData.SalePackageTierId, "int35");
            variables.AddStringVariable("lastCoreGameEventId", analyticsData.LastCoreGameEventId, "char4");
            variables.AddInt64Variable("crbColorBombActive", analyticsData.CrbColorBombActive, "int75");
            variables.AddInt64Variable("crbLineClearActive", analyticsData.CrbLineClearActive, "int76");
            variables.AddInt64Variable("surfacePoint", analyticsData.SurfacePoint, "int36");
            variables.AddInt64Variable("crbEnchantmentPotionActive", analyticsData.CrbEnchantmentPotionActive, "int78");
            variables.AddInt64Variable("streakCount", analyticsData.StreakCount, "int73");
            variables.AddStringVariable("buffActive", analyticsData.BuffActive, "char40");
            variables.AddStringVariable("tempCurrencyBalance", analyticsData.TempCurrencyBalance, "char10");
            variables.AddInt64Variable("cherryAvailable", analyticsData.CherryAvailable, "int40");
            variables.AddInt64Variable("offerType", analyticsData.OfferType, "int37");
            variables.AddInt64Variable("areYouSure", analyticsData.AreYouSure, "int41");
            variables.AddInt64Variable("movesTaken", analyticsData.MovesTaken, "int38");
            variables.AddInt64Variable("target1Goal", analyticsData.Target1Goal, "int46");
            variables.AddInt64Variable("target2Goal", analyticsData.Target2Goal, "int47");
            variables.AddInt64Variable("target3Goal", analyticsData.Target3Goal, "int48");
            variables.AddInt64Variable("target4Goal", analyticsData.Target4Goal, "int49");
            variables.AddInt64Variable("target1Collected", analyticsData.Target1Collected, "int50");
            variables.AddInt64Variable("target2Collected", analyticsData.Target2Collected, "int51");
            variables.AddInt64Variable("target3Collected", analyticsData.Target3Collected, "int52");
            variables.AddInt64Variable("target4Collected", analyticsData.Target4Collected, "int53");
            variables.AddInt64Variable("target1Type", analyticsData.Target1Type, "int54");
            variables.AddInt64Variable("target2Type", analyticsData.Target2Type, "int55");
            variables.AddInt64Variable("target3Type", analyticsData.Target3Type, "int56");
            variables.AddInt64Variable("target4Type", analyticsData.Target4Type, "int57");
            variables.AddInt64Variable("target1StrengthGoal", analyticsData.Target1StrengthGoal, "int58");
            variables.AddInt64Variable("target2StrengthGoal", analyticsData.Target2StrengthGoal, "int59");
            variables.AddInt64Variable("target3StrengthGoal", analyticsData.Target3StrengthGoal, "int60");
            variables.AddInt64Variable("target4StrengthGoal", analyticsData.Target4StrengthGoal, "int61");
            variables.AddInt64Variable("target1StrengthCollected", analyticsData.Target1StrengthCollected, "int62");
            variables.AddInt64Variable("target2StrengthCollected", analyticsData.Target2StrengthCollected, "int63");
            variables.AddInt64Variable("target3StrengthCollected", analyticsData.Target3StrengthCollected, "int64");
            variables.AddInt64Variable("target4StrengthCollected", analyticsData.Target4StrengthCollected, "int65");
            variables.AddInt64Variable("pgbUsed", analyticsData.PgbUsed, "int68");
            variables.AddInt64Variable("igbUsed", analyticsData.IgbUsed, "int69");
            variables.AddStringVariable("tournamentSegmentId", analyticsData.TournamentSegmentId, "char9");
            variables.AddInt64Variable("movesRemaining", analyticsData.MovesRemaining, "int39");
            
            // Same forwarding as the plain Purchase, with the populated variables in place of
            // null.
            controller.Purchase(id, bucket, variables, onSuccess.Wrap(), onFail.Wrap());
        }
    }
}
