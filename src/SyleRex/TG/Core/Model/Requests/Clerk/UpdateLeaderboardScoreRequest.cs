/*
 * Builds the HTTP requests for a leaderboard service: posting a score or metadata, and reading
 * top, nearby, above, below, friends' and single-user scores. Each class stores its arguments in
 * the constructor and exposes them through the BaseRequest overrides Method, Path and Parameters.
 * For requests with a body it also overrides RequestData, which BaseRequest.UpdateBody serializes
 * into ComputedBody. Every class authenticates with the bearer token passed to BaseRequestWithJWT.
 * Event and segment are optional filters that each class adds to the query only when they are
 * non-empty, so null and "" behave the same.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Model.Responses.Clerk;
using System.Collections.Generic;

namespace SyleRex.TG.Core.Model.Requests.Clerk
{
/// <summary>
/// Posts a score to scores/{leaderboardId}, with the score and filters in the query string and the
/// caller's userData dictionary as the JSON body.
/// </summary>
public class UpdateLeaderboardScoreRequest : BaseRequestWithJWT<UpdateLeaderboardScoreResponse>
	{
        private Guid leaderboardId;
        private readonly string eventId;
        /// <summary>
        /// Both date fields hold text already formatted as UTC, or null when no date was given.
        /// </summary>
        private readonly string startDate;
        private readonly string endDate;
        private readonly string segment;
        private readonly int score;
        private readonly Dictionary<string, object> userData;

        public UpdateLeaderboardScoreRequest(Guid leaderboardId, Dictionary<string, object> userData, string eventId, DateTime? startDate, DateTime? endDate,
            string segment, int score, string jwt) : base(jwt)
		{
			this.leaderboardId = leaderboardId;
			this.eventId = eventId;
			this.segment = segment;
			this.score = score;
			this.userData = userData;

			// Dates are converted to UTC first, so a local value and its UTC equivalent give the
			// same string; ToUniversalTime treats a DateTime of Unspecified kind as local. The
			// format keeps milliseconds, so a UTC time of 09:05:03.25 is written as
			// ...T09:05:03.250Z.
			if (endDate.HasValue)
			{
				this.endDate = endDate.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
			}
			if (startDate.HasValue)
			{
				this.startDate = startDate.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
			}
		}

		public override HTTPMethod Method { get { return HTTPMethod.POST; } }

		/// <summary>
		/// The Guid renders in its default hyphenated form, so the path is "scores/" followed by 36
		/// characters.
		/// </summary>
		public override string Path { get { return "scores/" + this.leaderboardId; } }

        public override Dictionary<string, string> Headers {
			get {
				// base.Headers builds a fresh dictionary holding only the Authorization entry on
				// every call, so adding Content-Type never hits a duplicate key when the getter is
				// read more than once.
				var headers = base.Headers;
				headers.Add("Content-Type", "application/json");
				return headers;
			}
		}

		public override NameValueCollection Parameters { get { 

				var query = new NameValueCollection();
				// The score is always sent, including zero and negative values.
				query.Add("score", this.score.ToString ());

				if (!String.IsNullOrEmpty (eventId)) {
					query.Add ("event", eventId);
					// Start and end dates are sent only together with a non-empty eventId; without
					// one they are dropped even when given. Either date can be sent without the
					// other.
					if (this.startDate != null)
						query.Add ("start_date", this.startDate);
					
					if (this.endDate != null)
						query.Add ("end_date", this.endDate);
			
				}

                if(!String.IsNullOrEmpty(segment))
                {
                    query.Add("segment", segment);
                }


                return query;
			}
		}

		/// <summary>
		/// The caller's dictionary is returned as is, so changes made to it before UpdateBody runs
		/// appear in the serialized body; a null dictionary leaves ComputedBody null.
		/// </summary>
		protected override object RequestData 
		{
			get {
				return userData;
			}
		}
	}

	/// <summary>
	/// Posts userData to scores/{leaderboardId}/meta; unlike the score request it sends no score
	/// and no dates, only the optional event and segment filters.
	/// </summary>
	public class UpdateLeaderboardMetaRequest : BaseRequestWithJWT<UpdateLeaderboardScoreResponse>
	{
		private Guid leaderboardId;
		private readonly string eventId;
        private readonly string segment;
		private readonly Dictionary<string, object> userData;

        public UpdateLeaderboardMetaRequest(Guid leaderboardId, Dictionary<string, object> userData, string eventId,
            string segment, string jwt) : base(jwt)
		{
			this.leaderboardId = leaderboardId;
			this.eventId = eventId;
            this.segment = segment;
			this.userData = userData;
		}

		public override HTTPMethod Method { get { return HTTPMethod.POST; } }

        public override string Path { get { return "scores/" + this.leaderboardId + "/meta"; } }

        public override Dictionary<string, string> Headers {
            get {
                var headers = base.Headers;
                headers.Add("Content-Type", "application/json");
                return headers;
            }
        }


        public override NameValueCollection Parameters { get {
                var query = new NameValueCollection();
                if (!String.IsNullOrEmpty(eventId))
				{
					query.Add("event", eventId);
				}
              
                if(!String.IsNullOrEmpty(segment))
                {
                    query.Add("segment", segment);
                }

				return query;
             }
         }
		protected override object RequestData => userData;
	}
    

	/// <summary>
	/// Reads scores from scores/{leaderboardId} with GET and no body.
	/// </summary>
	public class GetLeaderboardScoresRequest : BaseRequestWithJWT<GetLeaderboardScoresResponse>
	{
		private readonly Guid leaderboardId;
		private readonly string eventId;
        private readonly string segment;
		private readonly int? limit;
        private readonly bool prev;

        public GetLeaderboardScoresRequest(Guid leaderboardId, int? limit, string eventId, string segment, string jwt, bool prev = false) : base(jwt)
		{
			this.leaderboardId = leaderboardId;
			this.eventId = eventId;
			this.segment = segment;
            this.limit = limit;
            this.prev = prev;
		}

		public override HTTPMethod Method { get { return HTTPMethod.GET; } }

		public override string Path { get { return "scores/" + this.leaderboardId; } }

		public override NameValueCollection Parameters { get {
				var query = new NameValueCollection();
                if (!String.IsNullOrEmpty(eventId))
				{
					query.Add("event", this.eventId);
				}

                if(!String.IsNullOrEmpty(segment))
                {
                    query.Add("segment", segment);
                }

				// A null limit leaves the parameter out entirely.
				if (this.limit.HasValue)
				{
					query.Add("limit", this.limit.Value.ToString());
				}

			    // prev is always sent, written here as lowercase "true" or "false".
			    query.Add("prev", this.prev ? "true" : "false");

                return query;
            }
        }
	}

    /// <summary>
    /// Reads scores around one user from scores/{leaderboardId}/{userId}/nearby; count is always
    /// sent and is not range-checked here.
    /// </summary>
    public class GetNearbyLeaderboardScoresRequest : BaseRequestWithJWT<GetLeaderboardScoresResponse>
	{
        private readonly Guid leaderboardId;
		private readonly string eventId;
		private readonly string segment;
        private readonly Guid userId;
        private readonly int count;
		private readonly bool prev;

		public GetNearbyLeaderboardScoresRequest(Guid leaderboardId, Guid userId, string eventId, string segment, int count, string jwt, bool prev = false) : base(jwt)
        {
            this.leaderboardId = leaderboardId;
            this.userId = userId;
            this.eventId = eventId;
            this.segment = segment;
            this.count = count;
			this.prev = prev;
        }

        
        public override HTTPMethod Method { get {
                return HTTPMethod.GET;
            }
        }

        public override NameValueCollection Parameters { get {
				var query = new NameValueCollection();
				query.Add("count", this.count.ToString ());


                if (!String.IsNullOrEmpty(eventId))
				{
					query.Add("event", this.eventId);
				}

                if(!String.IsNullOrEmpty(segment))
                {
                    query.Add("segment", segment);
                }

				// bool.ToString yields "True" or "False" with a capital letter, unlike the
				// lowercase literal in GetLeaderboardScoresRequest.
				query.Add("prev", prev.ToString());
				return query;
            }
        }

		public override string Path { get {
				return "scores/" + this.leaderboardId + "/" + this.userId + "/nearby";
            } }
    }

	/// <summary>
	/// Posts the reference user's userId, rank, score and updatedAt as a
	/// LeaderboardGetUsersAboveBelow body to scores/{leaderboardId}/below, with count, filters and
	/// prev in the query.
	/// </summary>
	public class GetBelowLeaderboardScoresRequest : BaseRequestWithJWT<GetLeaderboardScoresResponse>
	{
		private readonly Guid leaderboardId;
		private readonly string eventId;
		private readonly string segment;
		private readonly LeaderboardGetUsersAboveBelow userData;
		private readonly int count;
		private readonly bool prev;

		public GetBelowLeaderboardScoresRequest(Guid leaderboardId, Guid userId, int rank, int score, DateTime updatedAt, string eventId, string segment, int count, string jwt, bool prev = false) : base(jwt)
		{
			this.leaderboardId = leaderboardId;
			// The body object is built once here, so the same rank, score and timestamp are sent
			// however often the request is serialized.
			this.userData = new LeaderboardGetUsersAboveBelow(userId, rank, score, updatedAt);
			this.eventId = eventId;
			this.segment = segment;
			this.count = count;
			this.prev = prev;
		}


		public override HTTPMethod Method { get {
				return HTTPMethod.POST;
			}
		}

		protected override object RequestData => userData;

		public override NameValueCollection Parameters { get {
				var query = new NameValueCollection();
				query.Add("count", this.count.ToString ());


				if (!String.IsNullOrEmpty(eventId))
				{
					query.Add("event", this.eventId);
				}

				if(!String.IsNullOrEmpty(segment))
				{
					query.Add("segment", segment);
				}

				query.Add("prev", prev.ToString());
				return query;
			}
		}

		public override string Path { get {
				return "scores/" + this.leaderboardId + "/below";
			} }
	}

	/// <summary>
	/// Mirrors GetBelowLeaderboardScoresRequest but targets scores/{leaderboardId}/above, with the
	/// same body, query and POST method.
	/// </summary>
	public class GetAboveLeaderboardScoresRequest : BaseRequestWithJWT<GetLeaderboardScoresResponse>
    {
        private readonly Guid leaderboardId;
        private readonly LeaderboardGetUsersAboveBelow userData;

		private readonly string eventId;
        private readonly string segment;
        private readonly int count;
		private readonly bool prev;

		public GetAboveLeaderboardScoresRequest(Guid leaderboardId, Guid userId, int rank, int score, DateTime updatedAt, string eventId, string segment, int count, string jwt, bool prev = false) : base(jwt)
		{
			this.leaderboardId = leaderboardId;
			this.userData = new LeaderboardGetUsersAboveBelow(userId, rank, score, updatedAt);
			this.eventId = eventId;
			this.segment = segment;
			this.count = count;
			this.prev = prev;
		}

		public override HTTPMethod Method { get {
				return HTTPMethod.POST;
			}
		}

		protected override object RequestData => userData;

		public override NameValueCollection Parameters { get {
				var query = new NameValueCollection();
				query.Add("count", this.count.ToString ());


				if (!String.IsNullOrEmpty(eventId))
				{
					query.Add("event", this.eventId);
				}

				if(!String.IsNullOrEmpty(segment))
				{
					query.Add("segment", segment);
				}

				query.Add("prev", prev.ToString());
				return query;
			}
		}

		public override string Path { get {
				return "scores/" + this.leaderboardId + "/above";
			} }
    }

	/// <summary>
	/// Reads the scores of a given set of users from scores/{leaderboardId}/friends with GET.
	/// </summary>
	public class GetFriendsLeaderboardScoresRequest : BaseRequestWithJWT<GetLeaderboardScoresResponse>
    {
        public GetFriendsLeaderboardScoresRequest(Guid leaderboardId, string eventId, string segment, List<Guid> fingerprintIds, string jwt, bool prev = false) : base(jwt)
        {
            this.leaderboardId = leaderboardId;
            this.eventId = eventId;
            this.segment = segment;
            this.fingerprintIds = fingerprintIds;
			this.prev = prev;
        }

        private readonly Guid leaderboardId;
        private readonly string eventId;
        private readonly string segment;
        private readonly List<Guid> fingerprintIds;
		private readonly bool prev;

		public override HTTPMethod Method { get { return HTTPMethod.GET; } }

		public override NameValueCollection Parameters { get {
				var query = new NameValueCollection();
				// The ids go to Tools.StringUtils.Join with a comma separator to form one "ids"
				// value; the list is read on every access of Parameters and is not copied at
				// construction.
				query.Add("ids", Tools.StringUtils.Join(",", fingerprintIds));


				if (!String.IsNullOrEmpty(eventId))
				{
					query.Add("event", this.eventId);
				}

				if(!String.IsNullOrEmpty(segment))
				{
					query.Add("segment", segment);
				}

				query.Add("prev", prev.ToString());
				return query;
			}
		}


		public override string Path { get { return "scores/" + this.leaderboardId + "/friends"; } }
    }

	/// <summary>
	/// Reads one user's entry from scores/{leaderboardId}/{fingerprintId}; the response model is
	/// LeaderboardUserData rather than a score list.
	/// </summary>
	public class GetSingleUserLeaderboardScoreRequest : BaseRequestWithJWT<LeaderboardUserData>
    {
        public GetSingleUserLeaderboardScoreRequest(Guid leaderboardId, string eventId, string segment, Guid fingerprintId, string jwt, bool prev = false) : base(jwt)
	    {
		    this.leaderboardId = leaderboardId;
		    this.eventId = eventId;
		    this.segment = segment;
		    this.fingerprintId = fingerprintId;
			this.prev = prev;
	    }

	    private readonly Guid leaderboardId;
	    private readonly string eventId;
	    private readonly string segment;
	    private readonly Guid fingerprintId;
		private readonly bool prev;

		public override HTTPMethod Method { get { return HTTPMethod.GET; } }

		public override string Path { get { return "scores/" + this.leaderboardId + "/" + this.fingerprintId; } }

		public override NameValueCollection Parameters { get {
				var query = new NameValueCollection();

				if (!String.IsNullOrEmpty(eventId))
				{
					query.Add("event", this.eventId);
				}

				if(!String.IsNullOrEmpty(segment))
				{
					query.Add("segment", segment);
				}

				// prev is always sent, as "True" or "False".
				query.Add("prev", prev.ToString());

				return query;

			}
		}

    }

}
