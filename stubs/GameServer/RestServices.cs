// Stands in for the game's server: the REST services of the SDK (Fingerprint, Vault, Vortex, Clerk, Sonar).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        private Reply Rest(string method, string[] parts, NameValueCollection query, JToken body, string authorization)
        {
            switch (parts[0])
            {
                case "info":
                    return Ok(new JObject
                    {
                        ["health"] = new JArray(new JObject { ["name"] = "stand-in", ["healthy"] = true, ["message"] = "ok" }),
                        ["version"] = new JObject { ["version"] = "1", ["build"] = "stand-in" },
                        ["timestamp"] = Now()
                    });
                case "identities":
                    return Identities(method, parts, query, body, authorization);
            }

            var caller = Bearer(authorization);
            if (caller == null)
            {
                return new[] { "vaults", "events", "traits", "scores", "notifications" }.Contains(parts[0])
                    ? Fail(401, InvalidToken, "InvalidToken", "The access token is missing, expired or not issued here.")
                    : null;
            }
            switch (parts[0])
            {
                case "vaults":
                    return method == "POST" ? Vaults(caller, parts, (JObject)body) : null;
                case "events" when method == "POST" && parts.Length == 1:
                    // Only a count of the events is kept; the request body is neither read nor
                    // stored.
                    caller.AnalyticsEvents++;
                    return Ok(new JObject { ["id"] = Guid.NewGuid().ToString() });
                case "traits" when method == "POST" && parts.Length == 1:
                    foreach (var trait in body["data"]?["traits"] ?? new JArray())
                    {
                        caller.Traits[(string)trait["name"]] = trait["value"];
                    }
                    Changed();
                    return Ok(new JObject { ["id"] = Guid.NewGuid().ToString() });
                case "scores":
                    return parts.Length > 1 && Guid.TryParse(parts[1], out var board) ? Scores(caller, method, parts, board, query, body) : null;
                case "notifications":
                    return Notifications(method, parts, body);
            }
            return null;
        }

        #region Fingerprint

        private Reply Identities(string method, string[] parts, NameValueCollection query, JToken body, string authorization)
        {
            if (method == "POST" && parts.Length == 1)
            {
                // A new sign-in makes a new player; a known one (the same device) gives that player back.
                var secondaryId = (JObject)body["data"];
                var player = state.FindBySecondaryId((string)secondaryId["id"]);
                if (player == null)
                {
                    var now = DateTime.UtcNow;
                    player = new Player { Id = Guid.NewGuid(), App = (Guid)body["applicationId"], Key = Guid.NewGuid().ToString("N"), CreatedAt = now, FirstLoginAt = now };
                    player.SecondaryIds.Add(secondaryId);
                    state.Players[player.Id] = player;
                    Log("GameServer: new player " + player.Id + " for " + secondaryId["id"]);
                }
                SignIn(player);
                return Ok(FullIdentity(player), Token(player));
            }
            if (method == "POST" && parts.Length == 2 && parts[1] == "map")
            {
                var found = new JObject();
                foreach (var secondaryId in body["data"])
                {
                    var player = state.FindBySecondaryId((string)secondaryId["id"]);
                    if (player != null)
                    {
                        found[(string)secondaryId["id"]] = Identity(player);
                    }
                }
                return Ok(found);
            }
            if (method == "POST" && parts.Length == 2 && parts[1] == "secondary")
            {
                var player = state.FindBySecondaryId(query["id"]);
                return player == null ? Fail(404, NotFound, "IdentityNotFound", "No player has signed in with " + query["id"]) : SignIn(player);
            }
            if (parts.Length < 2 || !Guid.TryParse(parts[1], out var id))
            {
                return null;
            }
            if (method == "POST" && parts.Length == 2 && authorization != null && authorization.StartsWith("Signature ", StringComparison.Ordinal))
            {
                return state.Players.TryGetValue(id, out var player) ? SignIn(player) : Fail(404, NotFound, "InconsistentPrimaryRead", "No player " + id);
            }

            var caller = Bearer(authorization);
            if (caller == null)
            {
                return Fail(401, InvalidToken, "InvalidToken", "The access token is missing, expired or not issued here.");
            }
            if (caller.Id != id)
            {
                return Fail(403, PermissionDenied, "PermissionDenied", "A player reads and changes only their own identity.");
            }
            if (method == "POST" && parts.Length == 2)
            {
                return Ok(FullIdentity(caller));
            }
            if (method == "POST" && parts.Length == 3 && parts[2] == "bind")
            {
                var secondaryId = (JObject)body["data"];
                var holder = state.FindBySecondaryId((string)secondaryId["id"]);
                if (holder != null && holder != caller)
                {
                    return Fail(409, PermissionDenied, "AliasTaken", secondaryId["id"] + " is linked to another player.");
                }
                if (holder == null)
                {
                    caller.SecondaryIds.Add(secondaryId);
                    Changed();
                }
                return Ok(FullIdentity(caller));
            }
            if (parts.Length == 3 && parts[2] == "contexts")
            {
                var key = query["id"];
                if (method == "GET")
                {
                    return caller.Contexts.TryGetValue(key, out var context) ? Ok(context) : Fail(404, NotFound, "VendorUserDataKeyNotFound", "No data under " + key);
                }
                if (method == "PUT")
                {
                    caller.Contexts[key] = new JObject { ["data"] = body["data"], ["updatedAt"] = DateTime.UtcNow };
                    Changed();
                    return Ok(Identity(caller));
                }
            }
            return null;
        }

        private Reply SignIn(Player player)
        {
            player.LastLoginAt = DateTime.UtcNow;
            Changed();
            return Ok(Identity(player), Token(player));
        }

        private static JObject Identity(Player player) => new JObject
        {
            ["id"] = player.Id,
            ["createdAt"] = player.CreatedAt,
            ["createdByApp"] = player.App,
            ["apps"] = new JArray(new JObject { ["appId"] = player.App, ["firstLoginAt"] = player.FirstLoginAt, ["lastLoginAt"] = player.LastLoginAt }),
            ["data"] = new JObject { ["secondaryIds"] = new JArray(player.SecondaryIds), ["contexts"] = JObject.FromObject(player.Contexts) }
        };

        private static JObject FullIdentity(Player player) => new JObject
        {
            ["identity"] = Identity(player),
            ["keys"] = new JObject { [player.Id.ToString()] = player.Key },
            ["fbConnected"] = player.SecondaryIds.Any(id => ((string)id["id"]).StartsWith("facebook:", StringComparison.Ordinal)),
            ["emailConnected"] = player.SecondaryIds.Any(id => ((string)id["id"]).StartsWith("email:", StringComparison.Ordinal))
        };

        #endregion

        #region Vault

        private Reply Vaults(Player caller, string[] parts, JObject body)
        {
            if (parts.Length == 3 && parts[2] == "get" && (parts[1] == "composite" || parts[1] == "public"))
            {
                var ids = new[] { (Guid)body["id"] }.Concat(body["additionalIdentifiers"]?.Select(id => (Guid)id) ?? Enumerable.Empty<Guid>());
                var vaults = new JObject();
                foreach (var id in ids)
                {
                    if (state.Players.TryGetValue(id, out var player) && player.Vault != null)
                    {
                        vaults[id.ToString()] = parts[1] == "public"
                            ? player.Vault["$public"] ?? new JObject()
                            : new JObject { ["data"] = player.Vault, ["payments"] = player.VaultPayments, ["version"] = player.VaultVersion };
                    }
                }
                return Ok(vaults);
            }
            if (parts.Length == 3 && parts[2] == "composite" && Guid.TryParse(parts[1], out var owner))
            {
                return owner == caller.Id ? Update(caller, body) : Fail(403, PermissionDenied, "PermissionDenied", "A player writes only their own vault.");
            }
            if (parts.Length == 2 && parts[1] == "merge")
            {
                // The client sends the merged save; the sources stay as they are.
                return (Guid)body["destination"] == caller.Id ? Update(caller, (JObject)body["composite"]) : Fail(403, PermissionDenied, "PermissionDenied", "A player merges only into their own vault.");
            }
            return null;
        }

        /// <summary>
        /// Puts and deletes keys of the save and the payments, when the writer saw the vault's
        /// current version; the vault then gets a new version.
        /// </summary>
        private Reply Update(Player player, JObject update)
        {
            var expected = (Guid?)update["expectedVersion"] ?? Guid.Empty;
            if (expected != player.VaultVersion)
            {
                return Fail(409, InvalidVersion, "InvalidVaultVersion", "Expected version " + expected + ", the vault is at " + player.VaultVersion);
            }
            var vault = player.Vault ?? new JObject();
            Apply(vault, update["put"]?["data"], update["delete"]?["data"]);
            Apply(player.VaultPayments, update["put"]?["payments"], update["delete"]?["payments"]);
            player.Vault = vault;
            player.VaultVersion = Guid.NewGuid();
            Changed();
            return Ok(new JObject { ["newVersion"] = player.VaultVersion });
        }

        private static void Apply(JObject target, JToken put, JToken delete)
        {
            foreach (var pair in put as JObject ?? new JObject())
            {
                target[pair.Key] = pair.Value;
            }
            foreach (var key in delete ?? new JArray())
            {
                target.Remove((string)key);
            }
        }

        #endregion

        #region Clerk

        /// <summary>
        /// A board per leaderboard, event and segment, ranked by score (earlier first on a tie).
        /// Only the running period is kept, so the previous one ("prev") reads empty.
        /// </summary>
        private Reply Scores(Player caller, string method, string[] parts, Guid board, NameValueCollection query, JToken body)
        {
            var key = board + "/" + query["event"] + "/" + query["segment"];
            if (!state.Boards.TryGetValue(key, out var entries))
            {
                entries = state.Boards[key] = new List<Score>();
            }
            if (string.Equals(query["prev"], "true", StringComparison.OrdinalIgnoreCase))
            {
                entries = new List<Score>();
            }
            var mine = entries.Find(score => score.IdentityId == caller.Id);

            if (method == "POST" && parts.Length == 2)
            {
                if (mine == null)
                {
                    entries.Add(mine = new Score { IdentityId = caller.Id, CreatedAt = DateTime.UtcNow });
                }
                mine.Value = int.Parse(query["score"]);
                mine.UpdatedAt = DateTime.UtcNow;
                mine.UserData = body as JObject ?? mine.UserData;
                Changed();
                return Ok(Entry(Ranked(entries), mine));
            }
            if (method == "POST" && parts.Length == 3 && parts[2] == "meta")
            {
                if (mine == null)
                {
                    return Fail(404, NotFound, "ScoreNotFound", "No score on this board yet.");
                }
                mine.UserData = body as JObject;
                Changed();
                return Ok(Entry(Ranked(entries), mine));
            }

            var ranked = Ranked(entries);
            var count = int.TryParse(query["count"], out var asked) ? asked : 10;
            if (method == "GET" && parts.Length == 2)
            {
                return Ok(Page(ranked, mine, ranked.Take(int.TryParse(query["limit"], out var limit) ? limit : 100)));
            }
            if (method == "GET" && parts.Length == 3 && parts[2] == "friends")
            {
                var ids = (query["ids"] ?? string.Empty).Split(',');
                return Ok(Page(ranked, mine, ranked.Where(score => ids.Contains(score.IdentityId.ToString()))));
            }
            if (method == "POST" && parts.Length == 3 && (parts[2] == "above" || parts[2] == "below"))
            {
                var index = ranked.FindIndex(score => score.IdentityId == (Guid)body["identityId"]);
                var page = index < 0 ? Enumerable.Empty<Score>() : parts[2] == "above" ? ranked.Take(index).TakeLast(count) : ranked.Skip(index + 1).Take(count);
                return Ok(Page(ranked, index < 0 ? null : ranked[index], page));
            }
            if (method == "GET" && parts.Length >= 3 && Guid.TryParse(parts[2], out var user))
            {
                var index = ranked.FindIndex(score => score.IdentityId == user);
                if (parts.Length == 4 && parts[3] == "nearby")
                {
                    return index < 0 ? Fail(404, NotFound, "ScoreNotFound", "No score of " + user + " on this board.") : Ok(Page(ranked, ranked[index], ranked.Skip(Math.Max(0, index - count / 2)).Take(count)));
                }
                if (parts.Length == 3)
                {
                    return index < 0 ? Fail(404, NotFound, "ScoreNotFound", "No score of " + user + " on this board.") : Ok(Entry(ranked, ranked[index]));
                }
            }
            return null;
        }

        private static List<Score> Ranked(List<Score> entries) => entries.OrderByDescending(score => score.Value).ThenBy(score => score.UpdatedAt).ToList();

        private static JObject Entry(List<Score> ranked, Score score) => new JObject
        {
            ["identityId"] = score.IdentityId,
            ["rank"] = ranked.IndexOf(score) + 1,
            ["score"] = score.Value,
            ["createdAt"] = score.CreatedAt,
            ["userData"] = score.UserData
        };

        private static JObject Page(List<Score> ranked, Score keyUser, IEnumerable<Score> others) => new JObject
        {
            ["keyUser"] = keyUser == null ? null : Entry(ranked, keyUser),
            ["others"] = new JArray(others.Select(score => Entry(ranked, score)))
        };

        #endregion

        #region Sonar

        /// <summary>
        /// Notifications are kept as scheduled; nothing is pushed to a device.
        /// </summary>
        private Reply Notifications(string method, string[] parts, JToken body)
        {
            if (method == "POST" && parts.Length == 1)
            {
                var id = Guid.NewGuid().ToString();
                state.Notifications[id] = new JObject { ["id"] = id, ["status"] = "scheduled", ["data"] = body };
                Changed();
                return Ok(new JObject { ["id"] = id });
            }
            if (parts.Length != 2)
            {
                return null;
            }
            state.Notifications.TryGetValue(parts[1], out var notification);
            if (method == "GET")
            {
                return notification == null ? Fail(404, NotFound, "NotificationNotFound", "No notification " + parts[1]) : Ok(notification);
            }
            if (method == "DELETE")
            {
                if (notification != null)
                {
                    notification["status"] = "cancelled";
                    Changed();
                }
                return Ok(new JObject { ["id"] = parts[1], ["success"] = notification != null });
            }
            return null;
        }

        #endregion
    }
}
