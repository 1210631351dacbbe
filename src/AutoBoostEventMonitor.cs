/*
 * Builds the analytics event for an automatic boost, with event id 124 and the name "autoboost",
 * and exposes fields derived from its arguments. The arguments hold the boost source and the
 * reward. The getters turn the reward type into a numeric code and report extra moves only for
 * instant move rewards. When the source is SuperStorm, they read the current values from
 * SuperStormAssistant at the moment they are called. Setup fills in the event and dispatches the
 * monitor as its last step.
 */
using System.Collections.Generic;

public class AutoBoostEventMonitor : CharmKingEventMonitor<AutoBoostEventMonitor.AutoBoostEventArgs>
{
    public const int EventId = 124;

    /// <summary>
    /// Reward types missing from this map make BoostTypeCode null. For example, pgb_arrow_volley
    /// maps to 2.
    /// </summary>
    private Dictionary<RewardType, int> _boostTypeCodeMap = new Dictionary<RewardType, int>()
    {
        { RewardType.moves_additive_instant, 1 },
        { RewardType.pgb_arrow_volley, 2 },
        { RewardType.crb_color_bomb, 3},
    };
    
    public AutoBoostEventMonitor()
    {
    }

    public override int GetEventId => EventId;

    public int? BoostTypeCode
    {
        get
        {
            if (EventArgs.BoostReward == null)
            {
                return null;
            }

            var code = -1;
            // The -1 is overwritten by TryGetValue, so an unmapped type returns null, never -1.
            return _boostTypeCodeMap.TryGetValue(EventArgs.BoostReward.Type, out code) ? code : null as int?;
        }
    }

    public int? ExtraMovesGranted
    {
        get
        {
            if (EventArgs.BoostReward == null)
            {
                return null;
            }

            return (EventArgs.BoostReward.Type == RewardType.moves_additive_instant) ? EventArgs.BoostReward.Amount : null as int?;
        }
    }

    public int? ThunderEnchantStrength
    {
        get
        {
            return (EventArgs.Source == Boost.AdditionalBoostSource.SuperStorm) ? MonoService<SuperStormAssistant>.Instance.ThunderEnchantTargets : null as int?;
        }
    }

    public int? LightningBoltStrength
    {
        get
        {
            return (EventArgs.Source == Boost.AdditionalBoostSource.SuperStorm) ? MonoService<SuperStormAssistant>.Instance.LightningBoltTargets : null as int?;
        }
    }

    public int? ChargeChange
    {
        get
        {
            // The current charge count is reported as a negative change. For example, 3 charges
            // gives -3.
            return (EventArgs.Source == Boost.AdditionalBoostSource.SuperStorm) ? -MonoService<SuperStormAssistant>.Instance.CurrentChargeCount : null as int?;
        }
    }

    public int? BoostSource
    {
        get
        {
            // This always has a value despite the nullable type, because it is the enum's
            // underlying integer.
            return (int)EventArgs.Source;
        }
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "autoboost";
        base.Setup (pars);

        AddCommonLevelData ();
        // The action type and common level data are set before dispatch, so the dispatched monitor
        // carries them.
        ActionType = CharmKingEventMonitor.EventActionType.Consume;

        _analyticsAssistant.DispatchMonitor(this);
    }

    public class AutoBoostEventArgs : AnalyticsEventArgs
    {
        private AutoBoostEventArgs()
        {
        }

        public Boost.AdditionalBoostSource Source { get; private set; }
        public RewardData BoostReward { get; private set; }

        /// <summary>
        /// The constructor is private, so this is the only way to build the arguments.
        /// </summary>
        public static AutoBoostEventArgs Create(Boost.AdditionalBoostSource source, RewardData reward)
        {
            return new AutoBoostEventArgs
            {
                Source = source,
                BoostReward = reward
            };
        }
    }
}
