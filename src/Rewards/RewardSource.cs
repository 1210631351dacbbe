namespace Rewards
{
    /// <summary>
    /// Where a previewed reward comes from.
    /// </summary>
    public enum RewardSource
    {
        None
    }
}
