/// <summary>
/// Records an extra-moves purchase as the "extra_move" analytics event (id 103) and dispatches it
/// at the end of Setup. The gold cost comes from the tier data passed to Create, or from the
/// configured end-game extra moves price when that data is null. Tier rewards are added only in the
/// first case. While a session is playing, Setup also snapshots target goals, types, collected
/// amounts, boosts and move counts from GameplayData and the session; otherwise those properties
/// stay null.
/// </summary>
public class MovesPurchasedEventMonitor : CharmKingEventMonitor<MovesPurchasedEventMonitor.MovesPurchasedEventArgs>
{
    public const string EventKey_MovesPlanId = "moves_plans_id";

    public const string EventKey_MovesPurchaseCount = "purchase_count";
    public const string EventKey_ExtraMovesTotal = "moves_count";

    public const int EventId = 103;
    public override int GetEventId
    {
        get { return EventId; }
    }

    // Analytics Fields
    public int? Target1Goal { get; protected set; }
    public int? Target2Goal { get; protected set; }
    public int? Target3Goal { get; protected set; }
    public int? Target4Goal { get; protected set; }
    public int? Target1Collected { get; protected set; }
    public int? Target2Collected { get; protected set; }
    public int? Target3Collected { get; protected set; }
    public int? Target4Collected { get; protected set; }

    public int? Target1StrengthGoal { get; protected set; }
    public int? Target2StrengthGoal { get; protected set; }
    public int? Target3StrengthGoal { get; protected set; }
    public int? Target4StrengthGoal { get; protected set; }
    public int? Target1StrengthCollected { get; protected set; }
    public int? Target2StrengthCollected { get; protected set; }
    public int? Target3StrengthCollected { get; protected set; }
    public int? Target4StrengthCollected { get; protected set; }
    public long? Target1Type; // nullable
    public long? Target2Type; // nullable
    public long? Target3Type; // nullable
    public long? Target4Type; // nullable

    public int? PreGameBoostsUsed { get; protected set; }
    public int? InGameBoostsUsed { get; protected set; }

    /// <summary>
    /// Both move values stay null unless a session was playing at setup.
    /// </summary>
    public long? MovesTaken { get; private set; }
    public long? MovesRemaining { get; private set; }

    /// <summary>
    /// The private constructor forces Create; Data may be null, which Setup treats as a purchase at
    /// the configured default price.
    /// </summary>
    public class MovesPurchasedEventArgs : CharmKingEventMonitor<MovesPurchasedEventMonitor.MovesPurchasedEventArgs>.AnalyticsEventArgs
    {
        private MovesPurchasedEventArgs()
        { }

        public int PlanId;
        public OutOfMovesAssistant.TierData Data;

        public static MovesPurchasedEventArgs Create(int planId, OutOfMovesAssistant.TierData data)
        {
            return new MovesPurchasedEventArgs
                   {
                       PlanId = planId,
                       Data = data
                   };
        }
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "extra_move";
        base.Setup(pars);

        ActionType = CharmKingEventMonitor.EventActionType.Buy;
        Add(EventKey_ActionType, (int)ActionType);

        AddCommonLevelData();
        if (EventArgs.Data != null)
        {
            AddRewardData(EventArgs.Data.AdditionalReward);
            IncrementField_GoldChange(-EventArgs.Data.Price);
        }
        else
        {
            IncrementField_GoldChange(-MonoSingleton<JALDATIX.Config>.Instance.itemPrices.end_game_extra_moves);
        }
        // Read from GameplayData when this monitor is set up, so it reports that counter's value
        // at that moment.
        Add(EventKey_MovesPurchaseCount, GameplayData.Instance.ExtraMovesPurchasedCount);
        // The total assumes five moves per purchase: three purchases report 15.
        Add(EventKey_ExtraMovesTotal, GameplayData.Instance.ExtraMovesPurchasedCount * 5);

        if (SessionAssistant.main.IsPlaying)
        {
            // Level state is set to LevelProfile.Main before targets are read, the same order the
            // level end event uses.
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
            InGameBoostsUsed = GameplayData.Instance.TotalInGameBoostCount;
            MovesTaken = GameplayData.Instance.TakenMovesCount;
            // Remaining moves come from the session's move counter, while moves taken come from
            // GameplayData.
            MovesRemaining = SessionAssistant.main.movesCount;
        }

        _analyticsAssistant.DispatchMonitor(this);
    }
}
