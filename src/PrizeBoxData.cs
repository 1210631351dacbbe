using System;
using System.Collections.Generic;

/// <summary>
/// Price in cherries and the weighted reward sets of one prize box, read from config
/// "prize_boxes.*" by Config.ParsePrizeBoxData.
/// </summary>
[Serializable]
public class PrizeBoxData
{
    public int price;
    public List<PrizeBoxRewardSet> RewardSets = new List<PrizeBoxRewardSet>();
}
