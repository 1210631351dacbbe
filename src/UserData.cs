/*
 * Holds one player's saved profile as a single partial class. Cross-device fields such as level,
 * scores, stars, tales and sale counters sit beside per-device counters, which are kept in
 * AllDeviceContext and reached through Context for the running device. Several properties copy
 * every write into TGTraits.PlayerProfile. The starter-pack values only ever move upward, so
 * assigning an older copy cannot lower them. The nested types are the records stored in the lists
 * and dictionaries. The companion partial reads these fields when it merges another copy, packs
 * per-day counts into the fixed arrays and derives activity traits.
 */
using UnityEngine;
using System.Collections.Generic;
using SharedCore;
using SyleRex.TG;
using System;
using static FacebookAssistant;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static TalesManager;
using System.Linq;
using ChallengeSystem;
using System.Diagnostics.CodeAnalysis;
using static LimitedTimeEventAssistant;
using JsonConverter = Newtonsoft.Json.JsonConverter;

/// <summary>
/// Note!!!.  Names of variables need to match vault key names and converters/Writers!!!
/// </summary>
[Serializable]
public partial class UserData : IPlayerProfile
{
    [VaultDontSave]
    public List<string> SendLivesExcludeList;

    [VaultDontSave]
    public List<string> LiveRequestExcludeList;

    /// <summary>
    /// Sets both the slot count of each ContextVault per-day array and the age in whole days at
    /// which PruneDatesFromPlayedPerDay drops a date, so a pruned window fits the array.
    /// </summary>
    public const int MAX_DAYS_PLAYED = 30;

    // This is only updated if the profile is cleanly merged, loaded, or has
    // been in a session of > 30s. We manually track post30dayscount and update
    // it in the profile otherwise, so this is an underestimate of total days
    // played.
    public int Post30DaysPlayedTotal;

    /// <summary>
    /// In-memory map of games per local calendar day. IncrementGamesPlayed creates it when null and
    /// packs it into Context.GamesPlayedPerDay. RestoreExistingPlayedPerDayFromVault rebuilds it
    /// from that array, zero-count days included.
    /// </summary>
    [VaultDontSave]
    public Dictionary<DateTime, int> GamesPlayedPerDayInfo;

    /// <summary>
    /// Same shape as GamesPlayedPerDayInfo, but it counts sessions, one per new session start, and
    /// it is the source of the days-played figures.
    /// </summary>
    [VaultDontSave]
    public Dictionary<DateTime, int> SessionsPerDayInfo;

    /// <summary>
    /// These are sessions started within the current cherry tree period, and how many games were in those sessions
    /// </summary>
    [VaultDontSave]
    public Dictionary<DateTime, int> GamesPerSessionInfo;

    [VaultDontSave]
    public double _payerModelScore;
    /// <summary>
    /// The setter copies each value into TGTraits.PlayerProfile.PayerModelScore, so assigning here
    /// is how CalculateAdEligible publishes the score; writing _payerModelScore directly skips that
    /// copy.
    /// </summary>
    [VaultDontSave]
    [JsonIgnore]
    public double PayerModelScore
    {
        get
        {
            return _payerModelScore;
        }
        set
        {
            _payerModelScore = value;
            TGTraits.PlayerProfile.PayerModelScore = PayerModelScore;
        }
    }

    [VaultDontSave]
    public bool _starterPackPaid;
    /// <summary>
    /// One-way latch: assigning false after true keeps true. A true value also latches
    /// StarterPackPaid_Player, never the reverse, and then the trait receives the latched value.
    /// MergeAllDeviceContextValues relies on this when it assigns the remote values straight in.
    /// </summary>
    [VaultDontSave]
    [JsonIgnore]
    public bool StarterPackPaid
    {
        get
        {
            return _starterPackPaid;
        }
        set
        {
            _starterPackPaid = value || _starterPackPaid;
            StarterPackPaid_Player = _starterPackPaid || StarterPackPaid_Player;
            TGTraits.PlayerProfile.StarterPackPaid = StarterPackPaid;
        }
    }

