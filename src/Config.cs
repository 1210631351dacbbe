/*
 * Holds the game's tunable values as a MonoSingleton and fills most of them from TGConfig once the
 * API is ready. Awake starts a coroutine that polls each frame until ApiManager.IsInit is true and
 * then runs CacheTgConfigValues. That method writes into the BoostData, PrizeBoxData and QuestData
 * objects already held in fields, then sets IsConfigParsed. Indexed lists in the config are read
 * as ".0", ".1" and so on until the first missing entry, capped at MAX_PARSE. The getters map enum
 * values onto those same objects. The music, sound and local-notification switches are stored in
 * PlayerPrefs, and the stored mute flags are applied once AudioAssistant and TGApi are ready.
 */
using System;
using UnityEngine;
using System.Collections;
using SyleRex.TG;
using SyleRex.TG.Core;
using System.Collections.Generic;

namespace JALDATIX {
public class Config : MonoSingleton<Config> {

    #region public fields

    [Header("Config")]
	public float hintTimeInSeconds;
    public int cellSize;
    public float assetMultiplier;
    public Vector2 designResolution;
    public ItemPriceData itemPrices;
    public bool useEnchantedPieces;
    public int extraMovePoint;
    public List<string> allProductsIds;
    public List<CurrencyPlanData> currencyPlans;
    public BonusBarPercentage bonusBarFillPercentages;
    
    [Header("In Game Boosts")]
    public BoostData igbArrow;
    public BoostData igbSuperVolley;
    public BoostData igbSuperCharmStar;
    public BoostData igbCharmBomb;

    [Header("Pre Game Boosts")]
    public BoostData pgb3Moves;
    public BoostData pgbMagicWand;
    public BoostData pgbArrowVolley;

    [Header("Quests")] 
    public QuestData passMaxLevel;
    public QuestData dailyHarvest;
    public QuestData dailyChallenge;
    public QuestData dailyCollection;
    public QuestData loginToFacebook;
    public QuestData sendLives;
    public QuestData regionalStarCount;
    private Dictionary<string, object> quests;
    public int questSystemUnlockLevel;

    public bool cherryTreeEnabled;
    public int cherryGrowTime;
    public int cherryMaxHarvestCount;
    public int cherryUnlockLevel = 29;
    public int cherryReward1 = 1;
    public int cherryReward2 = 2;
    public int cherryReward3 = 3;
    public int cherryReward4 = 4;
    public int cherryReward5 = 5;
    public int cherryBonus = 2;
    public string cherryBonusType = "gold";

    public int regionalStarCountQuestUnlockLevel;

    [Header("Prize Box")] 
    public PrizeBoxData bittyBox;
    public PrizeBoxData fancyBox;

    public bool rewardedVideoEnabled;
    public bool rewardedVideoEnabledPayers;
    /// <summary>
    /// Keyed by the last segment of a placement's config path and filled by ParseRewardedVideoData,
    /// where a repeated key replaces the earlier entry.
    /// </summary>
    public Dictionary<string, RewardedVideoPlacementData> RewardedVideoPlacements = new Dictionary<string, RewardedVideoPlacementData>();

    public Dictionary<string, object> prizeBox;

    public int seasonalEventUnlockLevel;
    public int cutoffBoostTutorialLevel;

    public float beeSpeed;
    public float beeTakeOffTime;
    public float beeRotateTime;
    public float beeLandingTime;

    public int mapMovementSpeed;

    public bool proxyEnabled;
    public int proxyPort;
    public string proxyIP = string.Empty;

    #endregion

    #region Static Properties

    /// <summary>
    /// Set to true only as the last step of CacheTgConfigValues, so it stays false while any
    /// earlier parsing step has not finished.
    /// </summary>
    public static bool IsConfigParsed { get; private set; }

    #endregion

    #region Private Fields

    private Dictionary<string, object> _settings;

	/// <summary>
	/// Upper bound on the entries read from any one indexed config list; every parsing loop
	/// normally stops earlier, at the first index whose key cannot be read.
	/// </summary>
	private const int MAX_PARSE = 1000;

