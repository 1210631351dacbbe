using System.Linq;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using SyleRex.TG;

/// <summary>
/// Payment opportunity view event monitor.
/// </summary>
public class PaymentOpportunityViewEventMonitor : CharmKingEventMonitor<PaymentOpportunityViewEventMonitor.PaymentOpportunityViewEventArgs> {
    /// <summary>
    /// Returned by GetEventId. Each monitor shown here uses a different value (106, 115, 116, 122,
    /// 123).
    /// </summary>
    public const int EventId = 123;
    public PaymentOpportunityViewEventMonitor() {
    }

    /// <summary>
    /// Gets the event id.
    /// </summary>
    /// <value>The event id.</value>
    public override int GetEventId {
        get {
            return PaymentOpportunityViewEventMonitor.EventId;
        }
    }
    /// <summary>
    /// Gets or sets the target goal.
    /// </summary>
    /// <value>Target 1 goal.</value>
    public int? Target1Goal { get; protected set; }
    /// <summary>
    /// Gets or sets the target goal.
    /// </summary>
    /// <value>Target 2 goal.</value>
    public int? Target2Goal { get; protected set; }
    /// <summary>
    /// Gets or sets the target goal.
    /// </summary>
    /// <value>Target 3 goal.</value>
    public int? Target3Goal { get; protected set; }
    /// <summary>
    /// Gets or sets the target goal.
    /// </summary>
    /// <value>Target 4 goal.</value>
    public int? Target4Goal { get; protected set; }
    /// <summary>
    /// Gets or sets the target collected.
    /// </summary>
    /// <value>Target 1 Collected.</value>
    public int? Target1Collected { get; protected set; }
    /// <summary>
    /// Gets or sets the target collected.
    /// </summary>
    /// <value>Target 2 Collected.</value>
    public int? Target2Collected { get; protected set; }
    /// <summary>
    /// Gets or sets the target collected.
    /// </summary>
    /// <value>Target 3 Collected.</value>
    public int? Target3Collected { get; protected set; }
    /// <summary>
    /// Gets or sets the target collected.
    /// </summary>
    /// <value>Target 4 Collected.</value>
    public int? Target4Collected { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength goal.
    /// </summary>
    /// <value>The target 1 strength goal.</value>
    public int? Target1StrengthGoal { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength goal.
    /// </summary>
    /// <value>The target 2 strength goal.</value>
    public int? Target2StrengthGoal { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength goal.
    /// </summary>
    /// <value>The target 3 strength goal.</value>
    public int? Target3StrengthGoal { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength goal.
    /// </summary>
    /// <value>The target 4 strength goal.</value>
    public int? Target4StrengthGoal { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength collected.
    /// </summary>
    /// <value>The target 1 strength Collected.</value>
    public int? Target1StrengthCollected { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength collected.
    /// </summary>
    /// <value>The target 2 strength Collected.</value>
    public int? Target2StrengthCollected { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength collected.
    /// </summary>
    /// <value>The target 3 strength Collected.</value>
    public int? Target3StrengthCollected { get; protected set; }
    /// <summary>
    /// Gets or sets the target strength collected.
    /// </summary>
    /// <value>The target 4 strength Collected.</value>
    public int? Target4StrengthCollected { get; protected set; }
    /// <summary>
    /// Gets or sets the Target 1 type.
    /// </summary>
    /// <value>The target 1 type.</value>
    public long? Target1Type = default(long?);
    /// <summary>
    /// Gets or sets the Target 2 type.
    /// </summary>
    /// <value>The target 2 type.</value>
    public long? Target2Type = default(long?);
    /// <summary>
    /// Gets or sets the Target 3 type.
    /// </summary>
    /// <value>The target 3 type.</value>
    public long? Target3Type = default(long?);
    /// <summary>
    /// Gets or sets the Target 4 type.
    /// </summary>
    /// <value>The target 4 type.</value>
    public long? Target4Type = default(long?);
    /// <summary>
    /// Gets or sets the Pregame boosts used.
    /// </summary>
    /// <value>The Pregame boosts used.</value>
    public int? PreGameBoostsUsed { get; protected set; }
    /// <summary>
    /// Gets or sets the In-game boost used.
    /// </summary>
    /// <value>The In-game boost used.</value>
    public int? InGameBoostsUsed { get; protected set; }
    /// <summary>
    /// Gets or sets the Moves taken.
    /// </summary>
    /// <value>The Moves taken.</value>
    public long? MovesTaken { get; private set; }
    /// <summary>
    /// Gets or sets the Moves left.
    /// </summary>
    /// <value>The Moves left.</value>
    public long? MovesRemaining { get; private set; }
    /// <summary>
    /// Gets the Cherry available.
    /// </summary>
    /// <value>The Cherry available.</value>
    public long? CherryAvailable {
        get {
            // Null unless the surface point is BottomNavBar and the cherry tree is unlocked.
            // Otherwise it is 1 when the tree can be harvested and 0 when it cannot. Computed on
            // each read, not stored during Setup.
            return InAppPurchaseEventMonitor.CurrentSurfacePoint == InAppPurchaseEventMonitor.SurfacePoint.BottomNavBar && CherryTree.Instance.IsUnlocked
                ? (long?)(CherryTree.instance.IsUnlocked && CherryTree.Instance.IsHarvestable ? 1 : 0)
                : null;
        }
    }
    /// <summary>
    /// Gets the shop type.
    /// </summary>
    /// <value>The type of the shop.</value>
    public long? ShopType {
        get {
            // A null shop type stays null so the field is left empty. Otherwise the shop type's
            // numeric value is reported.
            return InAppPurchaseEventMonitor.CurrentShopType == null ? null : (long?)InAppPurchaseEventMonitor.CurrentShopType;
        }
    }
    /// <summary>
    /// Gets the surfacing point.
    /// </summary>
    /// <value>The surfacing point.</value>
    public long? SurfacingPoint {
        get {
            // Same null pass-through as ShopType, using the current surface point.
            return InAppPurchaseEventMonitor.CurrentSurfacePoint == null ? null : (long?)InAppPurchaseEventMonitor.CurrentSurfacePoint;
        }
    }
    /// <summary>
    /// Gets the view action code.
    /// </summary>
    /// <value>The view action code.</value>
    public long? ViewActionCode {
        get {
            // Fixed for every event of this kind; it does not depend on EventArgs.
            return 9;
        }
    }
    /// <summary>
    /// Gets the sale tier identifier.
    /// </summary>
    /// <value>The get sale tier identifier.</value>
    public long? GetSaleTierId {
        get {
            // SkinnableSaleAssistant is only asked for a tier when a sale is being viewed. With no
            // sale the result is null.
            var getSaleTierId = EventArgs.SaleBeingViewed == null ? null : (long?)SkinnableSaleAssistant.GetSaleTierId(EventArgs.SaleBeingViewed);
            return getSaleTierId;
        }
    }
    /// <summary>
    /// Gets the sale event identifier.
    /// </summary>
    /// <value>The sale event identifier.</value>
    public long? SaleEventId {
        get {
            // Null when no sale is being viewed.
            return EventArgs.SaleBeingViewed == null ? null : (long?)EventArgs.SaleBeingViewed.SaleId;
        }
    }

    /// <summary>
    /// Gets the package types.
    /// </summary>
    /// <value>The package types.</value>
    public string PackageTypes {
        get {
            // Create replaces a null list with an empty one, so args built through it never take
            // this branch. An empty list still serializes a dictionary rather than returning null.
            if (EventArgs.Packages == null) {
                return null;
            } else {
                // Used as a set: each mapped offer code appears once with value 1, however many
                // packages share it. For example, three packages where two map to code 5 and one
                // to code 7 give keys "5" and "7", each 1.
                var dict = new Dictionary<string, int>();
                // Null entries are dropped here, before chip.Value is read below.
                var chips = EventArgs.Packages.Where(pkg => pkg != null).ToList();
                foreach (var chip in chips) {
                    // A package without the type metadata key, or whose metadata value has no
                    // entry in offerTypeCodeMap, is left out of the result.
                    if (chip.Value.Meta.ContainsKey(BerryStoreAssistant.main.PackageTypeMetadataCode)) {
                        if (InAppPurchaseEventMonitor.offerTypeCodeMap.ContainsKey(chip.Value.Meta[BerryStoreAssistant.main.PackageTypeMetadataCode])) {
                            // The code becomes a string key so it can serve as a JSON object key.
                            string mapValue = InAppPurchaseEventMonitor.offerTypeCodeMap[chip.Value.Meta[BerryStoreAssistant.main.PackageTypeMetadataCode]].Value.ToString();
                            if (!dict.ContainsKey(mapValue)) {
                                dict.Add(mapValue, 1);
                            }
                        }
                    }
                }
                return SRF.Json.Serialize(dict);
            }
        }
    }

    /// <summary>
    /// Read from InAppPurchaseEventMonitor on each access, not captured during Setup.
    /// </summary>
    public long? HasUserSeenAreYouSure {
        get {
            return InAppPurchaseEventMonitor.HasUserSeenAreYouSure;
        }
    }

    protected override void Setup(params object[] pars) {
        EventName = "PaymentOpportunityView";
        // Each monitor shown reads EventArgs only after this call.
        base.Setup(pars);
        // should be in game playing state
        if (SessionAssistant.main.IsPlaying) {
            // Level data is filled only while playing and only for the BuyBoost or ExtraMoves
            // surface points. In every other case all target, boost and move fields stay null, and
            // the event is still dispatched.
            if (InAppPurchaseEventMonitor.CurrentSurfacePoint == InAppPurchaseEventMonitor.SurfacePoint.BuyBoost ||
                InAppPurchaseEventMonitor.CurrentSurfacePoint == InAppPurchaseEventMonitor.SurfacePoint.ExtraMoves) {

            // Runs before the reads below, so they come from the state just set for
            // LevelProfile.Main.
            GameplayData.Instance.SetCurrentLevelStateData(LevelProfile.Main);
            Target1Goal = GameplayData.Instance.Target1Goal;
            Target2Goal = GameplayData.Instance.Target2Goal;
            Target3Goal = GameplayData.Instance.Target3Goal;
            Target4Goal = GameplayData.Instance.Target4Goal;
            Target1StrengthGoal = GameplayData.Instance.Target1StrengthGoal;
            Target2StrengthGoal = GameplayData.Instance.Target2StrengthGoal;
            Target3StrengthGoal = GameplayData.Instance.Target3StrengthGoal;
            Target4StrengthGoal = GameplayData.Instance.Target4StrengthGoal;
            Target1Type = GameplayData.Instance.Target1Type;
            Target2Type = GameplayData.Instance.Target2Type;
            Target3Type = GameplayData.Instance.Target3Type;
            Target4Type = GameplayData.Instance.Target4Type;
            Target1Collected = GameplayData.Instance.Target1Collected;
            Target2Collected = GameplayData.Instance.Target2Collected;
            Target3Collected = GameplayData.Instance.Target3Collected;
            Target4Collected = GameplayData.Instance.Target4Collected;
            Target1StrengthCollected = GameplayData.Instance.Target1StrengthCollected;
            Target2StrengthCollected = GameplayData.Instance.Target2StrengthCollected;
            Target3StrengthCollected = GameplayData.Instance.Target3StrengthCollected;
            Target4StrengthCollected = GameplayData.Instance.Target4StrengthCollected;
            PreGameBoostsUsed = GameplayData.Instance.PreGameBoostsUsed;
            // The in-game count comes from TotalInGameBoostCount.
            InGameBoostsUsed = GameplayData.Instance.TotalInGameBoostCount;
            MovesTaken = GameplayData.Instance.TakenMovesCount;
            // Remaining moves come from the session, not from GameplayData.
            MovesRemaining = SessionAssistant.main.movesCount;
            }
        }

        // Reached on every path, including outside gameplay.
        _analyticsAssistant.DispatchMonitor(this);
    }

    /// <summary>
    /// Payment opportunity view event arguments.
    /// </summary>
    public class PaymentOpportunityViewEventArgs : AnalyticsEventArgs {

        /// <summary>
        /// Private so that instances are built only through Create.
        /// </summary>
        private PaymentOpportunityViewEventArgs() { }

        /// <summary>
        /// Gets or sets the sale being viewed.
        /// </summary>
        /// <value>The sale being viewed.</value>
        public SkinnableSaleAssistant.ISkinnableSale SaleBeingViewed { get; private set; }
        
        /// <summary>
        /// Gets or sets the mutation identifier.
        /// </summary>
        /// <value>The mutation identifier.</value>
        public string MutationId { get; private set; }

        /// <summary>
        /// Gets or sets the segment identifier.
        /// </summary>
        /// <value>The segment identifier.</value>
        public string SegmentId { get; private set; }


        /// <summary>
        /// Gets or sets the packages.
        /// </summary>
        /// <value>The packages.</value>
        public IList<TGPackage?> Packages { get; private set; }

        /// <summary>
        /// Creates the specified packages.
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="packages">Packages.</param>
        /// <param name="saleBeingViewed">Sale being viewed.</param>
        /// <param name="mutationId">Mutation identifier.</param>
        /// <param name="segmentId">Segment identifier.</param>
        public static PaymentOpportunityViewEventArgs Create(IList<TGPackage?> packages, SkinnableSaleAssistant.ISkinnableSale saleBeingViewed = null, string mutationId = null, string segmentId = null) {
            // A null package list becomes an empty list, so Packages is never null from here. The
            // sale, mutation and segment may still be null.
            return new PaymentOpportunityViewEventArgs() {
                SaleBeingViewed = saleBeingViewed,
                SegmentId = segmentId,
                MutationId = mutationId,
                Packages = packages == null ? new List<TGPackage?>() : packages
            };
        }
    }
}