    /// <summary>
    /// Backing field of StarterPackPaid_Player; writing it directly bypasses both the latch and the
    /// trait update.
    /// </summary>
    public bool _starterPackPaid_Player;
    /// <summary>
    /// Same latch as StarterPackPaid, but it updates only its own trait, so setting it alone leaves
    /// StarterPackPaid as it was.
    /// </summary>
    [VaultDontSave]
    [JsonIgnore]
    public bool StarterPackPaid_Player
    {
        get
        {
            return _starterPackPaid_Player;
        }
        set
        {
            _starterPackPaid_Player = value || _starterPackPaid_Player;
            TGTraits.PlayerProfile.StarterPackPaid_Player = StarterPackPaid_Player;
        }
    }

    [VaultDontSave]
    public double _starterPackPaidAmount;
    /// <summary>
    /// Keeps the largest amount ever assigned: with 4.99 stored, assigning 0 leaves 4.99 and
    /// assigning 9.99 stores 9.99. The player amount is then raised to at least this value through
    /// its own max setter, and the trait gets the result.
    /// </summary>
    [VaultDontSave]
    [JsonIgnore]
    public double StarterPackPaidAmount
    {
        get
        {
            return _starterPackPaidAmount;
        }
        set
        {
            _starterPackPaidAmount = MathExtensions.Max(value, _starterPackPaidAmount);
            StarterPackPaidAmount_Player = MathExtensions.Max(StarterPackPaidAmount_Player, _starterPackPaidAmount);
            TGTraits.PlayerProfile.StarterPackPaidAmount = StarterPackPaidAmount;
        }
    }

    public double _starterPackPaidAmount_Player;
    /// <summary>
    /// Also max-only, but it does not feed back, so raising it leaves StarterPackPaidAmount
    /// unchanged.
    /// </summary>
    [VaultDontSave]
    [JsonIgnore]
    public double StarterPackPaidAmount_Player
    {
        get
        {
            return _starterPackPaidAmount_Player;
        }
        set
        {
            _starterPackPaidAmount_Player = MathExtensions.Max(value, _starterPackPaidAmount_Player);
            TGTraits.PlayerProfile.StarterPackPaidAmount_Player = StarterPackPaidAmount_Player;
        }
    }

    /// <summary>
    /// Per-device counters keyed by TGApi.DeviceId. Merge adopts other devices' entries from the
    /// remote copy, and MergeAllDeviceContextValues sums or compares across every entry.
    /// </summary>
    [VaultExpandDictionary]
    public Dictionary<string, ContextVault> AllDeviceContext = new Dictionary<string, ContextVault>();

    /// <summary>
    /// On first access the getter creates and stores an empty ContextVault for the current device,
    /// so even a read can add a key to AllDeviceContext.
    /// </summary>
    [VaultDontSave]
    [JsonIgnore]
    public ContextVault Context
    {
        get
        {
            if (!AllDeviceContext.ContainsKey(TGApi.DeviceId))
            {
                AllDeviceContext[TGApi.DeviceId] = new ContextVault();
            }
            return AllDeviceContext[TGApi.DeviceId];
        }
    }

    [VaultDontSave]
    public int GameRequestsSeen;

    /// <summary>
    /// Merge copies this value from the remote copy and credits the cherry balance with the gap
    /// above CherriesCompensatedLocal. It then raises the local counter so the same amount is not
    /// paid twice: a remote 50 with 20 already paid adds 30.
    /// </summary>
    public int CherriesToCompensate;
    [VaultDontSave]
    public int CherriesCompensatedLocal;

    [VaultDontSave]
    public List<FacebookAssistant.Request> cachedRequests = new List<FacebookAssistant.Request>();

    /// <summary>
    /// Messenger event names. RemoveCachedRequest broadcasts OnCachedRequestRemoved only when an
    /// entry was actually removed.
    /// </summary>
    public const string OnCachedRequestsAdded = "UserData.OnCachedRequestsAdded";
    public const string OnCachedRequestRemoved = "UserData.OnCachedRequestRemoved";

