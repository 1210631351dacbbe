/// <summary>
/// Prize box kinds with fixed, non-consecutive ids: 4 and 5 for the Buy boxes, and 11 to 13 for the
/// chests.
/// </summary>
public enum PrizeBoxType
{
    PrizeBoxBuyBittyBox = 4,
    PrizeBoxBuyFancyBox = 5,
    PrizeBoxChestBronze = 11,
    PrizeBoxChestSilver = 12,
    PrizeBoxChestGold = 13
}
