/// <summary>
/// Region states; after Locked, Active and Completed come two MODE entries, numbered 3 and 4.
/// </summary>
public enum RegionState
{
    Locked,
    Active,
    Completed,
	MODE04_RoyalTournament,
	MODE05_MoreRegions
}