    [VaultDontSave]
    public HashSet<string> seenRequests = new HashSet<string>();

    /// <summary>
    /// Merge does not compare this itself; it passes the remote value to
    /// LeaguesAssistant.MergeLeagueData.
    /// </summary>
    public int CurrentLeagueId;

    /// <summary>
    /// Scores per event id, read and written through GetEventScores, GetEventLevelScore and
    /// SetEventScore.
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, List<Score>> eventScores = new Dictionary<int, List<Score>>();
    /// <summary>
    /// Per-event star lists indexed by level minus one; SetEventStarCount grows them with zeros on
    /// demand.
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, List<int>> eventStars = new Dictionary<int, List<int>>();

    /// <summary>
    /// Counters that one device writes for itself. GamesPlayedPerDay and SessionsPerDay hold
    /// MAX_DAYS_PLAYED consecutive days, where slot i is the matching start date plus i days. A
    /// start of DateTime.MinValue means nothing has been written yet.
    /// </summary>
    public class ContextVault
    {
        public DateTime DaysAtHighestLevelStart;
        public DateTime LastLevelPlayedTimestamp;
        public int TotalGamesPlayed_Player;
        public bool AtEndOfContent_Player;
        public int LastLevelPlayed_Player;
        public int GamesAtHighestLevel_Player;
        public DateTime EndOfContentReachedDate_Player;
        public int DaysAtHighestLevel_Player;
        public int PGBMagicWandUseCount_Player;
        public int PGBArrowVolleyUseCount_Player;
        public int PGB3MovesUseCount_Player;
        public int IGBSuperCharmStarUseCount_Player;
        public int IGBCharmBombUseCount_Player;
        public int IGBSuperVolleyUseCount_Player;
        public int IGBArrowUseCount_Player;
        public int SessionsPlayedD3_Player;
        public int TotalSessionsPlayed_Player;
        public DateTime LastSessionStartAt;
        /// <summary>
        /// Set to UTC now by every IncrementSessionsPlayedPerDay call; the merge takes the latest
        /// value among the other devices only.
        /// </summary>
        public DateTime? LastActiveAt_Player;
        public long FirstLevelFailed_Player;
        /// <summary>
        /// MergeLevelFailsData compares this number between devices to decide whose
        /// HighestLevelFails_Player wins. When the numbers differ, the two values are copied
        /// together.
        /// </summary>
        public long lastLevelFailedNumber;
        public long HighestLevelFails_Player;
        public int HighestLevel_Player;
        public DateTime GamesPlayedPerDayStart = DateTime.MinValue;
        public int[] GamesPlayedPerDay = new int[MAX_DAYS_PLAYED];
        public DateTime SessionPerDayStart = DateTime.MinValue;
        public int[] SessionsPerDay = new int[MAX_DAYS_PLAYED];
        public string InstallNetwork = string.Empty;
        public string InstallCampaign = string.Empty;
        public string InstallCreative = string.Empty;
    }

    [Serializable]
    public class Facebook
    {
        public string facebook_uid;
        public string facebook_name;
        public string facebook_first_name;
        public string facebook_last_name;
        public string facebook_uid_first;
    }

    /// <summary>
    /// Stored with the short keys l and s. PublicScoresConverter writes the top-level score list
    /// differently, as bare score values.
    /// </summary>
    [Serializable]
    public class Score
    {
        [JsonProperty(PropertyName = "l")]
        public int level;
        [JsonProperty(PropertyName = "s")]
        public int score;
    }

    [Serializable]
    public class Items
    {
        [VaultExpandArray(1)]
        public List<Item> permanent = new List<Item>();
        [VaultExpandArray(1)]
        public List<Item> depletable = new List<Item>();
    }

    [Serializable]
    public class Item
    {
        public string name;
        public int quantity;
    }

