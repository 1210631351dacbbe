using System;
using System.Collections.Generic;
using ChallengeSystem;

/// <summary>
/// A challenge that should be displayed at the beginning of the Challenges Page when there are no challenges for a region.
/// </summary>
/// <remarks>
/// This type of challenge should never progress, reward the player directly, or be displayed anywhere other than the Challenge page.
/// </remarks>
public class ComingSoonRegionChallenge : Challenge
{
	public ComingSoonRegionChallenge(ChallengeParsedData challengeData, Func<Challenge, int, IEnumerable<RewardData>> claimChallengeRewardDelegate)
		: base(challengeData, claimChallengeRewardDelegate, string.Empty)
	{
	}
	public override bool GetCompleteStatus()
	{
		return false;
	}
	/// <summary>
	/// Empty goals and status lists make IsAnythingCollectable always false.
	/// </summary>
	public override List<int> GetGoals()
	{
		return new List<int>();
	}
	public override bool IsActive => true;
	/// <summary>
	/// Ignores the cached data and returns false, so cachedData stays null. The status overrides
	/// below return empty lists instead of the base class's error path.
	/// </summary>
	public override bool Activate(ChallengeUserDataController.CachedChallengeData cachedChallengeData)
	{
		return false;
	}
	public override void Deactivate()
	{
	}
	public override int GetProgress()
	{
		return 0;
	}
	public override List<ChallengeProgressType> GetGoalTypes()
	{
		return new List<ChallengeProgressType>();
	}
	public override List<bool> GetRewardUnlockedStatuses()
	{
		return new List<bool>();
	}
	public override List<bool> GetRewardClaimedStatuses()
	{
		return new List<bool>();
	}
}
