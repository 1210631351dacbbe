/*
 * Calls the GetSumOfRewards extension for gold on an empty reward list and discards the result.
 */
using SyleRex.TG;
using System.Collections.Generic;
using UnityEngine;

public static class SkinnableSaleAssistantHelper
{
    public static void Tests(){
        List<RewardData> R = new List<RewardData>();

        int I = R.GetSumOfRewards(RewardType.gold);
    }
}