	#endregion

    #region Public Methods
    [Space]
    public int notificationPermissionLevel = 12;
    public int notificationPermissionInterval = 3;

    /// <summary>
    /// Dummy builds a new QuestData that is not read from config and has a single reward of 1
    /// cherry. Every other known type returns the shared object that ParseQuestData fills, so
    /// changes made by a caller are seen by all callers. Any other type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public QuestData GetQuestData(QuestType questType)
    {
        QuestData data = null;

        switch (questType)
        {
			case QuestType.Dummy:
			{
				data = new QuestData();
				data.rewards = new List<RewardData>();
				data.rewards.Add(new RewardData(RewardType.cherry, 1));
				break;
			}
			case QuestType.PassMaxLevel:
			{
                data = passMaxLevel;
                break;
            }
            case QuestType.DailyHarvest:
            {
                data = dailyHarvest;
                break;
            }
            case QuestType.DailyCollection:
            {
                data = dailyCollection;
                break;
            }
            case QuestType.DailyChallenge:
            {
                data = dailyChallenge;
                break;
            }
            case QuestType.LoginToFacebook:
            {
                data = loginToFacebook;
                break;
            }
            case QuestType.SendLives:
            {
                data = sendLives;
                break;
            }
            case QuestType.RegionalStarCount:
            {
                data = regionalStarCount;
                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException();
            }
		}

        return data;
    }

