namespace ChallengeSystem
{
	/// <summary>
	/// What kind of progress reaches a challenge goal.
	/// </summary>
	public enum ChallengeProgressType
	{
		Tutorial,
		PassLevelFirstTry
	}
}
