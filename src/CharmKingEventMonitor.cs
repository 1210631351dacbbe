/*
 * Collects analytics fields for game events. A derived monitor's Setup snapshots player, level,
 * buff and balance state from the game's singletons and Adds it under the string keys declared
 * here; DoFinalDataOperations later stamps the UTC time and Adds the accumulated change counts.
 * Between those two calls, subclasses feed rewards and boosts through AddRewardData and
 * AddBoostData. These route each item into a nullable counter through the IncrementField methods,
 * so null means nothing was recorded and a number is a running net total. Static helpers turn
 * active events and buffs into small JSON-like objects keyed by numeric type ids, sharing
 * ArrayToJson and AddJsonArrayToText for the formatting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyleRex.TG.Extentions;
using SyleRex.TG.Extensions;
using UnityEngine;

/// <summary>
/// Abstract, so only derived monitors are created; they decide which of the recording helpers below
/// to call before DoFinalDataOperations runs.
/// </summary>
public abstract class CharmKingEventMonitor : EventMonitor
{
    #region Local Fields

    /// <summary>
    /// Main-path event types, held as the integer values of LimitedTimeEventAssistant.EventType.
    /// IsMainPathEventType parses an event's type name and looks the number up here, and
    /// ActiveMainPathEvents reports only events that pass that check.
    /// </summary>
    private static HashSet<int> _mainPathEventTypes = new HashSet<int>
    {
        (int) LimitedTimeEventAssistant.EventType.Booster,
        (int) LimitedTimeEventAssistant.EventType.BoosterSelector,
        (int) LimitedTimeEventAssistant.EventType.BoostSelectorSelfServe,
        (int) LimitedTimeEventAssistant.EventType.Crowns,
        (int) LimitedTimeEventAssistant.EventType.MagicMatch,
        (int) LimitedTimeEventAssistant.EventType.Mine,
        (int) LimitedTimeEventAssistant.EventType.XSaw,
        (int) LimitedTimeEventAssistant.EventType.TravelingTrader,
        (int) LimitedTimeEventAssistant.EventType.Happiness,
        (int) LimitedTimeEventAssistant.EventType.Season
    };

    /// <summary>
    /// Buffs that BuffsActive checks, in this order, which is also the order of entries in its
    /// output; RewardTypeToVortex gives each one its numeric id.
    /// </summary>
    private static RewardType[] _trackableBuffs =
    {
        RewardType.moves_additive_duration,
        RewardType.moves_additive_instant,
        RewardType.crb_color_bomb,
        RewardType.crb_enchantment_potion,
        RewardType.crb_line_clear,
        RewardType.unlimited_lives
    };
    #endregion

	#region Local Fields

	/// <summary>
	/// Net gold change for the event. It is null until the first IncrementField_GoldChange call and
	/// holds the running sum after that, so null and 0 are treated differently by
	/// DoFinalDataOperations. The other Change counters below follow the same rule.
	/// </summary>
	public int? GoldChange { get; protected set; }

    public int? LivesChange { get; protected set; }

    /// <summary>
    /// Flag of 1 or 0, set in Setup from ApiManager; it stays null when ApiManager.Instance is null
    /// at that point.
    /// </summary>
    public int? UnlimitedLivesActive { get; protected set; }

    public int? CherryChange { get; protected set; }

    public int? ArrowVolleyChange { get; protected set; }

    public int? ThreeMovesChange { get; protected set; }

    public int? MagicWandChange { get; protected set; }

    public int? ArrowsChange { get; protected set; }

    public int? SuperVolleyChange { get; protected set; }

    public int? CharmBombChange { get; protected set; }

    public int? SuperCharmStarChange { get; protected set; }

    public int? ScrollChange { get; protected set; }
    
    /// <summary>
    /// Summed from unlimited_lives reward amounts in AddRewardData.
    /// </summary>
    public int? UnlimitedLifeMinutesChange { get; protected set; }

    /// <summary>
    /// Active flags for the buffs, 1 or 0, set in Setup only when the needed assistants exist and
    /// otherwise left null. CRBXMovesActive reads the moves_additive_instant buff and also requires
    /// BuffAssistant.
    /// </summary>
    public int? CRBXMovesActive { get; protected set; }

    public int? CRBColorBombActive { get; protected set; }

    public int? CRBLineClearActive { get; protected set; }

    public int? CRBEnchantmentPotionActive { get; protected set; }

    /// <summary>
    /// Granted counts summed from rewards in AddRewardData; BuffGrantedAmount and
    /// GetBuffGrantedAmout read them back.
    /// </summary>
    public int? CRBXMovesGrantedCount { get; protected set; }

    public int? CRBColorBombGrantedCount { get; protected set; }

    public int? CRBEnchantmentPotionGrantedCount { get; protected set; }

    public int? CRBLineClearGrantedCount { get; protected set; }

    /// <summary>
    /// Snapshot values taken in Setup from the streak, tournament and traveling trader helpers;
    /// TournamentSegmentId is sent under league_segment.
    /// </summary>
    public int? StreakLevel { get; protected set; }

    public string TournamentSegmentId { get; protected set; }

    public string TravelingTraderCurrencyBalance { get; protected set; }
    
    #endregion

    /// <summary>
    /// Kind of action the event records; ActionTypeCode exposes it as the enum's integer value, so
    /// Start gives 1.
    /// </summary>
    public CharmKingEventMonitor.EventActionType ActionType { get; protected set; }

    public int ActionTypeCode { get { return (int) ActionType; } }
   
    /// <summary>
    /// Stays null unless the stored last level id is above zero when Setup runs.
    /// </summary>
    public int? LastLevelPlayedId { get; protected set; }

    public int LastLevelPlayedVersion { get; protected set; }

    /// <summary>
    /// Games played on the last level for its stored event type, taken from
    /// ApiManager.GetGamesPlayedCount.
    /// </summary>
    public int LastLevelGamesPlayedCount { get; protected set; }

    /// <summary>
    /// Id of the first active, eligible event that applies to the main level profile. It is set
    /// only when the last level tapped was off the main path, and stays null otherwise or when no
    /// event matches.
    /// </summary>
    public int? LastNonMainPathGameEventId { get; protected set; }

    /// <summary>
    /// Changes only through IncrementField_LastLevelResettablePathAttemptCount, so it stays null
    /// until a subclass counts an attempt.
    /// </summary>
    public int? LastLevelResettablePathAttemptCount { get; protected set; }
    
    /// <summary>
    /// True when the win count recorded for the last level and its event type is above zero;
    /// LastLevelPassedCode turns it into 1 or 0.
    /// </summary>
    public bool LastLevelPassed { get; protected set; }

    public int LastLevelPassedCode { get { return LastLevelPassed ? 1 : 0; } }

    /// <summary>
    /// Set to 1 when the last level tapped was on the main path, else 0.
    /// </summary>
    public int LastLevelPathCode { get; protected set; }

	#region Increment Methods

	/// <summary>
	/// Each IncrementField method treats a null counter as 0 before adding. The first call
	/// therefore stores the increment itself and later calls accumulate: increments of 50 and then
	/// -20 leave 30. The sign is kept, so negative increments lower the total.
	/// </summary>
	protected void IncrementField_GoldChange(int increment)
    {
        if (!GoldChange.HasValue)
            GoldChange = 0;

        GoldChange += increment;
    }
    
    protected void IncrementField_LivesChange(int increment)
    {
        if (!LivesChange.HasValue)
            LivesChange = 0;

        LivesChange += increment;
    }

    protected void IncrementField_CherryChange(int increment)
    {
        if (!CherryChange.HasValue)
            CherryChange = 0;

        CherryChange += increment;
    }

    protected void IncrementField_ArrowVolleyChange(int increment)
    {
        if (!ArrowVolleyChange.HasValue)
            ArrowVolleyChange = 0;

        ArrowVolleyChange += increment;
    }

    protected void IncrementField_ThreeMovesChange(int increment)
    {
        if (!ThreeMovesChange.HasValue)
            ThreeMovesChange = 0;

        ThreeMovesChange += increment;
    }

    protected void IncrementField_MagicWandChange(int increment)
    {
        if (!MagicWandChange.HasValue)
            MagicWandChange = 0;

        MagicWandChange += increment;
    }

    protected void IncrementField_ArrowsChange(int increment)
    {
        if (!ArrowsChange.HasValue)
            ArrowsChange = 0;

        ArrowsChange += increment;
    }

    protected void IncrementField_SuperVolleyChange(int increment)
    {
        if (!SuperVolleyChange.HasValue)
            SuperVolleyChange = 0;

        SuperVolleyChange += increment;
    }

    protected void IncrementField_CharmBombChange(int increment)
    {
        if (!CharmBombChange.HasValue)
            CharmBombChange = 0;

        CharmBombChange += increment;
    }

    protected void IncrementField_SuperCharmStarChange(int increment)
    {
        if (!SuperCharmStarChange.HasValue)
            SuperCharmStarChange = 0;

        SuperCharmStarChange += increment;
    }

    protected void IncrementField_ScrollChange(int increment)
    {
        if (!ScrollChange.HasValue)
            ScrollChange = 0;

        ScrollChange += increment;
    }

    protected void IncrementField_UnlimitedLifeMinutes(int increment)
    {
        if (!UnlimitedLifeMinutesChange.HasValue)
            UnlimitedLifeMinutesChange = 0;

        UnlimitedLifeMinutesChange += increment;
    }

    /// <summary>
    /// Unlike the change counters, this count is emitted by AddCommonLevelData rather than
    /// DoFinalDataOperations.
    /// </summary>
    protected void IncrementField_LastLevelResettablePathAttemptCount(int increment)
    {
        if (!LastLevelResettablePathAttemptCount.HasValue)
            LastLevelResettablePathAttemptCount = 0;

        LastLevelResettablePathAttemptCount += increment;
    }

    /// <summary>
    /// The four granted-count methods are fed by AddRewardData, and their totals are read by
    /// BuffGrantedAmount.
    /// </summary>
    protected void IncrementField_CRBColorBombGrantedCount(int increment)
    {
        if (!CRBColorBombGrantedCount.HasValue)
            CRBColorBombGrantedCount = 0;

        CRBColorBombGrantedCount += increment;
    }
    protected void IncrementField_CRBXMovesGrantedCount(int increment)
    {
        if (!CRBXMovesGrantedCount.HasValue)
            CRBXMovesGrantedCount = 0;

        CRBXMovesGrantedCount += increment;
    }
    protected void IncrementField_CRBEnchantmentPotionGrantedCount(int increment)
    {
        if (!CRBEnchantmentPotionGrantedCount.HasValue)
            CRBEnchantmentPotionGrantedCount = 0;

        CRBEnchantmentPotionGrantedCount += increment;
    }
    protected void IncrementField_CRBLineClearGrantedCount(int increment)
    {
        if (!CRBLineClearGrantedCount.HasValue)
            CRBLineClearGrantedCount = 0;

        CRBLineClearGrantedCount += increment;
    }

    #endregion

    #region Event Keys

    //New Events
    public const string EventKey_ConfigVersion = "config_version";
    
    // Common Keys
    public const string EventKey_AppVersion ="app_version";
    public const string EventKey_DaysPlayed ="days_played";
    public const string EventKey_SessionsPlayed ="sessions_played";
    public const string EventKey_EventId ="event_id";
    public const string EventKey_EventName ="event_name";
    
    public const string EventKey_LeagueSegment = "league_segment";
    public const string EventKey_EventAt = "event_at";
    public const string EventKey_EventDate = "event_date";
    public const string EventKey_PlatformId = "platform";
    public const string EventKey_MarketId = "store";
    public const string EventKey_CountryId = "country";
    public const string EventKey_LanguageId = "language";
    public const string EventKey_TimeZoneOffset = "timezone";


	// Internal Milestones OR maybe internal events 
	public const string EventKey_LastRegionUnlocked = "last_region_status";
    public const string EventKey_MaxLevelPassed = "max_level_status";
	
    // Custom Trait Values
    public const string EventKey_MaxMainPathLevelUnlocked = "max_core_level";
    public const string EventKey_GamesPlayed = "games_played";

    // Currency
    public const string EventKey_GoldChange = "gold_change";
    /// <summary>
    /// Balance keys are filled from ApiManager in Setup; the matching change keys are filled from
    /// the counters in DoFinalDataOperations.
    /// </summary>
    public const string EventKey_GoldBalance = "gold_balance";
    public const string EventKey_LivesChange = "life_change";
    public const string EventKey_LivesBalance = "life_balance";

    // Items
    public const string EventKey_CherriesChange = "cherry_change";
    public const string EventKey_CherriesBalance = "cherry_balance";
    public const string EventKey_ArrowsChange = "arrow_change";
    public const string EventKey_ArrowsBalance = "arrow_balance";
    public const string EventKey_WandsChange = "wand_change";
    public const string EventKey_WandsBalance = "wand_balance";
    public const string EventKey_3MovesChange = "3_moves_change";
    public const string EventKey_3MovesBalance = "3_moves_balance";
    public const string EventKey_ArrowVolleysChange = "arrow_volley_change";
    public const string EventKey_ArrowVolleysBalance = "arrow_volley_balance";
    public const string EventKey_SuperCharmsChange = "super_charm_change";
    public const string EventKey_SuperCharmsBalance = "super_charm_balance";
    public const string EventKey_CharmBombsChange = "charm_bomb_change";
    public const string EventKey_CharmBombsBalance = "charm_bomb_balance";
    public const string EventKey_SuperVolleysChange = "super_volley_change";
    public const string EventKey_SuperVolleysBalance = "super_volley_balance";

    // Level info
    public const string EventKey_LevelId = "last_level";
    public const string EventKey_LevelVersion = "last_level_ver";
    public const string EventKey_LastLevelGamesPlayed = "games_played_on_last_level";
    /// <summary>
    /// AddCommonLevelData fills this key with LastNonMainPathGameEventId, not with
    /// LastLevelPathCode.
    /// </summary>
    public const string EventKey_LastLevelPath = "last_game_event_id";
    public const string EventKey_ResettablePathAttemptCount = "last_level_path_attempt";
    public const string EventKey_LastLevelPassed = "last_level_passed";

    public const string EventKey_ActionType = "action_type";
    #endregion
    
    protected CharmKingEventMonitor() : base()
    {
    }
    
    /// <summary>
    /// Snapshots state once, when the monitor is set up. It first asks ApiManager to refresh trait
    /// values through a broadcast, then copies level, buff and event facts into the properties, and
    /// finally Adds the common keys and all balances. The pars arguments are not read here.
    /// </summary>
    protected override void Setup(params object[] pars)
    {
        SharedCore.Messenger.Broadcast("ApiManager.RequestUpdateTraitValues");

        // An id of 0 or less leaves LastLevelPlayedId null rather than 0.
        if (ApiManager.Instance.UserData.LastLevelPlayedId > 0)
            LastLevelPlayedId = ApiManager.Instance.UserData.LastLevelPlayedId;

        LastLevelPlayedVersion = ApiManager.Instance.UserData.LastLevelPlayedVersion;

        LastLevelGamesPlayedCount = ApiManager.Instance.GetGamesPlayedCount(ApiManager.Instance.UserData.LastLevelPlayedId,
            ApiManager.Instance.UserData.LastLevelPlayedEventType);
        
        // Only levels off the main path look for a related event. All four conditions are checked
        // before localEvents.Events is touched, so a missing assistant, event list or main profile
        // skips the lookup.
        if (!Level.LastLevelTappedWasMainPath && LimitedTimeEventAssistant.HasInstance() &&
            LimitedTimeEventAssistant.Instance.localEvents != null && LevelProfile.Main != null) // dodajemo i da nije null jaku profilu
        {
            IEnumerable<KeyValuePair<string, LimitedTimeEventAssistant.EventBase>> activeEvents = LimitedTimeEventAssistant.Instance.localEvents.Events.Where(
                localEvent => localEvent.Value.AppliesToLevel(LevelProfile.Main) 
                              && localEvent.Value.IsActive && localEvent.Value.IsEligible());

            // When several events match, the first one yielded by the Where sequence is used.
            if (activeEvents.Any())
                LastNonMainPathGameEventId = activeEvents.First().Value.Id;
        }

        

        LastLevelPathCode = Level.LastLevelTappedWasMainPath ? 1 : 0;
        
        LastLevelPassed = ApiManager.Instance.GetLevelWinCount(ApiManager.Instance.UserData.LastLevelPlayedId,
            ApiManager.Instance.UserData.LastLevelPlayedEventType) > 0;

        if (ApiManager.Instance != null) // zastita ovde zbog eventa postavljenih za ovu tacku u igri
        {
            UnlimitedLivesActive = ApiManager.Instance.UnlimitedLivesActive() ? 1 : 0;
        }
        
        //CRB Buffs
        if (BoostAssistant.HasInstance())
        {
            // Each flag becomes 1 when BoostAssistant reports the buff active and 0 otherwise.
            CRBColorBombActive = BoostAssistant.Instance.IsBuffActive(RewardType.crb_color_bomb) ? 1 : 0;
            CRBLineClearActive = BoostAssistant.Instance.IsBuffActive(RewardType.crb_line_clear) ? 1 : 0;
            CRBEnchantmentPotionActive = BoostAssistant.Instance.IsBuffActive(RewardType.crb_enchantment_potion) ? 1 : 0;
        }

        if (BuffAssistant.HasInstance() && BoostAssistant.HasInstance())
        {
            CRBXMovesActive = BoostAssistant.Instance.IsBuffActive(RewardType.moves_additive_instant) ? 1 : 0;
        }

        StreakLevel = SunshineStreakEvent.GetCurrentlyActiveStreak();
        TournamentSegmentId = TournamentHelper.GetFirstActiveTournamentSegment();
        TravelingTraderCurrencyBalance = TravelingTraderEvent.GetCurrencyBalance();
        

        // The common keys follow. The event id and name come from the base monitor, and the
        // language code comes from ISOLanguageMap for the name of the device's system language.
        Add(EventKey_AppVersion, Application.version);
        Add(EventKey_EventId, GetEventId);
        Add(EventKey_EventName, EventName);
        Add(EventKey_LeagueSegment, TournamentSegmentId);
        // The cast gives the null a string type, so the call binds to the string-valued Add.
        Add(EventKey_PlatformId, (string) null);
        Add(EventKey_LanguageId, ISOLanguageMap.GetLanguageCode(Application.systemLanguage.ToString()));
        // Only the Hours part of the offset is added, so any minute part is dropped.
        Add(EventKey_TimeZoneOffset, DateTime.Now.GetUtcOffset().Hours);
  
        Add(EventKey_MaxMainPathLevelUnlocked, ApiManager.Instance.UserData.current_level);
        Add(EventKey_GamesPlayed, ApiManager.Instance.UserData.GamesPlayed);
        
        Add(EventKey_GoldBalance, ApiManager.Instance.CurrencyBalance);
        Add(EventKey_LivesBalance, ApiManager.Instance.Lives);

        Add(EventKey_CherriesBalance, ApiManager.Instance.CherryBalance);
        // Item balances are read by item key from ApiManager; these keys differ from the
        // RewardType names that AddRewardData switches on.
        Add(EventKey_ArrowsBalance, ApiManager.Instance.GetItemQuantity("boost_arrow"));
        Add(EventKey_WandsBalance, ApiManager.Instance.GetItemQuantity("pgb_magic_wand"));
        Add(EventKey_3MovesBalance, ApiManager.Instance.GetItemQuantity("pgb_3moves"));
        Add(EventKey_ArrowVolleysBalance, ApiManager.Instance.GetItemQuantity("pgb_arrow_volley"));
        Add(EventKey_SuperCharmsBalance, ApiManager.Instance.GetItemQuantity("boost_super_charm_star"));
        Add(EventKey_CharmBombsBalance, ApiManager.Instance.GetItemQuantity("boost_charm_bomb"));
        Add(EventKey_SuperVolleysBalance, ApiManager.Instance.GetItemQuantity("boost_super_volley"));
    }

    /// <summary>
    /// Runs after the subclass has recorded its changes. It stamps the time and then Adds each
    /// currency and item change counter, subject to the test below.
    /// </summary>
    public override void DoFinalDataOperations()
    {
        // UtcNow is read separately for each key; event_date keeps only the UTC calendar date of
        // its own read.
        Add(EventKey_EventAt, DateTime.UtcNow);
        Add(EventKey_EventDate, DateTime.UtcNow.Date);


        //Balances
        //Currency
        if (GoldChange != 0 || !GoldChange.HasValue) 
            Add(EventKey_GoldChange, GoldChange);

        if (LivesChange != 0 || !LivesChange.HasValue) 
            Add(EventKey_LivesChange, LivesChange);


        //Items
        if (CherryChange != 0 || !CherryChange.HasValue) 
            Add(EventKey_CherriesChange, CherryChange);

        if (ArrowVolleyChange != 0 || !ArrowVolleyChange.HasValue) 
            Add(EventKey_ArrowVolleysChange, ArrowVolleyChange);

        if (ThreeMovesChange != 0 || !ThreeMovesChange.HasValue) 
            Add(EventKey_3MovesChange, ThreeMovesChange);

        if (MagicWandChange != 0 || !MagicWandChange.HasValue) 
            Add(EventKey_WandsChange, MagicWandChange);

        if (ArrowsChange != 0 || !ArrowsChange.HasValue) 
            Add(EventKey_ArrowsChange, ArrowsChange);

        if (SuperVolleyChange != 0 || !SuperVolleyChange.HasValue) 
            Add(EventKey_SuperVolleysChange, SuperVolleyChange);

        if (CharmBombChange != 0 || !CharmBombChange.HasValue) 
            Add(EventKey_CharmBombsChange, CharmBombChange);

        if (SuperCharmStarChange != 0 || !SuperCharmStarChange.HasValue) 
            Add(EventKey_SuperCharmsChange, SuperCharmStarChange);
    }

    protected static string GetCountryCode()
    {
        return null;
    }

    /// <summary>
    /// Adds each reward's Amount to the counter for its RewardType, summing repeats: two gold
    /// rewards of 100 and 25 add 125 to GoldChange. A null list or a null entry is skipped, and any
    /// type without a case, such as moves_additive_duration, changes nothing.
    /// </summary>
    protected void AddRewardData(IEnumerable<RewardData> rewards)
    {
        if (rewards != null)
        {
            foreach (RewardData rd in rewards)
            {
                if (rd == null)
                {
                    continue;
                }
                
                switch (rd.Type)
                {

                    case RewardType.cherry:
                        IncrementField_CherryChange(rd.Amount);
                        break;
                    
                    case RewardType.gold:
                        IncrementField_GoldChange(rd.Amount);
                        break;

                    case RewardType.life:
                        IncrementField_LivesChange(rd.Amount);
                        break;
                        
                    case RewardType.pgb_arrow_volley:
                        IncrementField_ArrowVolleyChange(rd.Amount);
                        break;

                    case RewardType.pgb_3moves:
                        IncrementField_ThreeMovesChange(rd.Amount);
                        break;

                    case RewardType.pgb_magic_wand:
                        IncrementField_MagicWandChange(rd.Amount);
                        break;

                    case RewardType.igb_arrow:
                        IncrementField_ArrowsChange(rd.Amount);
                        break;

                    case RewardType.igb_super_volley:
                        IncrementField_SuperVolleyChange(rd.Amount);
                        break;

                    case RewardType.igb_charm_bomb:
                        IncrementField_CharmBombChange(rd.Amount);
                        break;
                        
                    case RewardType.igb_super_charm_star:
                        IncrementField_SuperCharmStarChange(rd.Amount);
                        break;

                    case RewardType.scrolls:
                        IncrementField_ScrollChange(rd.Amount);
                        break;
                    
                    case RewardType.unlimited_lives:
                        IncrementField_UnlimitedLifeMinutes(rd.Amount);
                        break;

                    case RewardType.crb_color_bomb:
                        IncrementField_CRBColorBombGrantedCount(rd.Amount);
                        break;

                    case RewardType.crb_enchantment_potion:
                        IncrementField_CRBEnchantmentPotionGrantedCount(rd.Amount);
                        break;

                    case RewardType.crb_line_clear:
                        IncrementField_CRBLineClearGrantedCount(rd.Amount);
                        break;

                    // Only the instant moves reward counts toward CRBXMovesGrantedCount here.
                    case RewardType.moves_additive_instant:
                        IncrementField_CRBXMovesGrantedCount(rd.Amount);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Boost types map onto the same counters the matching rewards use, so a boost recorded here
    /// and an igb_arrow reward both add to ArrowsChange. Types without a case are ignored.
    /// </summary>
    protected void AddBoostData(Boost.Type type, int amount)
    {
        switch (type) {
			case Boost.Type.IGBArrow:
				IncrementField_ArrowsChange(amount);
				break;
            case Boost.Type.IGBCharmBomb:
                IncrementField_CharmBombChange(amount);
                break;
            case Boost.Type.IGBSuperCharmStar:
                IncrementField_SuperCharmStarChange(amount);
                break;
            case Boost.Type.IGBSuperVolley:
                IncrementField_SuperVolleyChange(amount);
                break;
            case Boost.Type.PGB3Moves:
                IncrementField_ThreeMovesChange(amount);
                break;
            case Boost.Type.PGBArrowVolley:
                IncrementField_ArrowVolleyChange(amount);
                break;
            case Boost.Type.PGBMagicWand:
                IncrementField_MagicWandChange(amount);
                break;
        }
    }

    /// <summary>
    /// Emits the level snapshot that Setup stored, so it must run after Setup. Null properties such
    /// as LastLevelPlayedId are passed to Add as they are.
    /// </summary>
    protected void AddCommonLevelData()
    {
        Add(EventKey_LevelId, LastLevelPlayedId);
        Add(EventKey_LevelVersion, LastLevelPlayedVersion);
        Add(EventKey_LastLevelGamesPlayed, LastLevelGamesPlayedCount);
        Add(EventKey_LastLevelPath, LastNonMainPathGameEventId);
        Add(EventKey_ResettablePathAttemptCount, LastLevelResettablePathAttemptCount);
        Add(EventKey_LastLevelPassed, LastLevelPassed);
    }
    /// <summary>
    /// Reads only global state. It returns null unless the last level tapped was on the main path
    /// and at least one active, eligible event that applies to the main profile has a main-path
    /// type. Otherwise it builds an object mapping each such event's numeric EventType to its
    /// dictionary key.
    /// </summary>
    public static string ActiveMainPathEvents
    {
        get
        {
            if (Level.LastLevelTappedWasMainPath && LimitedTimeEventAssistant.HasInstance() &&
                LimitedTimeEventAssistant.Instance.localEvents != null && LevelProfile.Main != null)
            {
                IEnumerable<KeyValuePair<string, LimitedTimeEventAssistant.EventBase>> activeEvents = LimitedTimeEventAssistant
                    .Instance.localEvents.Events.Where(
                        localEvent => localEvent.Value.AppliesToLevel(LevelProfile.Main)
                                      && localEvent.Value.IsActive && localEvent.Value.IsEligible()	
                                      && IsMainPathEventType(localEvent.Value.Type)
                    );
                if (!activeEvents.Any())
                {
                    return null;
                }
                
                // Despite its name, first becomes true once an entry has been written, so every
                // later entry is preceded by a comma.
                bool first = false;
                StringBuilder jsonBuilder = new StringBuilder();
                jsonBuilder.Append("{");

                foreach (KeyValuePair<string, LimitedTimeEventAssistant.EventBase> value in activeEvents)
                {
                    try
                    {
                        // A type name that Enum.Parse cannot read throws before anything is
                        // appended, and the empty catch skips that event while leaving the
                        // separator logic intact.
                        int vortexType = (int) Enum.Parse(typeof(LimitedTimeEventAssistant.EventType),
                            value.Value.Type);
                        
                        if (first) jsonBuilder.Append(",");

                        jsonBuilder.Append("\"");
                        jsonBuilder.Append(vortexType.ToString());
                        jsonBuilder.Append("\":");
                        // The key is appended without quotes, so the value reads as a number only
                        // when the key is numeric. For example, keys 12 and 40 on events of types
                        // A and B give {"A":12,"B":40}, where A and B are the types' numbers.
                        jsonBuilder.Append(value.Key);

                        first = true;
                    }
                    catch
                    {
                        
                    }
                    

                }
                
                
                jsonBuilder.Append("}");

                return jsonBuilder.ToString();
            }

            return null;
        }
    }
    
    /// <summary>
    /// Enum.Parse matches the name case-sensitively and throws on a null or unknown name; every
    /// exception ends as false instead of reaching the caller.
    /// </summary>
    private static bool IsMainPathEventType(string type)
    {
        try
        {
            return _mainPathEventTypes.Contains((int) Enum.Parse(typeof(LimitedTimeEventAssistant.EventType), type));
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Numeric ids used as keys in the buff JSON; RewardTypeToVortex maps RewardType onto them, and
    /// None marks a type with no id.
    /// </summary>
    public enum BuffTypeVortexIds
    {
        None = -1,
        XMoves = 1,
        UnlimitedLives = 2,
        ColorBomb = 3,
        LineClear = 4,
        EnchantmentPotion = 5,
        MultiplyScrolls = 6,
        MultiplyStars = 7,
        MultiplyCrowns = 8,
        MultiplyMagicMatchPoint = 9,
    }

    /// <summary>
    /// Surface points under the names the offer and event screens use; the numbers are those of
    /// InAppPurchaseEventMonitor.SurfacePoint.
    /// </summary>
    public enum PurchaseSurfacePoint
    {
        LevelEndOffer = 5,
        SPECIAL_EVENT = 9
    }

    /// <summary>
    /// ActionTypeCode sends these integer values.
    /// </summary>
    public enum EventActionType
    {
        Unknown = 0,
        Start = 1,
        End = 2,
        Refill = 3,
        Buy = 4,
        Consume = 5,
        Collect = 6,
        Request = 7,
        Login = 8,
        View = 9,
    }

    /// <summary>
    /// The instant and duration variants of the same reward share one id, and every unlisted type
    /// gives None, which is -1.
    /// </summary>
    public static BuffTypeVortexIds RewardTypeToVortex(RewardType vortexId)
    {
        switch (vortexId)
        {
            case RewardType.moves_additive_duration:
            case RewardType.moves_additive_instant:
                return BuffTypeVortexIds.XMoves;
            
            case RewardType.crb_color_bomb:
                return BuffTypeVortexIds.ColorBomb;
            case RewardType.crb_enchantment_potion:
                return BuffTypeVortexIds.EnchantmentPotion;
            case RewardType.crb_line_clear:
                return BuffTypeVortexIds.LineClear;
            
            case RewardType.unlimited_lives:
                return BuffTypeVortexIds.UnlimitedLives;
            
            case RewardType.stars_multiplier_instant:
            case RewardType.stars_multiplier_duration:
                return BuffTypeVortexIds.MultiplyStars;
            case RewardType.crowns_multiplier_instant:
            case RewardType.crowns_multiplier_duration:
                return BuffTypeVortexIds.MultiplyCrowns;
            case RewardType.mm_multiplier_instant:
            case RewardType.mm_multiplier_duration:
                return BuffTypeVortexIds.MultiplyMagicMatchPoint;
            case RewardType.scrolls_multiplier_instant:
            case RewardType.scrolls_multiplier_duration:
                return BuffTypeVortexIds.MultiplyScrolls;
            default:
                return BuffTypeVortexIds.None;
        }
    }

    /// <summary>
    /// Lists each buff in _trackableBuffs that BoostAssistant reports active, as id to active
    /// count: with only crb_color_bomb active twice, it returns {"3":2}. Returns null when
    /// BoostAssistant.Instance is null or no tracked buff is active.
    /// </summary>
    public static string BuffsActive
    {
        get
        {
            if (BoostAssistant.Instance != null)
            {
                List<KeyValuePair<string, string>> currentBuffs = new List<KeyValuePair<string, string>>();
                
                for (int i = 0; i < _trackableBuffs.Length; i++)
                {
                    if (BoostAssistant.Instance.IsBuffActive(_trackableBuffs[i]))
                    {
                        int buffAmount = BoostAssistant.Instance.BuffsActiveCount(_trackableBuffs[i]);
                        string amount = buffAmount.ToString();
                        // The id is the enum's integer written as text, so ColorBomb becomes "3".
                        string vortexId = ((int)RewardTypeToVortex(_trackableBuffs[i])).ToString();
                            
                        currentBuffs.Add(new KeyValuePair<string, string>(vortexId, amount));
                    }
                }

                if (currentBuffs.Any())
                {
                    return ArrayToJson(currentBuffs);
                }

                return null;
            }

            return null;

        }
    }
    /// <summary>
    /// Moves buffs of either variant read the single CRBXMovesGrantedCount; types without a granted
    /// counter return null.
    /// </summary>
    public int? GetBuffGrantedAmout(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.crb_enchantment_potion:
                return CRBEnchantmentPotionGrantedCount;
                    
            case RewardType.crb_color_bomb:
                return CRBColorBombGrantedCount;
            
            case RewardType.crb_line_clear:
                return CRBLineClearGrantedCount;

            case RewardType.moves_additive_duration:
            case RewardType.moves_additive_instant:
                return CRBXMovesGrantedCount;
            
            default:
                return null;
        }
    }
    
    /// <summary>
    /// Reports the granted counts as id to count, in the fixed order XMoves, ColorBomb,
    /// EnchantmentPotion, LineClear, and skips null and zero counts: color bomb 2 and line clear 1
    /// give {"3":2,"4":1}. Returns null when nothing qualifies or when BoostAssistant.Instance is
    /// null, even though only this monitor's counters are read.
    /// </summary>
    public string BuffGrantedAmount
    {
        get
        {
            if (BoostAssistant.Instance != null)
            {
                
                List<KeyValuePair<string, string>> grantedBuffs = new List<KeyValuePair<string, string>>();

                if (CRBXMovesGrantedCount.HasValue)
                {
                    if (CRBXMovesGrantedCount.Value != 0)
                    {
                        // The XMoves id is taken through moves_additive_instant, the same reward
                        // that AddRewardData counts.
                        string vortexId = ((int)(RewardTypeToVortex(RewardType.moves_additive_instant))).ToString();
                            
                        grantedBuffs.Add(
                            new KeyValuePair<string, string>(vortexId, CRBXMovesGrantedCount.ToString())
                        );
                    }
                }
                
                if (CRBColorBombGrantedCount.HasValue)
                {
                    if (CRBColorBombGrantedCount.Value != 0)
                    {
                        string vortexId = ((int)(RewardTypeToVortex(RewardType.crb_color_bomb))).ToString();
                            
                        grantedBuffs.Add(
                            new KeyValuePair<string, string>(vortexId,  CRBColorBombGrantedCount.ToString())
                        );
                    }
                }
                
                if (CRBEnchantmentPotionGrantedCount.HasValue)
                {
                    if (CRBEnchantmentPotionGrantedCount.Value != 0)
                    {
                        string vortexId = ((int)(RewardTypeToVortex(RewardType.crb_enchantment_potion))).ToString();
                            
                        grantedBuffs.Add(
                            new KeyValuePair<string, string>(vortexId, CRBEnchantmentPotionGrantedCount.ToString())
                        );
                    }
                }
                
                if (CRBLineClearGrantedCount.HasValue)
                {
                    if (CRBLineClearGrantedCount.Value != 0)
                    {
                        string vortexId = ((int)(RewardTypeToVortex(RewardType.crb_line_clear))).ToString();
                            
                        grantedBuffs.Add(
                            new KeyValuePair<string, string>(vortexId, CRBLineClearGrantedCount.ToString())
                        );
                    }
                }

                if (grantedBuffs.Any())
                {
                    return ArrayToJson(grantedBuffs);
                }

                return null;
            }

            return null;

        }
    }
    
    public string BuffGrantedTime
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Wraps the entries in braces, so an empty list gives {}.
    /// </summary>
    public static string ArrayToJson(List<KeyValuePair<string, string>> entries)
    {
        StringBuilder jsonBuilder = new StringBuilder();
        jsonBuilder.Append("{");

        AddJsonArrayToText(entries, ref jsonBuilder);

        jsonBuilder.Append("}");

        return jsonBuilder.ToString();
    }
    
    /// <summary>
    /// Appends "key":value pairs separated by commas, with no braces and only the key quoted, so
    /// each value must already be valid JSON text. A null builder is replaced with a new one, and
    /// because the builder is passed by ref, the caller receives that instance.
    /// </summary>
    public static void AddJsonArrayToText(List<KeyValuePair<string, string>> entries, ref StringBuilder builder)
    {
        // Set after the first pair is written, so only later pairs get a leading comma.
        var first = false;
        
        if (builder == null)
        {
            builder = new StringBuilder();
        }
        
        foreach (KeyValuePair<string, string> entry in entries)
        {
            if (first)
            {
                builder.Append(",");
            }

            builder.Append("\"");
            builder.Append(entry.Key);
            builder.Append("\":");
            builder.Append(entry.Value);

            first = true;
        }
    }
}
