/*
 * Pairs a reward list with its chest visual. The parameterless constructor gives an empty list and
 * a bronze chest.
 */
using System.Collections.Generic;
public class RewardPack {
	public List<RewardData> Rewards;
	public bool IsValueChest;
	public RewardVisual Visual;

	public RewardPack() {
		Rewards = new List<RewardData>();
		Visual = RewardVisual.bronze_chest;
	}
	
	public RewardPack(List<RewardData> rewards,RewardVisual visual) {
		Rewards = rewards;
		Visual = visual;
	}
}
