// Stands in for the game's server: the players, saves, inventories, purchases, deliveries, leaderboards and notifications it keeps, written to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Everything the server remembers. It lives in memory and is written whole to one file after
    /// each change, so the next start finds the same players and saves.
    /// </summary>
    public class ServerState
    {
        /// <summary>
        /// Signs the access tokens the server hands out.
        /// </summary>
        public string TokenSecret = Guid.NewGuid().ToString("N");
        public Dictionary<Guid, Player> Players = new Dictionary<Guid, Player>();
        /// <summary>
        /// Board key (leaderboard, event, segment) -> entries.
        /// </summary>
        public Dictionary<string, List<Score>> Boards = new Dictionary<string, List<Score>>();
        public Dictionary<string, JObject> Notifications = new Dictionary<string, JObject>();

        [JsonIgnore] public string File;

        public static ServerState Load(string file)
        {
            var state = System.IO.File.Exists(file) ? JsonConvert.DeserializeObject<ServerState>(System.IO.File.ReadAllText(file), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new ServerState();
            state.File = file;
            return state;
        }

        public void Save()
        {
            var temporary = File + ".tmp";
            System.IO.File.WriteAllText(temporary, JsonConvert.SerializeObject(this, Formatting.Indented));
            System.IO.File.Move(temporary, File, true);
        }

        public Player FindBySecondaryId(string secondaryId) =>
            Players.Values.FirstOrDefault(player => player.SecondaryIds.Any(id => (string)id["id"] == secondaryId));
    }

    public class Player
    {
        public Guid Id;
        public Guid App;
        /// <summary>
        /// Signs the player's requests to the services that check a signature.
        /// </summary>
        public string Key;
        public DateTime CreatedAt, FirstLoginAt, LastLoginAt;
        /// <summary>
        /// The linked sign-ins: {"id": "type:id", "data": {"meta": {...}}}.
        /// </summary>
        public List<JObject> SecondaryIds = new List<JObject>();
        /// <summary>
        /// Data a game keeps with the identity, by key: {"data": {...}, "updatedAt": ...}.
        /// </summary>
        public Dictionary<string, JObject> Contexts = new Dictionary<string, JObject>();
        /// <summary>
        /// The save: null until the first write.
        /// </summary>
        public JObject Vault;
        public JObject VaultPayments = new JObject();
        public Guid VaultVersion;
        /// <summary>
        /// Bucket name ("" for the primary one) -> its items.
        /// </summary>
        public Dictionary<string, ItemBucket> Buckets = new Dictionary<string, ItemBucket>();
        public Dictionary<string, JToken> Traits = new Dictionary<string, JToken>();
        public int AnalyticsEvents;
        /// <summary>
        /// The billing transactions taken for a purchase, each once.
        /// </summary>
        public List<string> Transactions = new List<string>();
        /// <summary>
        /// The units the packages bought deliver, each due at its time until it is collected.
        /// </summary>
        public List<DueUnit> Deliveries = new List<DueUnit>();
    }

    public class DueUnit
    {
        public string Package;
        /// <summary>
        /// The package's delivery this unit is of; one that does not cumulate keeps only its latest due unit.
        /// </summary>
        public int Line;
        public bool Cumulate;
        public DateTime When;
        /// <summary>
        /// "app:item".
        /// </summary>
        public string Item;
        public int Amount;
    }

    public class ItemBucket
    {
        public Guid Version = Guid.NewGuid();
        /// <summary>
        /// "app:item" -> amount.
        /// </summary>
        public Dictionary<string, int> Items = new Dictionary<string, int>();
    }

    public class Score
    {
        public Guid IdentityId;
        public int Value;
        public DateTime CreatedAt, UpdatedAt;
        public JObject UserData;
    }
}