	/// <summary>
	/// Returns the shared inspector object for Bitty or Fancy and throws for any other type.
	/// </summary>
	public PrizeBoxData GetPrizeBoxData(PrizeBox.Type type)
	{
		switch (type)
		{
			case PrizeBox.Type.Bitty:
				return bittyBox;
			case PrizeBox.Type.Fancy:
				return fancyBox;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

    /// <summary>
    /// Any exception that GetBoostData throws for an unmapped type reaches the caller unchanged.
    /// </summary>
    public int GetBoostUnlockLevel(Boost.Type boostType)
    {
        return GetBoostData(boostType).unlock_level;
    }

	/// <summary>
	/// Returns the same BoostData instance that ParseBoostData writes to, and throws for any type
	/// without a case here.
	/// </summary>
	public BoostData GetBoostData(Boost.Type boostType)
	{
		BoostData data = null;

		switch (boostType)
		{
			case Boost.Type.IGBArrow:
			{
				data = igbArrow;
				break;
			}
			case Boost.Type.IGBCharmBomb:
			{
				data = igbCharmBomb;
				break;
			}
			case Boost.Type.IGBSuperCharmStar:
			{
				data = igbSuperCharmStar;
				break;
			}
			case Boost.Type.IGBSuperVolley:
			{
				data = igbSuperVolley;
				break;
			}
			case Boost.Type.PGB3Moves:
			{
				data = pgb3Moves;
				break;
			}
			case Boost.Type.PGBArrowVolley:
			{
				data = pgbArrowVolley;
				break;
			}
			case Boost.Type.PGBMagicWand:
			{
				data = pgbMagicWand;
				break;
			}
			default:
			{
				throw new ArgumentOutOfRangeException();
			}
		}

		return data;
	}

	/// <summary>
	/// Turns a snake_case boost name into an enum name. The first segment is upper-cased in full,
	/// each later segment has only its first character upper-cased, and the segments are joined
	/// without underscores. For example, "igb_arrow" becomes "IGB" + "Arrow", which is "IGBArrow",
	/// and "pgb_3_moves" becomes "PGB3Moves". Input with no underscore throws here. A result that
	/// matches no enum name makes Enum.Parse throw.
	/// </summary>
	public BoostData GetBoostData(string boostType)
	{
		Boost.Type? type = null;
		var parts = boostType.Split('_');
		if (parts.Length < 2)
		{
			throw new Exception("Boost string type " + boostType + " cannot be converted to a Boost.Type enum");
		}

		var newValue = parts[0].ToUpperInvariant();
		for (var i = 1; i < parts.Length; i++)
		{
			var part = parts[i];
			var recipe = part.ToCharArray();
			recipe[0] = char.ToUpper(recipe[0]);
			newValue += new string(recipe);
		}

		type = (Boost.Type) Enum.Parse(typeof(Boost.Type), newValue);

		return GetBoostData(type.Value);
    }
    #endregion

	#region Private Methods

	/// <summary>
	/// Reads the box price, then each reward_sets.i entry whose weight key is present. Inside each
	/// set, the code reads rewards from reward_sets.i.rewards.j, for example
	/// "prize_boxes.bitty_box.reward_sets.0.rewards.2", until the first miss. RewardSets gets a new
	/// list, so parsing again replaces the sets instead of adding to them.
	/// </summary>
	private void ParsePrizeBoxData(PrizeBoxData pbd, string baseDataPath)
	{
		pbd.price = TGConfig.GetInt(baseDataPath + ".price");
		pbd.RewardSets = new List<PrizeBoxRewardSet>();

		for (int i = 0; i < MAX_PARSE; ++i)
		{
			var dataPath = baseDataPath + ".reward_sets." + i;
			int weight;
			if (TGConfig.TryGetInt(dataPath + ".weight", out weight))
			{
				var prizeBoxRewardSet = new PrizeBoxRewardSet();
				prizeBoxRewardSet.weight = weight;
				// The trailing dot lets the inner loop append the reward index directly.
				dataPath += ".rewards.";

				for (int j = 0; j < MAX_PARSE; j++)
				{
					RewardData reward;
					if (RewardData.TryGetRewardFromConfig(dataPath + j, out reward))
					{
						prizeBoxRewardSet.Rewards.Add(reward);
					}
					else
					{
						break;
					}
				}

				pbd.RewardSets.Add(prizeBoxRewardSet);
			}
			else
			{
				break;
			}
		}
	}

    /// <summary>
    /// The enabled key is read with GetBool. The objective count goes through TryGetInt with the
    /// current value passed as its last argument, and whatever TryGetInt writes is stored back,
    /// whether or not it succeeded. The rewards list is rebuilt from rewards.0, rewards.1 and so on
    /// until the first entry that cannot be read.
    /// </summary>
    private void ParseQuestData(QuestData qd, string baseDataPath)
    {
        qd.enabled = TGConfig.GetBool(baseDataPath + ".enabled");

        var objectiveCount = qd.objective_count;
        TGConfig.TryGetInt(baseDataPath + ".objective_count", out objectiveCount, qd.objective_count);
        qd.objective_count = objectiveCount;

        qd.rewards = new List<RewardData>();

        for (int i = 0; i < MAX_PARSE; ++i)
        {
            var dataPath = baseDataPath + ".rewards." + i;

            RewardData reward;
            if (RewardData.TryGetRewardFromConfig(dataPath, out reward))
            {
                qd.rewards.Add(reward);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Builds a new placement from the enabled key and the indexed rewards. It is stored under the
    /// last path segment, so "features.rewarded_video.placements.cherry_tree" is stored as
    /// "cherry_tree".
    /// </summary>
    private void ParseRewardedVideoData(string baseDataPath)
    {
        RewardedVideoPlacementData rvpd = new RewardedVideoPlacementData();
        rvpd.enabled = TGConfig.GetBool(baseDataPath + ".enabled");

        for (int i = 0; i < MAX_PARSE; ++i)
        {
            var dataPath = baseDataPath + ".rewards." + i;

            RewardData reward;
            if (RewardData.TryGetRewardFromConfig(dataPath, out reward))
            {
                rvpd.rewards.Add(reward);
            }
            else
            {
                break;
            }
        }

        var parts = baseDataPath.Split('.');
        var placementName = parts[parts.Length - 1];
        RewardedVideoPlacements[placementName] = rvpd;
    }

    /// <summary>
    /// Walks features.boosts.i while a boost_name can be read. Each name is resolved through the
    /// string overload of GetBoostData, which throws on an unknown name. Four values are then
    /// written onto the matching shared BoostData.
    /// </summary>
    private void ParseBoostData()
	{
		for (int i = 0; i < MAX_PARSE; ++i)
		{
			var dataPath = "features.boosts." + i;

			string boostType;
			if (TGConfig.TryGetString(dataPath + ".boost_name", out boostType))
			{
				var data = GetBoostData(boostType);
				data.initial_quantity = TGConfig.GetInt(dataPath + ".initial_quantity");
				data.purchase_price = TGConfig.GetInt(dataPath + ".purchase_price");
				data.purchase_quantity = TGConfig.GetInt(dataPath + ".purchase_quantity");
				data.unlock_level = TGConfig.GetInt(dataPath + ".unlock_level");
			}
			else
			{
				break;
			}
		}
	}

    /// <summary>
    /// The whole parse runs inside MeasureController.Measure under this label. Steps run in order,
    /// so CharmKing.CheckInitialBoosts runs only after the boost values have been written.
    /// </summary>
    public void CacheTgConfigValues()
    {
        MeasureController.Measure("CacheTgConfigValues", () =>
        {
            #region item_prices

            itemPrices.end_game_extra_moves = TGConfig.GetInt("general.item_prices.end_game_extra_moves");
            itemPrices.life_refill = TGConfig.GetInt("general.item_prices.life_refill");

            #endregion

            #region Boosts

            ParseBoostData();
            CharmKing.CheckInitialBoosts();

            #endregion

			#region Prize Boxes

			ParsePrizeBoxData(bittyBox, "prize_boxes.bitty_box");
			ParsePrizeBoxData(fancyBox, "prize_boxes.fancy_box");

			#endregion

			#region Quests

			questSystemUnlockLevel = TGConfig.GetInt("features.quests.unlock_level");
            cherryTreeEnabled = TGConfig.GetBool("features.cherry_tree.enabled");
            cherryGrowTime = TGConfig.GetInt("features.cherry_tree.grow_time");
            cherryMaxHarvestCount = TGConfig.GetInt("features.cherry_tree.max_harvest");

			ParseQuestData(passMaxLevel, "features.quests.quest_types.pass_max_level");
			ParseQuestData(dailyHarvest, "features.quests.quest_types.daily_harvest");
			ParseQuestData(dailyChallenge, "features.quests.quest_types.daily_challenge");
			ParseQuestData(dailyCollection, "features.quests.quest_types.daily_collection");
			ParseQuestData(loginToFacebook, "features.quests.quest_types.login_to_facebook");
			ParseQuestData(sendLives, "features.quests.quest_types.send_lives");
            ParseQuestData(regionalStarCount, "features.quests.quest_types.regional_star_count");

            #endregion

            #region Notifications

            notificationPermissionLevel = TGConfig.GetInt("features.notifications.permission_level");
            notificationPermissionInterval = TGConfig.GetInt("features.notifications.permission_interval");

            #endregion

            #region Rewarded Video

            rewardedVideoEnabled = TGConfig.GetBool("features.rewarded_video.enabled");
            rewardedVideoEnabledPayers = TGConfig.GetBool("features.rewarded_video.enabled_for_payers");

            ParseRewardedVideoData("features.rewarded_video.placements.cherry_tree");

			#endregion

			#region Out of Moves Assistant

			// Creates the assistant when it is missing, because the next line reads Instance
			// directly.
			if (!OutOfMovesAssistant.HasInstance())
            {
                OutOfMovesAssistant.ForceInitialize();
            }

            OutOfMovesAssistant.Instance.ParseOctopusData();

            #endregion

            // This line is reached only when every step above returned without throwing.
            IsConfigParsed = true;
        });
    }

    /// <summary>
    /// Waits one frame per iteration until the API is initialised, then caches the config exactly
    /// once.
    /// </summary>
    private IEnumerator WaitImportTgConfigValues()
    {
        while (!ApiManager.IsInit)
        {
            yield return null;
        }

        CacheTgConfigValues();
    }

    #endregion

    #region Unity methods

    /// <summary>
    /// The config parse and the audio setup each wait in their own coroutines, so Awake returns at
    /// once.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        StartCoroutine(WaitImportTgConfigValues());
        
        // The stored flag is passed back in, so EnableLocalNotifications finds no change and
        // returns early.
        EnableLocalNotifications(IsLocalNotificationsEnabled());
        StartCoroutine(SetupAudioMutes());
    }

    /// <summary>
    /// Waits first for an AudioAssistant and then for TGApi. After that it applies the stored mute
    /// flags, which only take effect where they differ from the assistant's current state.
    /// </summary>
    private IEnumerator SetupAudioMutes()
    {
        while (AudioAssistant.main == null)
        {
            yield return null;
        }

        while (!TGApi.IsInit)
        {
            yield return null;
        }
    
        MuteMusic(IsMusicMute());
        MuteSound(IsSoundMute());
    }

    private const string MusicMutePrefsKey = "enable_music_mute";
	private const string SoundMutePrefsKey = "enable_sound_mute";
    private const string EnableLnPrefsKey = "enable_local_notifications";

    /// <summary>
    /// A missing key reads as 0, so music counts as not muted until the player mutes it.
    /// </summary>
    public bool IsMusicMute()
    {
        return PlayerPrefs.GetInt(MusicMutePrefsKey) == 1;
    }

	/// <summary>
	/// Does nothing when there is no AudioAssistant or the state would not change. Otherwise it
	/// updates the player profile, PlayerPrefs and the assistant together. It then plays an empty
	/// track when muting and restarts the current track when unmuting.
	/// </summary>
	public void MuteMusic(bool mute)
	{
        if (AudioAssistant.main == null)
        {
            return;
        }

        if (AudioAssistant.main.mute_music == mute)
        {
            return;
        }
		
        TGTraits.PlayerProfile.MusicEnabled = !mute;
        PlayerPrefs.SetInt(MusicMutePrefsKey, mute ? 1 : 0);
        AudioAssistant.main.mute_music = mute;
        AudioAssistant.main.PlayMusic(mute ? string.Empty : AudioAssistant.main.currentTrack);
    }

    public bool IsSoundMute()
    {
        return PlayerPrefs.GetInt(SoundMutePrefsKey) == 1;
    }

	/// <summary>
	/// Uses the same early returns as MuteMusic but touches no track, because only the sfx flag
	/// changes.
	/// </summary>
	public void MuteSound(bool mute)
	{
        if (AudioAssistant.main == null)
        {
            return;
        }

        if (AudioAssistant.main.mute_sfx == mute)
        {
            return;
        }
		
        TGTraits.PlayerProfile.SoundFXEnabled = !mute;
        PlayerPrefs.SetInt(SoundMutePrefsKey, mute ? 1 : 0);
        AudioAssistant.main.mute_sfx = mute;
    }

    /// <summary>
    /// A missing key reads as 1, so notifications count as enabled until the player turns them off.
    /// </summary>
    public bool IsLocalNotificationsEnabled()
    {
        return PlayerPrefs.GetInt(EnableLnPrefsKey, 1) == 1;
    }

    /// <summary>
    /// Does nothing when the value is unchanged. Otherwise it stores the new value and disables
    /// notifications or refreshes them to match.
    /// </summary>
    public void EnableLocalNotifications(bool enable)
    {
        if (IsLocalNotificationsEnabled() == enable)
        {
            return;
        }

        PlayerPrefs.SetInt(EnableLnPrefsKey, enable ? 1 : 0);
        if (!enable)
        {
            LocalNotificationManager.DisableNotifications();
        }
        else
        {
            LocalNotificationManager.Refresh();
        }
    }

    #endregion
    
    /// <summary>
    /// The rewards list is created here so that ParseRewardedVideoData can add to it directly.
    /// </summary>
    public class RewardedVideoPlacementData
    {
        public bool enabled;
        public List<RewardData> rewards = new List<RewardData>();
    }
}
}
