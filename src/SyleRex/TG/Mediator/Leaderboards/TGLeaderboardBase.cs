using System;
using SyleRex.TG.Mediator.Utils;
using LeaderboardCapacity = SyleRex.TG.Mediator.Leaderboard.LeaderboardCapacity;

namespace SyleRex.TG.Mediator.Leaderboards
{
	/// <summary>
	/// Facts about a Clerk leaderboard known before the player is in it.
	/// </summary>
	public static class TGLeaderboardBase
	{
		/// <summary>
		/// How the leaderboard slices its players (bucket or rolling, with their limit); null while
		/// its definition is not known.
		/// </summary>
		public static LeaderboardCapacity GetCapacity(Guid leaderboardId)
		{
			var controller = Reflector.GetStaticValue<LeaderboardController>(typeof(TGEventLeaderboardBase), "controller");
			return controller.GetData(leaderboardId).Leaderboard?.Capacity;
		}
	}
}
