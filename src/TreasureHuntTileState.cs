/// <summary>
/// Tile states: Covered at 0 as the default, then Claimable 1 and Collected 2.
/// </summary>
public enum TreasureHuntTileState
{
    Covered,
    Claimable,
    Collected
}