    /// <summary>
    /// Merge matches quests by id and replaces every field except id when the remote current_count
    /// is higher.
    /// </summary>
    [Serializable]
    public class Quest
    {
        public int id;
        public int type;
        public int current_count;
        public int creation_date;
        public int seen;
        public int special_data;
        public int isNew;
    }

    public class ChallengeEventProgressData
    {
        public bool IsFinished;

        /// <summary>
        /// Last known target collected count, to display and also resolve reward dialog when event result is not available
        /// </summary>
        public int TargetCollected;

        /// <summary>
        /// Used by the CA Event meter UI.  The UI will progress the value until it equals the server authoratative version to show
        /// the number going up at the end of the level
        /// </summary>
        public int TargetCollectedVisual;
    }

    /// <summary>
    /// Merge combines two copies per event: DidEnterTournament and IsFinished are or-ed, Score and
    /// LastPassedLevelNum take the larger value, and all other fields keep the local values.
    /// </summary>
    public class LeaderboardEventProgressData
    {
        public bool DidEnterTournament;
        [VaultDontSave]
        public bool AnnouncementSeen;

        public bool IsFinished;
        public int Score;
        public int LastPassedLevelNum;
        /// <summary>
        /// This is only known after the event is finished and points processed.  
        /// If null, League is undetermined or being processed.
        /// </summary>
        public int? LeagueChange;
        public int CachedLeagueId;

        /// <summary>
        /// Adding (and cache serving) just in case the event is concluding after pack has expired.  *We must always award rewards on time!
        /// </summary>
        [VaultDontSave]
        public List<RewardPack> CachedRewardPacks = new List<RewardPack>();

        /// <summary>
        /// Adding (and cache serving) just in case the event is concluding after rewards has expired.  *We must always award rewards on time!
        /// </summary>
        [VaultDontSave]
        public List<List<RewardData>> CachedRewards = new List<List<RewardData>>();

        public DateTime Start = DateTime.MinValue;
        public DateTime End = DateTime.MinValue;
    }

    [Serializable]
    public class Friend
    {
        public string name;
        public string facebook_uid;
        public List<Score> score = new List<Score>();

        /// <summary>
        /// Returns one past the highest level that has a score: scores on levels 3 and 7 give 8,
        /// and an empty list gives 1.
        /// </summary>
        public int GetLevel()
        {
            int level = 0;

            for (int i = 0; i < score.Count; i++)
            {
                if (score[i].level > level)
                {
                    level = score[i].level;
                }
            }

            return level + 1;
        }

        /// <summary>
        /// Returns the first matching entry's score, or 0 when none exists, so an unplayed level
        /// and a zero score look the same.
        /// </summary>
        public int GetScore(int level)
        {
            for (int i = 0; i < score.Count; i++)
            {
                if (score[i].level == level)
                {
                    return score[i].score;
                }
            }

            return 0;
        }
    }

    [Serializable]
    public class SceduledReward
    {
        public string Id;
        public List<RewardData> Rewards = new List<RewardData>();

        /// <summary>
        /// Replaces the initializer's empty list with the list passed in, which may be null.
        /// </summary>
        public SceduledReward(string id, List<RewardData> rewards)
        {
            Id = id;
            Rewards = rewards;
        }
    }

    [Serializable]
    public class DailyChallengeLevel
    {
        public int level;
    }

    [Serializable]
    public class LTLEClaimState
    {
        public int EventId;
        public int IsClaimed;
    }

    [Serializable]
    public class SELevel
    {
        public int side_game_id;
        public int current_level;
    }

    [Serializable]
    public class SEClaimState
    {
        public int side_game_id;
        public int is_claimed;
    }

    [Serializable]
    public class SEDialogState
    {
        public int side_game_id;
        public int is_displayed;
    }

