/*
 * Wraps leaderboard calls so that each one is sent with a JWT. Every public method follows the
 * same order. First, Catch from StatefulClientBase builds one AsyncCallback that passes responses
 * to the credential manager and logs the outcome. Next, WithToken asks the shared ServiceClients
 * for a token. Only inside that token callback is the request built and handed to the
 * StatelessTgClient created in the constructor. Because the callback's ErrorHandler is also the
 * token failure path, a failed credential check reaches onFail the same way a failed request does.
 * Every method passes true as WithToken's failAsSoonAsPossible flag.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests.Clerk;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Stateless;

namespace SyleRex.TG.Core.Stateful
{
    public class StatefulClerkClient : StatefulClientBase
    {
        /// <summary>
        /// The uri is used only for this instance's StatelessTgClient; credentials and tokens come
        /// from the clients and credentialManager held by the base.
        /// </summary>
        public StatefulClerkClient([JetBrains.Annotations.NotNull] Uri uri, [JetBrains.Annotations.NotNull] ServiceClients clients, [JetBrains.Annotations.NotNull] CredentialManager credentialManager, Guid applicationId) :
            base(clients, credentialManager, applicationId)
        {
            statelessClient = new StatelessTgClient(uri);
        }

        /// <summary>
        /// Submits a score for the leaderboard; the nullable startDate and endDate are forwarded as
        /// given, along with requestUserData, eventId and segment.
        /// </summary>
        public void UpdateLeaderboardScore(Guid leaderboardId,
                                           Dictionary<string, object> requestUserData,
            string eventId,
            DateTime? startDate,
            DateTime? endDate,
            string segment,
            int score,
            Action<TGResponse<UpdateLeaderboardScoreResponse>> onSuccess = null,
            Action<Exception> onFail = null)
        {
            // Built before WithToken so the same callback handles both a token failure and the
            // request's own result; requestType only names the request in log lines.
            var asyncCallback = Catch(
                typeof(UpdateLeaderboardScoreRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                // Built inside the token callback so the request carries the JWT that WithToken
                // has just handed over.
                var request = new UpdateLeaderboardScoreRequest(leaderboardId,
                                                                requestUserData,
                    eventId,
                    startDate,
                    endDate,
                    segment,
                    score,
                    jwt);

                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Sends leaderboard metadata with no score or date window; its success callback uses the
        /// same response type as UpdateLeaderboardScore.
        /// </summary>
        public void UpdateLeaderboardMeta(Guid leaderboardId,
                                           Dictionary<string, object> requestUserData,
            string eventId,
            string segment,
            Action<TGResponse<UpdateLeaderboardScoreResponse>> onSuccess = null,
            Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(UpdateLeaderboardMetaRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new UpdateLeaderboardMetaRequest(leaderboardId,
                                                                requestUserData,
                    eventId,
                    segment,
                    jwt);

                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// limit may be null and is forwarded unchanged; note that the request constructor takes
        /// jwt before previous, unlike this method's parameter order.
        /// </summary>
        public void GetLeaderboardScores(
            Guid leaderboardId,
            int? limit,
            string eventId,
            string segment,
            bool previous,
            Action<TGResponse<GetLeaderboardScoresResponse>> onSuccess = null,
            Action<Exception> onFail= null)
        {
            var asyncCallback = Catch(
                typeof(GetLeaderboardScoresRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                // Argument order here is leaderboardId, limit, eventId, segment, jwt, previous;
                // swapping jwt and previous would not compile, but reordering the strings would
                // silently mix up eventId and segment.
                var request = new GetLeaderboardScoresRequest(leaderboardId, limit, eventId, segment, jwt, previous);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Asks for scores around userId; count is passed before jwt and previous, so the request's
        /// argument order differs from this method's.
        /// </summary>
        public void GetNearbyLeaderboardScores(
            Guid leaderboardId,
            Guid userId,
            string eventId,
            string segment,
            bool previous,
            int count,
            Action<TGResponse<GetLeaderboardScoresResponse>> onSuccess = null,
            Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(GetNearbyLeaderboardScoresRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new GetNearbyLeaderboardScoresRequest(leaderboardId, userId, eventId, segment, count,
                    jwt, previous);

                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Limits the scores to the listed fingerprint ids; the list is forwarded as given, with no
        /// null or empty check in this method.
        /// </summary>
        public void GetFriendsLeaderboardScores(
            Guid leaderboardId,
            string eventId,
            string segment,
            bool previous,
            List<Guid> fingerprintIds,
            Action<TGResponse<GetLeaderboardScoresResponse>> onSuccess = null,
            Action<Exception> onFail = null)
        {
            var asyncCallback = Catch(
                typeof(GetFriendsLeaderboardScoresRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request =
                    new GetFriendsLeaderboardScoresRequest(leaderboardId, eventId, segment, fingerprintIds, jwt,
                        previous);

                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Returns one LeaderboardUserData entry for fingerprintId rather than a list of scores.
        /// </summary>
        public void GetUsersLeaderboardScore(
            Guid leaderboardId,
            string eventId,
            string segment,
            Guid fingerprintId,
            bool previous,
            Action<TGResponse<LeaderboardUserData>> onSuccess = null,
            Action<Exception> onFail= null)
        {
            var asyncCallback = Catch(
                typeof(GetSingleUserLeaderboardScoreRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request =
                    new GetSingleUserLeaderboardScoreRequest(leaderboardId, eventId, segment, fingerprintId, jwt, previous);
                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Unlike the methods above, onSuccess and onFail have no defaults and must be passed
        /// explicitly, although Catch still skips either one if it is null. rank, score and
        /// updatedAt are forwarded together with userId.
        /// </summary>
        public void GetAboveLeaderboardScores(
            Guid leaderboardId,
            Guid userId,
            int rank,
            int score,
            DateTime updatedAt,
            string eventId,
            string segment,
            bool previous,
            int count,
            Action<TGResponse<GetLeaderboardScoresResponse>> onSuccess,
            Action<Exception> onFail)
        {
            var asyncCallback = Catch(
                typeof(GetAboveLeaderboardScoresRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                // Constructor order is leaderboardId, userId, rank, score, updatedAt, eventId,
                // segment, count, jwt, previous; rank, score and count are all ints, so a
                // misordered argument still compiles.
                var request =
                    new GetAboveLeaderboardScoresRequest(leaderboardId, userId, rank, score, updatedAt, eventId, segment,
                        count, jwt, previous);

                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }

        /// <summary>
        /// Mirrors GetAboveLeaderboardScores with the same arguments in the same order, but builds
        /// GetBelowLeaderboardScoresRequest instead.
        /// </summary>
        public void GetBelowLeaderboardScores(
            Guid leaderboardId,
            Guid userId,
            int rank,
            int score,
            DateTime updatedAt,
            string eventId,
            string segment,
            bool previous,
            int count,
            Action<TGResponse<GetLeaderboardScoresResponse>> onSuccess,
            Action<Exception> onFail)
        {
            var asyncCallback = Catch(
                typeof(GetBelowLeaderboardScoresRequest),
                onSuccess,
                onFail);

            WithToken(jwt =>
            {
                var request = new GetBelowLeaderboardScoresRequest(leaderboardId, userId, rank, score, updatedAt, eventId,
                    segment, count, jwt, previous);

                statelessClient.SendRequest(request, asyncCallback);
            }, asyncCallback.ErrorHandler, true);
        }
    }
}
