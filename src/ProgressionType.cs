/// <summary>
/// Kinds of progression, numbered from MainMap at 0 to SkinnableCloudyClimb at 6.
/// </summary>
public enum ProgressionType
{
	MainMap,
	SeasonalEvent,
	LimitedTimeEvent,
	CloudyClimb,
	RoyalTournament,
	SkinnableLimitedTimeLevelEvent,
	SkinnableCloudyClimb
}
