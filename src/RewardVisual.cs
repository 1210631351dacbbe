/// <summary>
/// Chest visuals numbered 0 to 3, with unspecified set to -1.
/// </summary>
public enum RewardVisual
{
    unspecified = -1,
    bronze_chest = 0,
    silver_chest = 1,
    gold_chest = 2,
    cloud_chest = 3
}