    /// <summary>
    /// Broadcasts BonusLivesUpdatedEvent on every assignment, even when the value is unchanged;
    /// assigning bonus_lives_for_messenger directly sends nothing.
    /// </summary>
    public int BonusLivesForMessenger
    {
        get { return bonus_lives_for_messenger; }
        set
        {
            bonus_lives_for_messenger = value;
            SharedCore.Messenger.Broadcast(UserData.BonusLivesUpdatedEvent);
        }
    }

    public const string BonusLivesUpdatedEvent = "BonusLivesUpdated";

    [VaultDontSave]
    public string pn_enabled;
    [VaultDontSave]
    public string apn_token;
    [VaultDontSave]
    public int notification_dialogue_shown_count;
    [VaultDontSave]
    public int notification_dialogue_counter;

    [VaultDontSave]
    public bool SendLivesQuestCreated;

    [VaultDontSave]
    public bool is_3moves_tutorial_displayed;
    [VaultDontSave]
    public bool is_arrow_volley_tutorial_displayed;
    [VaultDontSave]
    public bool is_magic_wand_tutorial_displayed;
    [VaultDontSave]
    public bool is_arrow_tutorial_displayed;
    [VaultDontSave]
    public bool is_charm_bomb_tutorial_displayed;
    [VaultDontSave]
    public bool is_super_charm_star_tutorial_displayed;
    [VaultDontSave]
    public bool is_super_volley_tutorial_displayed;
    [VaultDontSave]
    public bool is_quest_tutorial_displayed;
    [VaultDontSave]
    public bool isChallengeTutorialSeen;
    public bool is_cherry_tree_tutorial_displayed;
    public bool is_cherry_shop_module_tutorial_displayed;
    public bool is_cherry_map_tutorial_displayed;
    public bool is_collection_map_tutorial_displayed;
    public bool is_collection_screen_tutorial_displayed;
    public bool is_level_up_screen_tutorial_displayed;
    public bool is_super_storm_ability_tutorial_displayed;
    public bool isFirstTryTutorialSeen;

    [VaultDontSave]
    public string sms_sent;
    [VaultDontSave]
    public int sms_share_counter;
    [VaultDontSave]
    public string sms_dialogue_shown_count;
    public string legacy_id;

    [VaultDontSave]
    public int version;

    [VaultDontSave]
    public int currency_balance;
    [VaultDontSave]
    public int cherry_balance;

    public string email;
    public string birthday;
    public string timezone;
    public string locale;

    public int last_session_at;
    public int unlocked_to;
    [VaultDontSave]
    public int LevelsLeftOnMainPath;
    /// <summary>
    /// Merge keeps the higher level. The merged value minus one is the number of star slots that
    /// CreateStarsMerge fills from data.
    /// </summary>
    public int current_level = 1;
    [VaultDontSave]
    public int lives = 5;
    [VaultDontSave]
    public DateTime UnlimitedLivesEndTime = DateTime.MinValue;
    [VaultDontSave]
    [Obsolete("Not used anymore")]
    public int next_life_in = -1;
    [VaultDontSave]
    public bool HaveSeenFBCallout;
    [VaultDontSave]
    public int GamesPlayed;
    [VaultDontSave]
    public int LastLevelPlayedId;
    [VaultDontSave]
    public int LastLevelPlayedVersion;
    /// <summary>
    /// The legacy fields use -1 for unset. The counts that feed traits, legacy_games_played and
    /// legacy_days_played, are clamped to 0 before use, and CalculateAdEligible treats a
    /// legacy_is_likely_payer of 0 as eligible.
    /// </summary>
    public long legacy_last_purchase_time = -1;
    public int legacy_is_new_install = -1;
    public int legacy_is_likely_payer = -1;
    public int legacy_days_played = -1; // Calculated off data ending in v2.1.9.  Only persisted for safety.  See comment on PostDaysPlayedTotal
    public int legacy_sessions_played = -1;
    public int legacy_games_played = -1;
    public int legacy_lives_min = -1;

    [VaultDontSave]
    public DateTime LastSessionStart = DateTime.MinValue;

