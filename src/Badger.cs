/*
 * Badger holds a list of badge tiers read from config and picks at most one tier for a chip. It
 * rolls a number in [0, 100) and walks the tiers, subtracting each tier's percent chance until the
 * roll reaches zero. The config overload of Initialize parses each child node into a BadgeData and
 * passes the list to the list overload. That overload scales the chances down if they add up to
 * more than 100, binds prefabs by tier name, announces the badger over Messenger and subscribes it
 * to reset and re-registration requests. Per-level spawn counts live in each BadgeData and are
 * cleared by the reset message. GetBadgeToSpawn needs a successful Initialize first, since the
 * tier list and the random generator are only set there.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using SyleRex.TG;
using SharedCore;
using UnityEngine;

public class Badger
{
    /// <summary>
    /// One tier's settings plus a spawn counter for the current level.
    /// </summary>
    public class BadgeData
    {
        public string Name;
        public int PointValue;
        public double SpawnChance;
        public int MaxPerLevel;
        public GameObject BadgePrefab = null;
        public int Identifier;
        public HashSet<string> BadgeableChips;

        private int _badgesSpawned;

        public BadgeData()
        {
            // -1 is the default when config gives no analytics_id.
            Identifier = -1;

            // These three chip types are the default set; a "badgable_chips" config node replaces
            // them entirely rather than adding to them.
            BadgeableChips = new HashSet<string>();
            BadgeableChips.Add(SimpleChip.key);
            BadgeableChips.Add(Barrel.key);
            BadgeableChips.Add(BuriedCrystal.key);
        }

        public bool IsMaxReached()
        {
            // A MaxPerLevel of -1 means unlimited. With 2, the tier is maxed after two spawns.
            // With 0, the check 0 >= 0 is true at once, so the tier never spawns.
            return MaxPerLevel != -1 && _badgesSpawned >= MaxPerLevel;
        }

        public void SpawnBadge()
        {
            ++_badgesSpawned;
        }

        public void Reset()
        {
            _badgesSpawned = 0;
        }

        public int BadgesSpawned()
        {
            return _badgesSpawned;
        }

        public bool CanBadgeChip(Chip chip)
        {
            // The chip type must be in the set exactly as written; the HashSet uses the default
            // string comparer, so the match is case-sensitive.
            return chip != null && BadgeableChips != null && BadgeableChips.Contains(chip.chipType);
        }
    }

    private List<BadgeData> _badges;
    private System.Func<bool> _predicate; //status of a badger with the current level data
	private System.Random _randGenerator;
	private bool _useRandomSeed;
	private int _customSeed;

    public BadgeCollection BadgeCollectionData { get; private set; }

    /// <summary>
    /// Wraps the live list rather than a copy, so later changes to the tiers show through.
    /// </summary>
    public ReadOnlyCollection<BadgeData> GetBadgeData
    {
        get { return new ReadOnlyCollection<BadgeData>(_badges); }
    }

    public override string ToString()
    {
        StringBuilder _stringBuilder = new StringBuilder();
        _stringBuilder.Append(" ====================== Badger ======================" + System.Environment.NewLine);
        foreach (var badge in _badges)
        {
            _stringBuilder.Append(
                badge.Name +
                " Points: " + badge.PointValue +
                " Chance: " + badge.SpawnChance +
                " MaxPerLevel: " + badge.MaxPerLevel +
                " Spawned on level: " + badge.BadgesSpawned() + " " + System.Environment.NewLine);

            foreach (string s in badge.BadgeableChips)
            {
                _stringBuilder.Append("Badgable chip: " + s + System.Environment.NewLine);
            }
        }

        _stringBuilder.Append(System.Environment.NewLine);
        _stringBuilder.Append(" ====================================================" + System.Environment.NewLine);

        return _stringBuilder.ToString();
    }


    /// <summary>
    /// Example with tiers A = 10 and B = 30: a roll of 25 gives 15 after A and -15 after B, so B is
    /// chosen. If A is hit but cannot badge the chip, the roll stays at or below zero and the next
    /// eligible tier takes A's share. A roll of 60 never reaches zero and yields null, so the
    /// unassigned 60% means no badge.
    /// </summary>
    public BadgeData GetBadgeToSpawn(Chip badgableChip, bool increaseLimitOnGet)
    {
        // A null predicate means badges are always allowed.
        if (_predicate != null && !_predicate())
            return null;

        // Scaled to the same 0–100 percent range as SpawnChance.
        double randValue = _randGenerator.NextDouble() * 100;

        for (int i = 0; i < _badges.Count; i++)
        {
            randValue -= _badges[i].SpawnChance;

            if (randValue <= 0 && _badges[i].CanBadgeChip(badgableChip) && !_badges[i].IsMaxReached())
            {
                // Passing false lets a caller look at the result without using up the tier's
                // per-level allowance.
                if (increaseLimitOnGet)
                    _badges[i].SpawnBadge();

                return _badges[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Each child node of configNode is one tier. A field that cannot be read is logged. An
    /// exception inside one tier drops only that tier.
    /// </summary>
    public void Initialize(TGConfigNode configNode, BadgeCollection defaultCollectionData, System.Func<bool> predicate)
    {
        if (configNode == null)
        {
            Debug.LogError("configNode is null. can't initialize badger");
            // Returns before the list overload runs, so the badger keeps no tiers and no random
            // generator.
            return;
        }

        var Badges = new List<BadgeData>();
        foreach (TGConfigNode item in configNode)
        {
            try
            {
                var badgeData = new BadgeData();

                //--------------------------------Name
                if (!item.TryGetString("name", out badgeData.Name, string.Empty))
                {
                    Debug.LogError("Can't get Badge tier " + item.Name + " name ");
                }

                //--------------------------------Points
                if (!item.TryGetInt("point_value", out badgeData.PointValue, 0))
                {
                    Debug.LogError("Can't get Badge tier " + item.Name + " points ");
                }

                //--------------------------------Chances
                if (!item.TryGetDouble("spawn_chance", out badgeData.SpawnChance, 0))
                {
                    Debug.LogError("Can't get Badge tier " + item.Name + " SpawnChance ");
                }

                //--------------------------------Max per level
                if (!item.TryGetInt("max_per_level", out badgeData.MaxPerLevel, 0))
                {
                    Debug.LogWarning("Can't get Badge tier " + item.Name + " MaxPerLevel ");
                    // A missing max_per_level becomes unlimited.
                    badgeData.MaxPerLevel = -1;
                }
                //--------------------------------Identifier
                if (!item.TryGetInt("analytics_id", out badgeData.Identifier, 0))
                {
                    Debug.LogError("Can't get Badge tier " + item.Name + " Identifier. Using -1 as default");
                    badgeData.Identifier = -1;
                }

                TGConfigNode badgeableChipsNode;
                if (item.TryGetNode("badgable_chips", out badgeableChipsNode))
                {
                    if (badgeableChipsNode == null)
                    {
                        Debug.LogError("badgableChipsNode == null");
                    }
                    else
                    {
                        // Defaults are cleared only when the node exists and is not null.
                        badgeData.BadgeableChips.Clear();
                        foreach (TGConfigVariable chipKeyVariable in badgeableChipsNode)
                        {
                            // Non-text entries and empty strings are skipped. If every entry is
                            // skipped, the tier's set stays empty and the tier never badges any
                            // chip.
                            if (chipKeyVariable.Type == TGConfigDataType.Text)
                            {
                                TGConfigText pair = chipKeyVariable as TGConfigText;
                                if (pair != null && !string.IsNullOrEmpty(pair.Value))
                                {
                                    badgeData.BadgeableChips.Add(pair.Value);
                                }
                            }
                        }
                    }
                }

                Badges.Add(badgeData);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Called even when no tier parsed; the list overload then logs and returns.
        Initialize(Badges, defaultCollectionData, predicate);
    }

    /// <summary>
    /// Changes the chances in place, and only when their sum exceeds 100. Example: 80 + 70 = 150
    /// gives a factor of 2/3, so the chances become 53.33 and 46.67. A sum under 100 is left as it
    /// is, and the rest of the range yields no badge.
    /// </summary>
    void ValidateBadgeChances(List<BadgeData> badges)
    {
        double chancesOverallSum = 0;

        //Check the sum
        for (int i = 0; i < badges.Count; i++)
        {
            chancesOverallSum += badges[i].SpawnChance;
        }

        //Normilize to 100%
        if (chancesOverallSum > 100.0)
        {
            Debug.LogError("Config setup error. Total sum of chances for all badges more than 100% : " + chancesOverallSum + " Chances will be manually normilized ");
            var normilizationFactor = 100 / chancesOverallSum;
            for (int i = 0; i < badges.Count; i++)
            {
                badges[i].SpawnChance *= normilizationFactor;
            }
        }   
    }

    public void Initialize(List<BadgeData> badges, BadgeCollection collectionData, System.Func<bool> predicate)
    {
        // A null or empty list leaves any earlier state untouched.
        if (badges == null || badges.Count <= 0)
        {
            Log.Error("Tried to create Badger with no Badges!");
            return;
        }

        ValidateBadgeChances(badges);

        BadgeCollectionData = collectionData;
        _badges = badges;

        //Set Badgecollection data
        for (int i = 0; i < badges.Count; i++)
        {
            // A tier whose Name is not a key in BadgeMap keeps a null prefab, and BadgerAssistant
            // logs an error when that tier is picked.
            if (collectionData.BadgeMap.ContainsKey(badges[i].Name))
            {
                badges[i].BadgePrefab = collectionData.BadgeMap[badges[i].Name];
            }
        }


        // Announces the badger to an assistant that is already listening. The listener added next
        // covers an assistant that starts later and broadcasts its request from Start.
        RegisterWithBadgeAssistant();
        Messenger.AddListener("BadgeEvents.OnRequestActiveBadgers", RegisterWithBadgeAssistant);
        Messenger.AddListener("BadgeEvents.ResetBadgeSpawnCount", ResetBadgeSpawnCount);

        // GetBadgeToSpawn reads this generator, so it is created before the badger is used.
        if (_useRandomSeed)
            _randGenerator = new System.Random(); //set random seed
        else
            _randGenerator = new System.Random(_customSeed);

        this._predicate = predicate;
    }

    ~Badger()
    {
        Messenger.RemoveListener("BadgeEvents.OnRequestActiveBadgers", RegisterWithBadgeAssistant);
        Messenger.RemoveListener("BadgeEvents.ResetBadgeSpawnCount", ResetBadgeSpawnCount);
    }


    /// <summary>
    /// Stops listening and broadcasts OnBadgerDestroyed, which makes BadgerAssistant drop this
    /// badger from its active list.
    /// </summary>
    public void UnregisterBadge()
    {
        Messenger.RemoveListener("BadgeEvents.OnRequestActiveBadgers", RegisterWithBadgeAssistant);
        Messenger.RemoveListener("BadgeEvents.ResetBadgeSpawnCount", ResetBadgeSpawnCount);
        Messenger.Broadcast("BadgerEvents.OnBadgerDestroyed", this);
    }

    /// <summary>
    /// Answers the assistant's request; the assistant ignores a badger it already holds.
    /// </summary>
    void RegisterWithBadgeAssistant()
    {
        Messenger.Broadcast("BadgeEvents.OnActiveBadgerRequestWithObject", this);
    }

    /// <summary>
    /// Runs when "BadgeEvents.ResetBadgeSpawnCount" is broadcast, so every tier can spawn up to its
    /// max again.
    /// </summary>
    public void ResetBadgeSpawnCount()
    {
        for (int i = 0; i < _badges.Count; i++)
        {
            _badges[i].Reset();
        }
    }

    /// <summary>
    /// PieceBadge calls this when its clear animation ends; the badger passes itself along with the
    /// badge.
    /// </summary>
    public void OnBadgeCleared(PieceBadge badge)
    {
        Messenger.Broadcast("BadgeEvents.OnBadgeCollected", this, badge);
    }
}
