/*
 * Keeps the player's leaderboard scores in a state file and sends them to Clerk from
 * per-leaderboard queues. UpdateScore puts a request into the queue, updates the local standings
 * and saves. SendNext does nothing until StartSendingScores is called; it then picks a ready
 * request and marks its leaderboard busy. On success it removes the request, caches the returned
 * entry and chains to the next one; on failure it leaves the request queued and retries through a
 * deferred call. GetScores fetches a page around the player and caches it, and LeaderboardParser
 * reads leaderboard descriptions with defaults for missing keys.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Extensions;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator
{
    /// <summary>
    /// The player's scores on Clerk's leaderboards. A score goes into the queue of its
    /// leaderboard (kept in the leaderboards file) and is sent once sending has started; pages of
    /// scores are read on demand and kept as the last known standings.
    /// </summary>
    public class LeaderboardController : ControllerWithSaveCoroutine<LeaderboardsState>
    {
        private readonly ExpressionExecutor executor;
        private readonly TraitsController traits;
        private readonly StatefulClerkClient clerk;
        /// <summary>
        /// One back-off shared by every leaderboard: a failed send schedules SendNext through it,
        /// and any successful send resets it.
        /// </summary>
        private readonly DefferedCall retry = new DefferedCall(true, 5f, 30f, 60f);
        /// <summary>
        /// False until StartSendingScores is called; until then scores only pile up in the saved
        /// queue and go out after a later start.
        /// </summary>
        private bool sending;

        public LeaderboardController(ExpressionExecutor executor, TraitsController traits, StatefulClerkClient clerkClientProvider)
            : base(TGFilesPaths.User.LeaderboardsState, true)
        {
            new ClassDependency(typeof(TGEventLeaderboardBase)).Inject(this);
            this.executor = executor;
            this.traits = traits;
            clerk = clerkClientProvider;
            Load(new LeaderboardsState(), true);
        }

        /// <summary>
        /// Never returns null: an unknown leaderboard gets an empty entry added to the state, which
        /// is written out with the next Save.
        /// </summary>
        public LeaderboardData GetData(Guid leaderboardId)
        {
            if (!State.Leaderboards.TryGetValue(leaderboardId, out var data))
            {
                data = new LeaderboardData();
                State.Leaderboards.Add(leaderboardId, data);
            }
            return data;
        }

        /// <summary>
        /// Queues the score; the standings kept on the device show it at once.
        /// </summary>
        public void UpdateScore(Guid leaderboardId, string eventId, string segmentId, int score, DateTime? start, DateTime? end)
        {
            var data = GetData(leaderboardId);
            // Keeps at most one queued score per event and segment, the newest. For example, with
            // (event e1, segment s1, 100) queued, UpdateScore for e1/s1 with 150 leaves only the
            // 150 request. If the removed request is the one in flight, its success callback finds
            // nothing to remove and the 150 request stays queued.
            data.RequestsQueue.RemoveAll(request => request.EventId == eventId && request.SegmentId == segmentId);
            data.RequestsQueue.Add(new UpdateScoreRequest
            {
                LeaderboardId = leaderboardId, Score = score, SegmentId = segmentId, EventId = eventId, EventStartDate = start, EventEndDate = end
            });
            // The local standings take the score before it is sent, which is why readers of the
            // cache see it at once.
            data.SetScoreForTarget(eventId, segmentId, score);
            // Saving before sending keeps the request on disk even if the send never completes.
            Save();
            SendNext();
        }

        /// <summary>
        /// Data shown with the player's entry (name, avatar, ...), sent with the next score.
        /// </summary>
        public void SetUserData(Guid leaderboardId, string eventId, string key, object value)
        {
            var cached = GetData(leaderboardId).GetCachedDataForGameEvent(eventId);
            cached.ActualLocalUserData[key] = value;
            // Emptying the set marks the new data as unsent for every segment of the event. A
            // segment is marked again only by SetActualSegmentAsSended, after a send that carried
            // user data.
            cached.SegmentsWithLastUserData.Clear();
            Save();
        }

        /// <summary>
        /// A request leaves the queue only on a successful send, so this stays true while a score
        /// is in flight or waiting for a retry.
        /// </summary>
        public bool HaveUnsubmitedResult(Guid leaderboardId, string eventId) =>
            GetData(leaderboardId).RequestsQueue.Exists(request => request.EventId == eventId);

        public GetLeaderboardScoresResponse GetCachedScores(Guid leaderboardId, string eventId, string segmentId) =>
            GetData(leaderboardId).GetCachedScores(eventId, segmentId);

        /// <summary>
        /// The page around the player: their entry as key user and the players near them.
        /// </summary>
        public void GetScores(Guid leaderboardId, string eventId, string segmentId, int count, Action<GetLeaderboardScoresResponse> onSuccess, Action<Exception> onFail)
        {
            clerk.GetNearbyLeaderboardScores(leaderboardId, UserId, eventId, segmentId, false, count, response =>
            {
                // A response without content is treated as an empty page, so onSuccess always gets
                // a non-null page.
                var page = response.Content ?? new GetLeaderboardScoresResponse();
                // The cache is updated and saved before onSuccess runs, so the callback can read
                // GetCachedScores and find this page; failures go straight to onFail without
                // touching the cache.
                GetData(leaderboardId).UpdateLocalCache(page.Others, page.KeyUser, segmentId, eventId, true);
                Save();
                onSuccess?.Invoke(page);
            }, onFail);
        }

        public void StartSendingScores()
        {
            sending = true;
            SendNext();
        }

        /// <summary>
        /// Sends the first queued score that may go now; the next one follows its answer.
        /// </summary>
        private void SendNext()
        {
            // This guard lets UpdateScore and the retry call SendNext freely before sending has
            // started.
            if (!sending) return;
            // Leaderboards are visited in dictionary order. The walk ends at the first one already
            // sending, skips those with nothing ready, and sends exactly one request from the
            // first that has one.
            foreach (var pair in State.Leaderboards)
            {
                var data = pair.Value;
                if (data.ScoreSendingProcessing) return;
                // Takes the first request in queue order that is ready: one with no
                // CanBeSendedAfter, or whose time is before IndependentClock.ReliableNow. A
                // request held until 12:00 is skipped at 11:59, and the search moves on to later
                // requests and leaderboards.
                var request = data.RequestsQueue.Find(r => r.CanBeSendedAfter == null || r.CanBeSendedAfter < IndependentClock.ReliableNow);
                if (request == null) continue;
                // Set before the call, so another SendNext during the send stops when it reaches
                // this leaderboard instead of sending it a second request.
                data.ScoreSendingProcessing = true;
                // Whatever GetUnsubmitedUserData returns goes out with this score; when it is
                // null, no user data is sent and the segment is not marked below.
                var userData = data.GetUnsubmitedUserData(request.EventId, request.SegmentId);
                clerk.UpdateLeaderboardScore(request.LeaderboardId, userData, request.EventId, request.EventStartDate, request.EventEndDate, request.SegmentId, request.Score,
                    response =>
                    {
                        retry.Reset();
                        data.ScoreSendingProcessing = false;
                        // Removes this exact request object; a newer score for the same event and
                        // segment queued in the meantime is a different object and stays.
                        data.RequestsQueue.Remove(request);
                        // Only a send that actually carried user data may mark the segment as
                        // having the latest data.
                        if (userData != null) data.SetActualSegmentAsSended(request.EventId, request.SegmentId);
                        // Clerk's answer is cached as the player's own entry, with no other
                        // entries.
                        if (response.Content != null) data.UpdateLocalCache(null, response.Content, request.SegmentId, request.EventId, true);
                        Save();
                        // Chains to the next ready request, so one success drains the queue one
                        // request after another.
                        SendNext();
                    },
                    exception =>
                    {
                        // The request stays in the queue; clearing the flag lets the retried
                        // SendNext pick it, or another ready one, again.
                        data.ScoreSendingProcessing = false;
                        LeaderboardsDebug.LogWarning("LeaderboardController:: Sending a score failed: " + exception.Message);
                        retry.Call(SendNext);
                    });
                return;
            }
        }
    }

    public class LeaderboardCachedData
    {
        [Obsolete("Kept to read the state of version 0.")]
        public string StoredSegment;
        public Dictionary<string, SegmentState> DataForSegments = new Dictionary<string, SegmentState>();
        /// <summary>
        /// The player's entry data by key; TGEventLeaderboardBase stores "Name" and "Avatar" here
        /// through SetUserData.
        /// </summary>
        public Dictionary<string, object> ActualLocalUserData = new Dictionary<string, object>();
        /// <summary>
        /// Segments known to have the current ActualLocalUserData; SetUserData empties this set
        /// whenever a key changes.
        /// </summary>
        public HashSet<string> SegmentsWithLastUserData = new HashSet<string>();
        public bool ResultsAlreadyRecievedAfterEnd;
    }

    /// <summary>
    /// The standings of one segment as last known: the player's score and entry, and the entries
    /// by rank.
    /// </summary>
    public class SegmentState
    {
        public int? LocalScore;
        public LeaderboardUserData LocalUser;
        public Dictionary<int, LeaderboardUserData> ScoresByRanks = new Dictionary<int, LeaderboardUserData>();
    }

    /// <summary>
    /// Reads a leaderboard's description as Clerk gives it.
    /// </summary>
    public class LeaderboardParser : JsonConverter
    {
        /// <summary>
        /// With CanWrite false, Json.NET uses its default writer for Leaderboard, so the serializer
        /// never reaches WriteJson.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(Leaderboard);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

        /// <summary>
        /// Missing keys fall back to defaults: id to Guid.Empty, the flags to false except
        /// allowScoreDegradation to true, reset to "none" and rank to "desc". An id that is present
        /// but malformed makes new Guid throw FormatException.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            var leaderboard = new Leaderboard
            {
                Id = json.Value<string>("id") == null ? Guid.Empty : new Guid(json.Value<string>("id")),
                Name = json.Value<string>("name"),
                Description = json.Value<string>("description"),
                IsEventDriven = json.Value<bool?>("eventDriven") ?? false,
                IsCustomFetch = json.Value<bool?>("customFetch") ?? false,
                AllowScoreDegradation = json.Value<bool?>("allowScoreDegradation") ?? true,
                ImmediatelyUploadUserData = json.Value<bool?>("immediatelyUploadUserData") ?? false,
                Reset = (json.Value<string>("reset") ?? "none").FromDescription<Leaderboard.ResetPeriodEnum>(),
                Rank = (json.Value<string>("rank") ?? "desc").FromDescription<Leaderboard.RankEnum>(),
                Duration = json["duration"]?.ToObject<Leaderboard.LeaderboardDuration>(),
                Segmentation = Leaderboard.LeaderboardSegmentation.CreateFromJToken(json["segmentation"])
            };
            // Only an object is read as meta; any other value leaves MetaData unset.
            if (json["meta"] is JObject meta) leaderboard.MetaData = meta.ToObject<Dictionary<string, string>>();
            var capacity = json["capacity"];
            // A capacity without a limit gets 0.
            var limit = capacity?.Value<int?>("limit") ?? 0;
            // A missing capacity and an unknown type both give unlimited capacity. For example,
            // {"type":"rolling","limit":100} gives a rolling capacity of 100 with localFirst
            // false, and {"type":"bucket"} gives a bucket capacity of 0.
            switch (capacity?.Value<string>("type"))
            {
                case "bucket": leaderboard.Capacity = new Leaderboard.LeaderboardBucketCapacity(limit); break;
                case "rolling": leaderboard.Capacity = new Leaderboard.LeaderboardRollingCapacity(limit, capacity.Value<bool?>("localFirst") ?? false); break;
                default: leaderboard.Capacity = new Leaderboard.LeaderboardUnlimitedCapacity(); break;
            }
            return leaderboard;
        }
    }
}
