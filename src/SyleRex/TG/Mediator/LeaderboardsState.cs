/*
 * Holds per-leaderboard client state keyed by leaderboard Guid. Each LeaderboardData keeps a queue
 * of pending score submissions and a two-level cache: game event id first, then segment id to a
 * SegmentState with the local score, the local user's entry and other users keyed by rank. Writers
 * such as SetScoreForTarget, UpdateLocalCache and ResultsAlreadyRecievedAfterEnd create missing
 * event and segment entries on demand. Readers return null or an empty response when a level is
 * missing. UpdateScoreRequest carries one submission together with resend flags that are not
 * persisted and are settled by NeedResendAfterSuccess and HandleSend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SyleRex.TG.Core.Model.Requests.Clerk;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Leaderboards;

namespace SyleRex.TG.Mediator
{
    public class LeaderboardsState : BaseControllerState
    {
        /// <summary>
        /// Keyed by leaderboard id.
        /// </summary>
        public Dictionary<Guid, LeaderboardData> Leaderboards = new Dictionary<Guid, LeaderboardData>();
    }

    public class LeaderboardData
    {
        /// <summary>
        /// Neither the config object nor the in-flight flag is serialized, so after loading they
        /// must be reassigned; ScoreSendingProcessing comes back as false.
        /// </summary>
        [JsonIgnore]
        public Leaderboard Leaderboard;

        [JsonIgnore] 
        public bool ScoreSendingProcessing;

        [JsonProperty, Obsolete("Just for migration from v0 to v1. Use \"StoredSegment\" in LeaderboardCachedData for get storedSegment")]
        public string StoredSegment;

        public Guid? ReferenceLeaderboard;

        public List<UpdateScoreRequest> RequestsQueue = new List<UpdateScoreRequest>();
        /// <summary>
        /// Keyed by game event id; the value holds per-segment data for that event.
        /// </summary>
        public Dictionary<string, LeaderboardCachedData> CachedData = new Dictionary<string, LeaderboardCachedData>();

        /// <summary>
        /// Works as get-or-create: it never returns null, and it adds an empty entry for an unknown
        /// event as a side effect.
        /// </summary>
        public LeaderboardCachedData GetCachedDataForGameEvent(string gameEventId)
        {
            if (CachedData.TryGetValue(gameEventId, out var result))
            {
                return result;
            }

            result = new LeaderboardCachedData();
            CachedData.Add(gameEventId, result);
            return result;
        }

        /// <summary>
        /// Returns an empty response, never null, when the event or segment is unknown. KeyUser is
        /// only set when a local user is cached, and Others receives every rank-keyed entry.
        /// </summary>
        public GetLeaderboardScoresResponse GetCachedScores(string eventId, string segmentId)
        {
            var resultCachedData = new GetLeaderboardScoresResponse();

            if (!CachedData.TryGetValue(eventId, out var dataByEvent))
                return resultCachedData;

            if (!dataByEvent.DataForSegments.TryGetValue(segmentId, out var dataByActualSegment))
                return resultCachedData;

            if (dataByActualSegment.LocalUser != null)
            {
                resultCachedData.KeyUser = dataByActualSegment.LocalUser;
            }

            foreach (var userData in dataByActualSegment.ScoresByRanks.Values)
            {
                resultCachedData.Others.Add(userData);
            }

            return resultCachedData;
        }

        /// <summary>
        /// Creates the event entry and segment entry as needed, and sets only LocalScore on them.
        /// </summary>
        public void SetScoreForTarget(string eventId, string segmentId, int score)
        {
            if (!CachedData.TryGetValue(eventId, out var cachedDataForEvent))
            {
                cachedDataForEvent = new LeaderboardCachedData();
                cachedDataForEvent.DataForSegments.Add(segmentId, new SegmentState {LocalScore = score});
                CachedData.Add(eventId, cachedDataForEvent);
                return;
            }

            if (!cachedDataForEvent.DataForSegments.TryGetValue(segmentId, out var dataForSegment))
            {
                cachedDataForEvent.DataForSegments.Add(segmentId, new SegmentState {LocalScore = score});
                return;
            }

            dataForSegment.LocalScore = score;
        }

        /// <summary>
        /// Returning null rather than 0 lets callers tell "no score stored" apart from a stored
        /// score of 0.
        /// </summary>
        public int? GetScoreForTarget(string eventId, string segmentId)
        {
            if (!CachedData.TryGetValue(eventId, out var cachedDataForEvent))
                return null;

            if (!cachedDataForEvent.DataForSegments.TryGetValue(segmentId, out var dataForSegment))
                return null;

            return dataForSegment.LocalScore;
        }

        /// <summary>
        /// Returns null when the event is unknown or this segment is already marked as having the
        /// latest user data. Otherwise it returns the event's ActualLocalUserData, which can itself
        /// be null.
        /// </summary>
        public Dictionary<string, object> GetUnsubmitedUserData(string eventId, string segmentId)
        {
            if (CachedData.ContainsKey(eventId))
            {
                if (CachedData[eventId].SegmentsWithLastUserData.Contains(segmentId)) return null;

                return CachedData[eventId].ActualLocalUserData;
            }
            return null;
        }

        /// <summary>
        /// Indexes CachedData directly, so the event entry must already exist or a
        /// KeyNotFoundException is thrown.
        /// </summary>
        public void SetActualSegmentAsSended(string eventId, string segmentId)
        {
            CachedData[eventId].SegmentsWithLastUserData.Add(segmentId);
        }

        public LeaderboardUserData GetUserDataByRank(string segmentId, string gameEventId, int rank)
        {
            if (!CachedData.TryGetValue(gameEventId, out var cachedData)) return null;

            if (!cachedData.DataForSegments.TryGetValue(segmentId, out var segmentData)) return null;

            return !segmentData.ScoresByRanks.TryGetValue(rank, out var locationData) ? null : locationData;
        }

        /// <summary>
        /// Users are stored by rank, replacing whatever sat at that rank; ranks missing from the
        /// list keep their old entries. A listed user whose IdentityId matches the cached LocalUser
        /// also replaces LocalUser. The pivot is handled after the list, so a local pivot overrides
        /// any LocalUser picked from the list, and it is not written into ScoresByRanks. A
        /// non-local pivot goes in by rank like any listed user.
        /// </summary>
        public void UpdateLocalCache(List<LeaderboardUserData> users, LeaderboardUserData pivotUser, string segmentId, string eventId, bool pivotUserIsLocal)
        {
            if (!CachedData.TryGetValue(eventId, out var cachedDataForEvent))
            {
                cachedDataForEvent = new LeaderboardCachedData();
                CachedData.Add(eventId, cachedDataForEvent);
            }

            if (!cachedDataForEvent.DataForSegments.TryGetValue(segmentId, out var segmentState))
            {
                segmentState = new SegmentState();
                cachedDataForEvent.DataForSegments.Add(segmentId, segmentState);
            }

            if (users != null)
            {
                foreach (var userData in users)
                {
                    segmentState.ScoresByRanks[userData.Rank] = userData;
                    if(segmentState.LocalUser != null && userData.IdentityId == segmentState.LocalUser.IdentityId)
                    {
                        segmentState.LocalUser = userData;
                    }
                }
            }

            if (pivotUser != null)
            {
                if (pivotUserIsLocal)
                {
                    segmentState.LocalUser = pivotUser;
                }
                else
                {
                    segmentState.ScoresByRanks[pivotUser.Rank] = pivotUser;
                }
            }
        }

        public bool IsResultsAlreadyRecievedAfterEnd(string eventId)
        {
            if (!CachedData.TryGetValue(eventId, out var cachedData)) return false;

            return cachedData.ResultsAlreadyRecievedAfterEnd;
        }

        /// <summary>
        /// Sets the flag, creating the event entry when needed; no method here ever clears it.
        /// </summary>
        public void ResultsAlreadyRecievedAfterEnd(string gameEventId)
        {
            if (!CachedData.TryGetValue(gameEventId, out var cachedData))
            {
                CachedData.Add(gameEventId, new LeaderboardCachedData
                {
                    ResultsAlreadyRecievedAfterEnd = true
                });
                return;
            }
            cachedData.ResultsAlreadyRecievedAfterEnd = true;
        }

        /// <summary>
        /// Scans only the rank-keyed entries, so a user held solely as LocalUser is not found.
        /// </summary>
        public LeaderboardUserData GetLeaderboardDataById(string eventId, string segmentId, Guid userId)
        {
            if (!CachedData.TryGetValue(eventId, out var cachedData)) return null;

            if (!cachedData.DataForSegments.TryGetValue(segmentId, out var segmentData)) return null;

            foreach (var location in segmentData.ScoresByRanks.Values)
            {
                if (location.IdentityId == userId)
                {
                    return location;
                }
            }

            return null;
        }
    }

    public class UpdateScoreRequest
    {
        public Guid LeaderboardId;
        public int Score;
        public string SegmentId;
        public string EventId;

        public DateTime? EventStartDate;
        public DateTime? EventEndDate;

        /// <summary>
        /// Null means no time gate; see IsPastDue.
        /// </summary>
        public DateTime? CanBeSendedAfter;

        public Dictionary<string, object> UserData;
        public bool SubmitOnlyMeta;

        /// <summary>
        /// Both resend flags are marked JsonIgnore and reset to false when a queued request is
        /// reloaded.
        /// </summary>
        [JsonIgnore]
        public bool NeedResendUserData
        {
            get;
            private set;
        }

        [JsonIgnore]
        public bool NeedResendScore
        {
            get;
            private set;
        }
        public void ResendUserData(Dictionary<string, object> userData)
        {
            UserData = userData;
            NeedResendUserData = true;
        }

        public void ResendScore(int score)
        {
            Score = score;
            NeedResendScore = true;
        }

        /// <summary>
        /// Runs after a successful send to decide whether the request must go out again. With score
        /// and user data pending it returns true and keeps both. With only the score pending it
        /// drops UserData and returns true. With only user data pending it sets SubmitOnlyMeta and
        /// returns true. With neither pending it sets SubmitOnlyMeta and returns false. It does not
        /// clear the flags; HandleSend does that.
        /// </summary>
        public bool NeedResendAfterSuccess()
        {
            var requestResultNeed = NeedResendUserData;
            if (NeedResendScore)
            {
                if (!NeedResendUserData)
                {
                    UserData = null;
                }
                requestResultNeed = true;
            }
            else
            {
                SubmitOnlyMeta = true;
            }
            return requestResultNeed;
        }

        /// <summary>
        /// Resets both flags, so any ResendUserData or ResendScore call made after this counts as a
        /// new change.
        /// </summary>
        public void HandleSend()
        {
            NeedResendUserData = false;
            NeedResendScore = false;
        }

        public bool IsPastDue()
        {
            // False when no time is set; true only once the stored time is strictly earlier than
            // IndependentClock.ReliableNow.
            return CanBeSendedAfter.HasValue && CanBeSendedAfter < IndependentClock.ReliableNow;
        }
    }
}
