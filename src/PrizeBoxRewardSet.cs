using System;
using System.Collections.Generic;

/// <summary>
/// One possible content of a prize box; PrizeBoxes.GetReward picks a set with a chance of its
/// weight over the sum of all weights.
/// </summary>
[Serializable]
public class PrizeBoxRewardSet
{
    public int weight;
    public List<RewardData> Rewards = new List<RewardData>();
}
