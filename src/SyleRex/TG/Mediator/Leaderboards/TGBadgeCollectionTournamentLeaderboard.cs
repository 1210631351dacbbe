using System;
using SyleRex.TG.Bundles;

namespace SyleRex.TG.Mediator.Leaderboards
{
	/// <summary>
	/// Leaderboard of the Badge Collection Tournament: badges collected in levels. Entries carry the player's name and avatar.
	/// </summary>
	public class TGBadgeCollectionTournamentLeaderboard : TGEventLeaderboardBase
	{
		public class UserData
		{
			public string Name;
			public string Avatar;
		}

		public TGBadgeCollectionTournamentLeaderboard(GameEventData gameEventData, string leaderboardId) : base(gameEventData, leaderboardId)
		{
		}

		public TGLeaderboardUsersResponse<UserData> GetCachedScores()
		{
			return CachedScores<UserData>();
		}

		public void GetScores(Action<TGLeaderboardUsersResponse<UserData>> onSuccess, Action<Exception> onFail)
		{
			Scores(onSuccess, onFail);
		}
	}
}