    /// <summary>
    /// Feeds CalculateLikelihoodToPayRatio directly as one of the model inputs.
    /// </summary>
    [VaultDontSave]
    public int MinLivesDevice = 5;

    public int TotalSessionsPlayed;

    [VaultDontSave]
    public int TotalSessionsPlayedDevice;

    /// <summary>
    /// Per-device flag read and written through HasSentAppUpgradeEvent. Merge adds unknown devices
    /// and lets true overwrite, so a merge never turns a device back to false.
    /// </summary>
    public Dictionary<string, bool> DeviceAppUpgradeSent = new Dictionary<string, bool>();

    [VaultDontSave]
    public int PersistentSaleNotificationSaleShowCount;

    /// <summary>
    /// Merge combines this map per sale id by keeping the larger count.
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, int> SalePurchaseCountMap = new Dictionary<int, int>();
    [VaultDontSave]
    public Dictionary<Guid, int> IAPPurchaseCountMap = new Dictionary<Guid, int>();
    [VaultDontSave]
    public Dictionary<int, Dictionary<string, int>> SaleMultiProductPurchaseCountMap = new Dictionary<int, Dictionary<string, int>>();

    /// <summary>
    /// How many times this sale was displayed. Used for skinnable sales only.
    /// Reset upon sale window reset.
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, int> PersistentSaleShowCount = new Dictionary<int, int>();

    /// <summary>
    /// When the persistent sale was last shown. Used for skinnable sales only.
    /// </summary>
    [VaultDontSave]
    public DateTime PersistentSaleShowTime = DateTime.MinValue;

    /// <summary>
    /// When the persistent sale can show again. Reset upon sale window reset.
    /// <para> If the value is DateTime.MaxValue, the sale will never re-appear until its sale window has been reset</para>
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, DateTime> PersistentSaleCooldownExpiry = new NiceDictionary<int, DateTime>();

    /// <summary>
    /// When the persistent sale lockout expires, and the client can allow for more persistent sales
    /// </summary>
    [VaultDontSave]
    public DateTime PersistentSaleLockoutExpiryTime = DateTime.MinValue;

    /// <summary>
    /// When the last persistent sale notification was recorded
    /// </summary>
    [VaultDontSave]
    public DateTime PersistentSaleNotificationTime = DateTime.MinValue;

    /// <summary>
    /// Cached Persistent sales id that Player
    /// hasn't seen yet, but received a notification for.
    /// That sale will opened when player updated
    /// </summary>
    [VaultDontSave]
    public int PersistentSaleNotificationSaleId = -1;

    [VaultDontSave]
    public List<SkinnableSaleAssistant.TriggerSaleHistory> ActiveTriggerSales = new List<SkinnableSaleAssistant.TriggerSaleHistory>();

    [VaultDontSave]
    public List<SkinnableSaleAssistant.TriggerSaleHistory> TriggerSaleHistories = new List<SkinnableSaleAssistant.TriggerSaleHistory>();

    /// <summary>
    /// Merge takes entries missing locally from the remote copy as whole objects. It then runs
    /// LocalEvents.CleanLeaderboardData inside a catch.
    /// </summary>
    public Dictionary<int, LeaderboardEventProgressData> leaderboardEventProgress = new Dictionary<int, LeaderboardEventProgressData>();

    /// <summary>
    /// Progress data for challenge style events.
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, ChallengeEventProgressData> challengeEventProgress = new Dictionary<int, ChallengeEventProgressData>();

    [VaultDontSave]
    public Dictionary<int, Dictionary<string, int>> challengeEventRewards = new Dictionary<int, Dictionary<string, int>>();

    [VaultDontSave]
    public List<string> charmBraceletOrder = new List<string>();

    [VaultDontSave]
    public Dictionary<int, LevelUpChallengeProgress> LevelUpCaChallengeProgresses = new Dictionary<int, LevelUpChallengeProgress>();
    [VaultDontSave]
    public Dictionary<int, TreasureHuntEventData> TreasureHuntProgress = new Dictionary<int, TreasureHuntEventData>();
    [VaultDontSave]
    public Dictionary<int, SunshineStreakEventData> SunshineStreakProgress = new Dictionary<int, SunshineStreakEventData>();

