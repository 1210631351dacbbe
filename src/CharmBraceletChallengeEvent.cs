/*
 * Implements the charm bracelet challenge event and its instant-buff hooks. Charms gathered during
 * a level are counted in SessionAssistant.TemporaryCharmCollectionCount, which is reset together
 * with the buff values at every level start. That count drives the are-you-sure prompt, the
 * displayed buff and the points amount. When an instant buff lands on the current event, the delta
 * is rounded up and added to the bracelet through ChallengeEventAssistant. Progress is split into
 * intervals with cumulative thresholds, and GetProgressDetails expresses the visual and real
 * collected counts relative to the start of the current interval.
 */
using Match3Editor;
using SharedCore;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// All counts are relative to the start of the interval. IsRewardFlow holds when the target has
/// reached the interval's maximum.
/// </summary>
public class ProgressDetails
{
    public int IntervalId;
    public int StartVisual;
    public int TargetVisual;
    public int Max;
    public bool IsRewardFlow => TargetVisual == Max;
}

public class CharmBraceletEvent : ChallengeEvent, IBuffable
{
    #region IBuffable
    /// <summary>
    /// Created lazily by the InstantBuffHandler property on first use.
    /// </summary>
    private InstantBuffHandler _handler;
    const string _calloutBroadcast = "CharmBracelet.PlayNodeCallout";
    private bool _hasPendingAnimations = false;

    #region Construction
    public CharmBraceletEvent(SyleRex.TG.TGBaseGameEvent gameEvent) : base(gameEvent)
    {
    }
    #endregion

