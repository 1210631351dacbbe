/// <summary>
/// Outcomes a game session can end with: quit, failure, or one of several success kinds.
/// </summary>
public enum GameResult
{
	Quit,
	Failed,
	SuccessDefault,
	SuccessStarCountIncreased,
	SuccessChallengeCompleted,
	SuccessMaxLevelPassed

}
