using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles;

namespace SyleRex.TG.Mediator.Leaderboards
{
	/// <summary>
	/// A leaderboard driven by a game event: scores go to the event's id and to the player's
	/// segment. TGBaseGameEvent.Leaderboard makes it with (GameEventData, leaderboard id).
	/// </summary>
	public abstract class TGEventLeaderboardBase : TGLeaderboardBase
	{
		protected readonly GameEventData gameEventData;

		/// <summary>
		/// The player's own data shown in the leaderboard (name, avatar), sent with the scores.
		/// </summary>
		protected readonly Dictionary<string, object> userData = new Dictionary<string, object>();

		protected TGEventLeaderboardBase(GameEventData gameEventData, string leaderboardId) : base(new Guid(leaderboardId))
		{
			this.gameEventData = gameEventData;
		}

		protected string EventId
		{
			get { return gameEventData.GameEventId.ToString(); }
		}

		public string CurrentSegment
		{
			get { return controller.GetSegment(leaderboardId, gameEventData); }
		}

		/// <summary>
		/// True while a score of this event waits to be sent.
		/// </summary>
		public bool HaveUnsubmitedResult
		{
			get { return controller.HaveUnsubmitedResult(leaderboardId, EventId); }
		}

		public void UpdateScore(int score)
		{
			controller.UpdateScore(leaderboardId, gameEventData, CurrentSegment, score, new Dictionary<string, object>(userData));
		}

		protected void SetUserData(string key, object value)
		{
			userData[key] = value;
			controller.UpdateUserData(leaderboardId, gameEventData, new Dictionary<string, object>(userData));
		}

		/// <summary>
		/// The scores of the player's segment as last received.
		/// </summary>
		protected TGLeaderboardUsersResponse<T> CachedScores<T>()
		{
			return new TGLeaderboardUsersResponse<T>(controller.GetCachedScores(leaderboardId, EventId, CurrentSegment));
		}

		protected void Scores<T>(Action<TGLeaderboardUsersResponse<T>> onSuccess, Action<Exception> onFail)
		{
			controller.GetScores(leaderboardId, gameEventData, CurrentSegment, response => onSuccess(new TGLeaderboardUsersResponse<T>(response)), onFail);
		}
	}
}
