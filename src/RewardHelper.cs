/*
 * Extension that adds up Amount over the rewards of one type, giving zero when none match.
 */
using System.Collections.Generic;

public static class RewardHelper {
	public static int GetSumOfRewards(this IEnumerable<RewardData> rewards, RewardType rewardType) {
		int sum = 0;
		foreach (RewardData reward in rewards) {
			if (reward.Type == rewardType) {
				sum += reward.Amount;
			}
		}

		return sum;
	}
}
