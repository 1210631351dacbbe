/*
 * Gives a game event a view of its leaderboard through the shared LeaderboardController. Each call
 * works out the event id and the player's current segment afresh and passes them, with the
 * leaderboard id, to the controller. Scores, user data and cached or fetched pages therefore all
 * belong to the segment the player's traits select at that moment. TGRoyalTournamentLeaderboard
 * narrows the generic reads to entries with a name and an avatar.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Mediator;

namespace SyleRex.TG
{
    /// <summary>
    /// The leaderboard of a game event: the player's score and entry data in the event's segment.
    /// </summary>
    public abstract class TGEventLeaderboardBase
    {
        /// <summary>
        /// Number of entries Scores asks for around the player.
        /// </summary>
        private const int PAGE_SIZE = 50;

        /// <summary>
        /// Static, so every event leaderboard shares one controller; every member that reads or
        /// writes scores goes through it.
        /// </summary>
        private static LeaderboardController controller;

        protected readonly GameEventData gameEventData;
        protected readonly Guid leaderboardId;

        protected TGEventLeaderboardBase(GameEventData gameEventData, string leaderboardId)
        {
            this.gameEventData = gameEventData;
            // A null or empty id becomes Guid.Empty; any other string must be a valid Guid, or the
            // constructor throws.
            this.leaderboardId = string.IsNullOrEmpty(leaderboardId) ? Guid.Empty : new Guid(leaderboardId);
        }

        protected string EventId => gameEventData.GameEvent.Id.ToString();

        /// <summary>
        /// The segment of the event's segmentation whose formula holds for the player (the default
        /// segment otherwise).
        /// </summary>
        public string CurrentSegment
        {
            get
            {
                // Only formula segmentation selects segments; any other segmentation, including
                // none, gives the empty string.
                if (gameEventData.GameEvent.LeaderboardSegmentation is Leaderboard.LeaderboardSegmentationFormula formula)
                {
                    // A new executor is built on each read, over the traits controller found by
                    // reflection, so a change in the player's traits can move them to another
                    // segment between two calls.
                    var executor = new Bundles.Evaluator.ExpressionExecutor(TGTraitsHolder);
                    foreach (var segment in formula.Segments)
                    {
                        // Segments are tried in their listed order and the first whose predicate
                        // holds wins; segments without a structure are never chosen. With segments
                        // A (no structure) and B (predicate true), the result is B; if no
                        // predicate holds, it is DefaultSegmentId.
                        if (segment.SegmentStructure != null && executor.EvaluatePredicateExpression(segment.SegmentStructure)) return segment.Id;
                    }
                    return formula.DefaultSegmentId;
                }
                return string.Empty;
            }
        }

        public bool HaveUnsubmitedResult => controller.HaveUnsubmitedResult(leaderboardId, EventId);

        public Leaderboard.LeaderboardCapacity Capacity =>
            controller.GetData(leaderboardId).Leaderboard?.Capacity ?? new Leaderboard.LeaderboardUnlimitedCapacity();

        public void UpdateScore(int score) =>
            controller.UpdateScore(leaderboardId, EventId, CurrentSegment, score, gameEventData.GameEvent.StartDate, gameEventData.GameEvent.EndDate);

        /// <summary>
        /// The keys "Name" and "Avatar" are the ones the entry data carries, and they match the
        /// fields of TGRoyalTournamentLeaderboard.UserData.
        /// </summary>
        public void SetName(string name) => controller.SetUserData(leaderboardId, EventId, "Name", name);

        public void SetAvatar(string avatar) => controller.SetUserData(leaderboardId, EventId, "Avatar", avatar);

        protected TGLeaderboardUsersResponse<T> CachedScores<T>() =>
            new TGLeaderboardUsersResponse<T>(controller.GetCachedScores(leaderboardId, EventId, CurrentSegment));

        protected void Scores<T>(Action<TGLeaderboardUsersResponse<T>> onSuccess, Action<Exception> onFail) =>
            controller.GetScores(leaderboardId, EventId, CurrentSegment, PAGE_SIZE, page => onSuccess?.Invoke(new TGLeaderboardUsersResponse<T>(page)), onFail);

        private static General.Traits.TraitsController TGTraitsHolder =>
            Mediator.Utils.Reflector.GetStaticValue<General.Traits.TraitsController>(typeof(TGTraits), "controller");
    }
}

namespace SyleRex.TG.Mediator.Leaderboards
{
    /// <summary>
    /// The Royal Tournament's leaderboard: entries carry the player's name and avatar.
    /// </summary>
    public class TGRoyalTournamentLeaderboard : TGEventLeaderboardBase
    {
        public TGRoyalTournamentLeaderboard(GameEventData gameEventData, string leaderboardId) : base(gameEventData, leaderboardId) { }

        public TGLeaderboardUsersResponse<UserData> GetCachedScores() => CachedScores<UserData>();

        public void GetScores(Action<TGLeaderboardUsersResponse<UserData>> onSuccess, Action<Exception> onFail) => Scores(onSuccess, onFail);

        public class UserData
        {
            /// <summary>
            /// Named like the keys that SetName and SetAvatar store.
            /// </summary>
            public string Name;
            public string Avatar;
        }
    }
}
