using System;
using JetBrains.Annotations;
using LeaderboardCapacity = SyleRex.TG.Mediator.Leaderboard.LeaderboardCapacity;

namespace SyleRex.TG.Mediator.Leaderboards
{
	/// <summary>
	/// Game-side handle of one Clerk leaderboard. The work (definitions, segments, score queue,
	/// cache) is done by the LeaderboardController, which injects itself into "controller".
	/// </summary>
	public abstract class TGLeaderboardBase
	{
		[UsedImplicitly]
		protected static LeaderboardController controller;

		protected readonly Guid leaderboardId;

		protected TGLeaderboardBase(Guid leaderboardId)
		{
			this.leaderboardId = leaderboardId;
		}

		/// <summary>
		/// Null when the leaderboard is not known (yet).
		/// </summary>
		public static LeaderboardCapacity GetCapacity(Guid leaderboardId)
		{
			return controller.GetLeaderboard(leaderboardId)?.Capacity;
		}

		public LeaderboardCapacity Capacity
		{
			get { return GetCapacity(leaderboardId); }
		}
	}
}
