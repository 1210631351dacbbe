using System.Collections.Generic;

namespace ChallengeSystem
{
	/// <summary>
	/// A source of challenges that ChallengeAssistant gathers for the Claude challenge popup.
	/// </summary>
	public interface IChallengeProvider
	{
		IEnumerable<Challenge> GetActiveChallenges();

		/// <summary>
		/// Challenges that are over but still hold unclaimed rewards.
		/// </summary>
		IEnumerable<Challenge> GetClaimableInactiveChallenges();

		Challenge GetChallengeById(string id);
	}
}