    [VaultDontSave]
    public int bonus_lives_for_messenger;
    [VaultDontSave]
    public int next_life_at = -1;

    [VaultDontSave]
    public Items items = new Items();

    /// <summary>
    /// Merge keeps the local object and falls back to the remote one only when the local reference
    /// is null.
    /// </summary>
    public Facebook facebook = new Facebook();

    [VaultDontSave]
    public List<FacebookAssistant.FacebookFriendData> facebookFriends = new List<FacebookAssistant.FacebookFriendData>();

    [VaultDontSave]
    public DateTime LastQuestResetTime = DateTime.MinValue;

    [VaultDontSave]
    public DateTime NextQuestResetTime = DateTime.MinValue;

    [VaultDontSave]
    public List<Quest> active_quests = new List<Quest>();

    [VaultDontSave]
    public DateTime LastCherryTreeResetTime = DateTime.MinValue;

    [VaultDontSave]
    public DateTime NextCherryTreeResetTime = DateTime.MinValue;

    [VaultDontSave]
    public List<DailyChallengeLevel> last_five_daily_challenges = new List<DailyChallengeLevel>();

    [VaultDontSave]
    [SerializeField]
    public AdCapInfo AdCappingInfo = new AdCapInfo();

    [VaultDontSave]
    [SerializeField]
    public Dictionary<string, AdCapInfo> AdCappingInfoPlacements = new Dictionary<string, AdCapInfo>();

    [VaultDontSave]
    public DateTime LastAdDayReset = DateTime.MinValue;

    [VaultDontSave]
    public DateTime LastAdViewTimestamp = DateTime.MinValue;

    /// <summary>
    /// Merge takes the higher CurrentTaleId, merges TalesProgress per tale while skipping negative
    /// keys, and or-s the two tutorial flags.
    /// </summary>
    [VaultExpandRecursive]
    public TalesVaultData TalesData = new TalesVaultData();

    [VaultDontSave]
    public Dictionary<int, TravelingTraderEvent.ProgressData> TravelingTraderData = new Dictionary<int, TravelingTraderEvent.ProgressData>();

    /// <summary>
    /// The player's styles, emotes and level-up upgrades, by id.
    /// </summary>
    public List<string> StylesCollectedIds = new List<string>();
    public string CurrentStyleId;
    public List<string> EmotesCollectedIds = new List<string>();
    public List<string> ReceivedUpgradeIds = new List<string>();

    /// <summary>
    /// The super storm: unlocked, its charges, and the ids of the upgrades granted to it.
    /// </summary>
    public bool SuperStormUnlocked;
    public int SuperStormCharges;
    public List<string> ChargeThresholdReductionUpgradeIds = new List<string>();
    public List<string> ThunderEnchantUpgradeIds = new List<string>();
    public List<string> LightningBoltUpgradeIds = new List<string>();

    /// <summary>
    /// When the player last engaged with each feature, by feature name.
    /// </summary>
    [VaultDontSave]
    public Dictionary<string, DateTime> featureEngagementTimestamps = new Dictionary<string, DateTime>();

    // version: 2.1.9 - Not used anymore
    [Obsolete("Remove Seasonal events no longer supported use EventScores instead")]
    [VaultDontSave]
    public List<Score> side_game_score = new List<Score>();

    /// <summary>
    /// The Merge overload for SELevel lists matches entries by side_game_id and keeps the higher
    /// current_level.
    /// </summary>
    [VaultDontSave]
    public List<SELevel> side_game_current_levels = new List<SELevel>();

    [VaultDontSave]
    public List<SEClaimState> side_game_claim_states = new List<SEClaimState>();

    [VaultDontSave]
    public List<SEClaimState> side_game_3star_claim_states = new List<SEClaimState>();

