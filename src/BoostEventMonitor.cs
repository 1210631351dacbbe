/// <summary>
/// Analytics event sent when the player spends a boost on a level: the boost's balance change is
/// -1.
/// </summary>
public class BoostEventMonitor : CharmKingEventMonitor<BoostEventMonitor.BoostEventArgs>
{
	public const int EventId = 104;

	public override int GetEventId => EventId;

	protected override void Setup(params object[] pars)
	{
		EventName = "boost";
		base.Setup(pars);

		AddCommonLevelData();
		AddBoostData(EventArgs.BoostType, -1);
		ActionType = CharmKingEventMonitor.EventActionType.Consume;

		_analyticsAssistant.DispatchMonitor(this);
	}

	public class BoostEventArgs : AnalyticsEventArgs
	{
		private BoostEventArgs()
		{
		}

		public Boost.Type BoostType { get; private set; }

		public static BoostEventArgs Create(Boost.Type boost)
		{
			return new BoostEventArgs { BoostType = boost };
		}
	}
}