    #region Listeners
    /// <summary>
    /// Reading InstantBuffHandler here creates the handler if it does not exist yet.
    /// </summary>
    protected override void AddAllListeners()
    {
        base.AddAllListeners();
        InstantBuffHandler.AddListener(InstantBuffTypeName, OnInstantBuffApplied);
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ResetTemporaryCharms);
    }

    protected override void RemoveAllListeners()
    {
        base.RemoveAllListeners();
        InstantBuffHandler.RemoveListener(InstantBuffTypeName, OnInstantBuffApplied);
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ResetTemporaryCharms);
    }
    #endregion

    /// <summary>
    /// Runs at every level start. The count is static and shared, so it only ever reflects the
    /// current level.
    /// </summary>
    void ResetTemporaryCharms()
    {
        //variable used for are you sure moves
        SessionAssistant.TemporaryCharmCollectionCount = 0;

        InstantBuffHandler.ResetBuffableValues(InstantBuffTypeName);
    }

    protected override bool ShouldShowAreYouSure => IsActive && SessionAssistant.TemporaryCharmCollectionCount > 0;

    protected override int CurrentAccumulatedValue => SessionAssistant.TemporaryCharmCollectionCount;

    /// <summary>
    /// Reading CharmBraceletOrder may rebuild or clear the order. Returns null when the interval id
    /// is at or past the order's length.
    /// </summary>
    public string CurrentCharmKey
    {
        get
        {
            var order = MonoService<ChallengeEventAssistant>.Instance.CharmBraceletOrder;
            var currentInterval = GetCurrentIntervalID();
            if (currentInterval >= order.Count)
            {
                return null;
            }
            return order[currentInterval];
        }
    }
    #endregion

    public override bool RequiresRegionNode => true;

    public override string ToString()
    {
        string print = Environment.NewLine +
            " - " +
            " GetCollectedVisual(): " + GetCollectedVisual() +
            " GetCollected() " + GetCollected() + Environment.NewLine +
            " GetCurrentIntervalID() " + GetCurrentIntervalID() + Environment.NewLine +
            " Interval " + GetCurrentIntervalID();

        return base.ToString() + print;
    }

    /// <summary>
    /// True when some threshold lies in the range (visual collected, collected]. Example:
    /// thresholds [5, 12], visual 4, collected 6 gives true, because 5 falls in (4, 6].
    /// </summary>
    public override bool IsNewThresholdReached()
    {
        bool isReached = this.GetIntervalThresholds().Any(interval => interval > this.GetCollectedVisual() && interval <= this.GetCollected());
        return isReached;
    }

    /// <summary>
    /// Example: thresholds [5, 12, 20], interval 1, Intervals[1].Value 7, visual 6, collected 14.
    /// Previous threshold 5 gives StartVisual 1 and TargetVisual min(9, 7) = 7, with Max 7, so
    /// IsRewardFlow is true.
    /// </summary>
    public ProgressDetails GetProgressDetails()
    {
        int currentIntervalID = GetCurrentIntervalID();
        List<int> intervals = GetIntervalThresholds();
        int previousThreshold = currentIntervalID > 0 ? intervals[currentIntervalID - 1] : 0;
        int maxTarget = this.Intervals[currentIntervalID].Value;
        int currentStartVisual = this.GetCollectedVisual() - previousThreshold;
        int target = Math.Min(this.GetCollected() - previousThreshold, maxTarget);
        bool isCurrentRequirementItemReached = target >= maxTarget;
        return new ProgressDetails()
        {
            IntervalId = currentIntervalID,
            StartVisual = currentStartVisual,
            TargetVisual = target,
            Max = maxTarget
        };
    }

    #region IBuffable

    public RewardType InstantBuffTypeName => RewardType.cb_multiplier_instant;

    public BuffHandlerBase InstantBuffHandler
    {
        get
        {
            if (_handler == null)
            {
                _handler = new InstantBuffHandler(this);
            }
            return _handler;
        }
    }

    /// <summary>
    /// Only the current event accepts buffs.
    /// </summary>
    public bool IsEligibleForBuff() => IsCurrentEvent();

    /// <summary>
    /// Buffs aimed at a non-current event are ignored.
    /// </summary>
    void OnInstantBuffApplied(BuffDataResponse response)
    {
        if (!IsCurrentEvent())
        {
            return;
        }

        InstantBuffHandler.OnBuffApplied(response, targetsDelta =>
        {
            // Rounded up, so a delta of 2.3 adds 3 charms.
            var adjustment = (int)Math.Ceiling(targetsDelta);
            MonoService<ChallengeEventAssistant>.Instance.AddCharmsToBracelet(adjustment);
        });
    }

    /// <summary>
    /// For the instant buff, the unbuffed value is this level's temporary charm count.
    /// </summary>
    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        if (buff == InstantBuffTypeName)
        {
            value = SessionAssistant.TemporaryCharmCollectionCount;
            return true;
        }

        value = defaultValue;
        return false;
    }

    /// <summary>
    /// Shown only for the instant buff, while the event is active, at least one charm has been
    /// collected this level and the interval is not in its reward flow.
    /// </summary>
    public bool CanDisplayBuff(RewardType buff)
    {
        // Don't show extra charms during reward flow.
        if (buff == InstantBuffTypeName)
        {
            var progress = GetProgressDetails();
            return IsActive && SessionAssistant.TemporaryCharmCollectionCount > 0 && !progress.IsRewardFlow;
        }

        return false;
    }


    /// <summary>
    /// The buff's enum name is joined with the charm key minus "piece". Example: "piece_honey"
    /// gives "cb_multiplier_instant_honey"; a null key gives the bare buff name.
    /// </summary>
    public bool TryGetBuffIconName(RewardType buff, out string name)
    {
        if (buff == InstantBuffTypeName)
        {
            name = buff + CurrentCharmKey?.Replace("piece", string.Empty);
            return true;
        }


        name = null;
        return false;
    }

    public bool TryGetBuffIconPrefab(RewardType buff, out UnityEngine.GameObject prefab)
    {
        prefab = null;
        return false;
    }

    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
    }
    #endregion
    #region Animation

    /// <summary>
    /// If the handler supplies no final value, the default is this level's charm count. The event
    /// counts as scheduled only when that value is positive and the event is active.
    /// </summary>
    public override bool IsScheduled()
    {
        float finalTargetsAmount = 0L;
        TryGetFinalBuffableValue(InstantBuffTypeName, out finalTargetsAmount, CurrentAccumulatedValue);
        return finalTargetsAmount > 0 && IsActive;
    }
    public override void Unschedule()
    {
        _hasPendingAnimations = false;
    }

    public override int GetPointsAmount() => CurrentAccumulatedValue;

    /// <summary>
    /// One base repeat plus one for each activated instant buff.
    /// </summary>
    public override int GetRepeatsAmount()
    {
        var numActivatedBuffs = InstantBuffHandler.NumberOfActivatedBuffs(InstantBuffTypeName);
        return 1 + numActivatedBuffs;
    }
    #endregion
}