    [VaultDontSave]
    public List<SEDialogState> side_game_dialogue_states = new List<SEDialogState>();

    [VaultDontSave]
    public Dictionary<int, int> LTLEProgress = new Dictionary<int, int>();

    [VaultDontSave]
    public Dictionary<int, Dictionary<int, LTLE.LTLERewardState>> LTLEClaimedRewards = new Dictionary<int, Dictionary<int, LTLE.LTLERewardState>>();

    [VaultDontSave]
    public Dictionary<int, bool> HasEnteredLTLE = new Dictionary<int, bool>();

    [VaultDontSave]
    public Dictionary<string, LevelPassOfferDisplayClient.CooldownVaultData> LevelPassOfferCooldownVaultData = new Dictionary<string, LevelPassOfferDisplayClient.CooldownVaultData>();

    [VaultDontSave]
    public Dictionary<string, List<ChallengeSystem.ChallengeUserDataController.CachedChallengeData>> cachedChallengeData = new Dictionary<string, List<ChallengeSystem.ChallengeUserDataController.CachedChallengeData>>();

    [VaultDontSave]
    public Dictionary<string, int> challengeTutorialProgress = new Dictionary<string, int>();

    [VaultDontSave]
    public Dictionary<string, List<RewardData>> scheduledRewards = new Dictionary<string, List<RewardData>>();

    [VaultDontSave]
    public Dictionary<LimitedTimeEventAssistant.EventType, Dictionary<int, int>> GamesPlayedPerEventLevel = new Dictionary<LimitedTimeEventAssistant.EventType, Dictionary<int, int>>();
    [VaultDontSave]
    public Dictionary<LimitedTimeEventAssistant.EventType, Dictionary<int, int>> WinCountPerEventLevel = new Dictionary<LimitedTimeEventAssistant.EventType, Dictionary<int, int>>();

    [VaultDontSave]
    public int CachedRegionIdForDisplay = -1;

    [VaultDontSave]
    public int LevelPassCounter;

    [VaultDontSave]
    public int TaleChapterPassCounter;

    [VaultDontSave]
    public int TalePassCounter;

    public const string MergeCompletedMessage = "UserData.MergeCompletedMessage";

    /// <summary>
    /// Level scores in list order. The converter writes only the score values, and on read it
    /// assigns levels 1, 2, 3 by position when the JSON is an array of integers.
    /// </summary>
    [VaultPublic]
    [JsonConverter(typeof(PublicScoresConverter))]
    public List<Score> score = new List<Score>();

    /// <summary>
    /// Star count per level at index level minus one. SetStarCount pads with zeros to reach a
    /// level, and Merge rebuilds the list with CreateStarsMerge.
    /// </summary>
    [VaultExpandArray(10)]
    public List<int> stars = new List<int>();

    [VaultDontSave]
    [SerializeField]
    public CherryTreeState CherryTreeState;

    [VaultDontSave]
    public int LastLevelPlayedEventId = -1;

    [VaultDontSave]
    public int LastLevelPlayedEventType = -1;

    [VaultDontSave]
    public int AdsWatchedToday;

    [VaultDontSave]
    public int Scrolls;

    /// <summary>
    /// Merge keeps the later of the two stamps, and it compares the local stamp's date with today
    /// to decide whether RoyalTournamentScrollsGrantedToday still counts.
    /// </summary>
    public DateTime LastScrollAddedTimeStamp;

    public int LastRoyalTournamentIdParticipation;

    /// <summary>
    /// Merge resets this to 0 when the local stamp is from before today, then raises it to the
    /// remote count only when the remote stamp is from today.
    /// </summary>
    public int RoyalTournamentScrollsGrantedToday;

    /// <summary>
    /// Field cash for RegionManager
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, int> GamesPlayedPerLevel = new Dictionary<int, int>();

    /// <summary>
    /// Field cash for RegionManager
    /// </summary>
    [VaultDontSave]
    public Dictionary<int, int> WinCountPerLevel = new Dictionary<int, int>();
}
