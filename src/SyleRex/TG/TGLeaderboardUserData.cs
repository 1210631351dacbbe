using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core.Model.Responses.Clerk;

namespace SyleRex.TG
{
    public class TGLeaderboardUserData<T>
    {
        public readonly string Chunk;
        /// <summary>
        /// The IdentityId of the matched suffix. Depending on privacy settings, this may be different from the Identity Id of the caller.
        /// </summary>
        public readonly Guid IdentityId;
        /// <summary>
        /// Rank of user
        /// </summary>
        public readonly int Rank;
        /// <summary>
        /// Score of user
        /// </summary>
        public readonly int Score;
        public readonly DateTime UpdatedAt;

        [CanBeNull]
        public readonly T UserData;

        public TGLeaderboardUserData(LeaderboardUserData data)
        {
            Chunk = data.Chunk;
            IdentityId = data.IdentityId;
            Rank = data.Rank;
            Score = data.Score;
            // UpdatedAt is filled from the response's CreatedAt value.
            UpdatedAt = data.CreatedAt;

            // UserData stays default(T) when absent. The JObject round trip needs UserData to
            // serialize as a JSON object; JObject.FromObject throws for primitives or arrays.
            if (data.UserData != null)
                UserData = JObject.FromObject(data.UserData).ToObject<T>();
        }
    }

    public class TGLeaderboardUsersResponse<T>
    {
        public TGLeaderboardUserData<T> KeyUser;
        /// <summary>
        /// Starts as an empty list, so the parameterless constructor yields no key user and no
        /// others.
        /// </summary>
        public List<TGLeaderboardUserData<T>> Others = new List<TGLeaderboardUserData<T>>();

        public TGLeaderboardUsersResponse() { }

        public TGLeaderboardUsersResponse(GetLeaderboardScoresResponse response)
        {
            // KeyUser remains null when the response has no key user.
            if (response.KeyUser != null)
                KeyUser = new TGLeaderboardUserData<T>(response.KeyUser);
            foreach (var userData in response.Others)
            {
                Others.Add(new TGLeaderboardUserData<T>(userData));
            }
        }

    }
}
