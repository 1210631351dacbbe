using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Core.Model.Responses.Clerk
{
    /// <summary>
    /// One player's entry of a leaderboard.
    /// </summary>
    public class LeaderboardUserData : ModelBase
    {
        [JsonProperty("chunk")] public string Chunk;
        [JsonProperty("identityId")] public Guid IdentityId;
        [JsonProperty("rank")] public int Rank;
        [JsonProperty("score")] public int Score;
        [JsonProperty("createdAt")] public DateTime CreatedAt;
        [JsonProperty("userData")] public JObject UserData;
    }

    /// <summary>
    /// A page of a leaderboard: the entry asked about (when there is one) and the others.
    /// </summary>
    public class GetLeaderboardScoresResponse : ModelBase
    {
        [JsonProperty("keyUser")] public LeaderboardUserData KeyUser;
        [JsonProperty("others")] public List<LeaderboardUserData> Others = new List<LeaderboardUserData>();
    }
}

namespace SyleRex.TG.Core.Model.Requests.Clerk
{
    using SyleRex.TG.Core.Model.Responses.Clerk;

    /// <summary>
    /// The player's entry after a score or meta update.
    /// </summary>
    public class UpdateLeaderboardScoreResponse : LeaderboardUserData
    {
    }

    /// <summary>
    /// The entry around which a page above or below is read.
    /// </summary>
    public class LeaderboardGetUsersAboveBelow : ModelBase
    {
        [JsonProperty("identityId")] public Guid IdentityId;
        [JsonProperty("rank")] public int Rank;
        [JsonProperty("score")] public int Score;
        [JsonProperty("updatedAt")] public DateTime UpdatedAt;

        public LeaderboardGetUsersAboveBelow(Guid identityId, int rank, int score, DateTime updatedAt)
        {
            IdentityId = identityId;
            Rank = rank;
            Score = score;
            UpdatedAt = updatedAt;
        }
    }
}

namespace SyleRex.TG.Core.Model.Responses.Sonar
{
    public class CreateNotificationResponse : ModelBase
    {
        [JsonProperty("id")] public string Id;
    }

    public class RetrievedNotificationResponse : ModelBase
    {
        [JsonProperty("id")] public string Id;
        [JsonProperty("status")] public string Status;
        [JsonProperty("data")] public JObject Data;
    }

    public class CancelNotificationResponse : ModelBase
    {
        [JsonProperty("id")] public string Id;
        [JsonProperty("success")] public bool Success;
    }
}
