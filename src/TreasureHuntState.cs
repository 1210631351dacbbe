/// <summary>
/// Treasure hunt states: Idle at 0 as the default, then Claimable 1 and Complete 2.
/// </summary>
public enum TreasureHuntState
{
	Idle,
	Claimable,
	Complete
}
