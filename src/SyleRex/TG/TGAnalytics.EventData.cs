/*
 * Defines the payload shapes for analytics events as plain classes nested in the static
 * TGAnalytics class. Each class is a set of public, mutable fields with no methods, constructors
 * or checks, so code that fills one in assigns the fields it knows and leaves the rest. Every
 * field is a long?, double? or string, so anything not assigned stays null and can still be told
 * apart from an explicit zero. All classes but ContentDownloadPerformanceData repeat the same
 * seven fields: UnlimitedLivesActive, the three Crb*Active fields, StreakCount, BuffActive and
 * TempCurrencyBalance. They are copied rather than inherited, so a change to that group has to be
 * made in each class.
 */
namespace SyleRex.TG
{
	public static partial class TGAnalytics
	{
		/// <summary>
		/// The largest payload here. It holds level identity and version, moves available and
		/// taken, counts per match kind, four target slots, two FPS figures and several resource
		/// changes. MinFPS and AvgFPS are the only double? fields; every other number, including
		/// values like LevelPassed and BonusBarFilled, is a long? rather than a bool or int.
		/// </summary>
		public class LevelData
		{
			public long? LifeChange = null;
			public long? ActionType = null;
			public long? Level = null;
			public long? LevelVer = null;
			public long? QuestLevelType = null;
			public long? GamesPlayedOnLevel = null;
			/// <summary>
			/// NonCoreGameEventId is a long? while CoreGameEventId further down is a string, so the
			/// two ids cannot be filled from one variable of the same type.
			/// </summary>
			public long? NonCoreGameEventId = null;
			public long? LevelPathAttempt = null;
			public long? CompletionStatus = null;
			public long? LevelPassed = null;
			public long? StarsAtStart = null;
			public long? IncrementalStarsEarned = null;
			public long? TotalTime = null;
			public long? TotalScore = null;
			/// <summary>
			/// LevelData records MovesAvailable but has no MovesRemaining, unlike ExtraMoveData,
			/// BoostData and ShopViewData.
			/// </summary>
			public long? MovesAvailable = null;
			public long? MovesTaken = null;
			public long? DirectMatches = null;
			public long? CascadeMatches = null;
			public long? BoardShuffles = null;
			public long? Match3 = null;
			public long? Match4 = null;
			public long? MatchTL = null;
			public long? Match5 = null;
			/// <summary>
			/// The target block holds at most four targets in numbered slots, each with Goal,
			/// Collected, Type, StrengthGoal and StrengthCollected. Slots that are not filled stay
			/// null. ExtraMoveData, BoostData and ShopViewData use the same names, so renaming a
			/// slot field means editing all four classes.
			/// </summary>
			public long? Target1Goal = null;
			public long? Target2Goal = null;
			public long? Target3Goal = null;
			public long? Target4Goal = null;
			public long? Target1Collected = null;
			public long? Target2Collected = null;
			public long? Target3Collected = null;
			public long? Target4Collected = null;
			public long? Target1Type = null;
			public long? Target2Type = null;
			public long? Target3Type = null;
			public long? Target4Type = null;
			public long? Target1StrengthGoal = null;
			public long? Target2StrengthGoal = null;
			public long? Target3StrengthGoal = null;
			public long? Target4StrengthGoal = null;
			public long? Target1StrengthCollected = null;
			public long? Target2StrengthCollected = null;
			public long? Target3StrengthCollected = null;
			public long? Target4StrengthCollected = null;
			public long? BonusBarFilled = null;
			public long? ExtraMovesPurchased = null;
			/// <summary>
			/// PgbUsed and IgbUsed close the target block in the other three classes that carry it.
			/// Here they sit among the resource fields instead.
			/// </summary>
			public long? PgbUsed = null;
			public long? IgbUsed = null;
			public string GameEventType = null;
			public double? MinFPS = null;
			public double? AvgFPS = null;
			public long? PathId = null;
			public long? ScrollChange = null;
			public long? CrbUsed = null;
			public long? UnlimitedLivesActive = null;
			public string CoreGameEventId = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			/// <summary>
			/// TournamentPointsEarned is held as a string, unlike the numeric counts around it.
			/// LevelPassOfferData follows the same pattern with ExtraTournamentPointsEarned.
			/// </summary>
			public string TournamentPointsEarned = null;
			public string BuffActive = null;
			/// <summary>
			/// The fields from here on have no initializer, but they still start null, since that
			/// is the default for string and for nullable value types.
			/// </summary>
			public string BadgesSpawned;
			public string BadgesCollected;
			public string TempCurrencyBalance;
			public string TournamentSegmentId;
			public long? TempCurrencyChange;
			public long? CherryChange = null;
		}

		/// <summary>
		/// Carries level context under Last-prefixed names (LastLevel, LastLevelVer, LastPathId,
		/// LastCoreGameEventId and so on) instead of the plain names LevelData uses. Copying from a
		/// LevelData means mapping Level to LastLevel, PathId to LastPathId and GamesPlayedOnLevel
		/// to GamesPlayedOnLastLevel by hand. GoldChange and CurrencyPlansId sit alongside
		/// LifeChange.
		/// </summary>
		public class LifeData
		{
			public long? GoldChange = null;
			public long? LastLevel = null;
			public long? LastLevelVer = null;
			public long? CurrencyPlansId = null;
			public long? LastNonCoreGameEventId = null;
			public long? LastLevelPathAttempt = null;
			public long? LastLevelPassed = null;
			public long? GamesPlayedOnLastLevel = null;
			public long? LifeChange = null;
			public long? ActionType = null;
			public long? LastPathId = null;
			public long? UnlimitedLivesActive = null;
			public string LastCoreGameEventId = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public string TournamentSegmentId;
		}
		
		/// <summary>
		/// Shares the plain-named level context, seven Igb/Pgb change fields and the four-slot
		/// target block with BoostData. It differs by MovesPlansId, PurchaseCount and MovesCount
		/// where BoostData has BoostType. Both classes end with MovesRemaining, which LevelData
		/// lacks.
		/// </summary>
		public class ExtraMoveData
		{
			public long? GoldChange = null;
			public long? ActionType = null;
			public long? Level = null;
			public long? LevelVer = null;
			public long? MovesPlansId = null;
			public long? GamesPlayedOnLevel = null;
			public long? NonCoreGameEventId = null;
			public long? LevelPathAttempt = null;
			public long? CompletionStatus = null;
			public long? PurchaseCount = null;
			public long? MovesCount = null;
			public long? PathId = null;
			public long? IgbArrowChange = null;
			public long? IgbSuperCharmStarChange = null;
			public long? IgbSuperVolleyChange = null;
			public long? IgbCharmBombChange = null;
			public long? PgbMagicWandChange = null;
			public long? Pgb3MovesChange = null;
			public long? PgbArrowVolleyChange = null;
			public long? UnlimitedLivesActive = null;
			public string CoreGameEventId = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public string TournamentSegmentId;
			public long? MovesTaken = null;
			public long? Target1Goal = null;
			public long? Target2Goal = null;
			public long? Target3Goal = null;
			public long? Target4Goal = null;
			public long? Target1Collected = null;
			public long? Target2Collected = null;
			public long? Target3Collected = null;
			public long? Target4Collected = null;
			public long? Target1Type = null;
			public long? Target2Type = null;
			public long? Target3Type = null;
			public long? Target4Type = null;
			public long? Target1StrengthGoal = null;
			public long? Target2StrengthGoal = null; 
			public long? Target3StrengthGoal = null;
			public long? Target4StrengthGoal = null;
			public long? Target1StrengthCollected = null;
			public long? Target2StrengthCollected = null;
			public long? Target3StrengthCollected = null;
			public long? Target4StrengthCollected = null;
			public long? PgbUsed = null;
			public long? IgbUsed = null;
			public long? MovesRemaining = null;
		}
		/// <summary>
		/// Matches ExtraMoveData field for field apart from BoostType, which takes the place of
		/// MovesPlansId, PurchaseCount and MovesCount. A field added to one of the two usually
		/// needs a decision about the other.
		/// </summary>
		public class BoostData
		{
			public long? GoldChange = null;
			public long? ActionType = null;
			public long? Level = null;
			public long? LevelVer = null;
			public long? BoostType = null;
			public long? GamesPlayedOnLevel = null;
			public long? NonCoreGameEventId = null;
			public long? LevelPathAttempt = null;
			public long? CompletionStatus = null;
			public long? PgbMagicWandChange = null;
			public long? IgbArrowChange = null;
			public long? Pgb3MovesChange = null;
			public long? PgbArrowVolleyChange = null;
			public long? IgbSuperCharmStarChange = null;
			public long? IgbCharmBombChange = null;
			public long? IgbSuperVolleyChange = null;
			public long? PathId = null;
			public long? UnlimitedLivesActive = null;
			public string CoreGameEventId = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public string TournamentSegmentId;
			public long? MovesTaken = null;
			public long? Target1Goal = null;
			public long? Target2Goal = null;
			public long? Target3Goal = null;
			public long? Target4Goal = null;
			public long? Target1Collected = null;
			public long? Target2Collected = null;
			public long? Target3Collected = null;
			public long? Target4Collected = null;
			public long? Target1Type = null;
			public long? Target2Type = null;
			public long? Target3Type = null;
			public long? Target4Type = null;
			public long? Target1StrengthGoal = null;
			public long? Target2StrengthGoal = null; 
			public long? Target3StrengthGoal = null;
			public long? Target4StrengthGoal = null;
			public long? Target1StrengthCollected = null;
			public long? Target2StrengthCollected = null;
			public long? Target3StrengthCollected = null;
			public long? Target4StrengthCollected = null;
			public long? PgbUsed = null;
			public long? IgbUsed = null;
			public long? MovesRemaining = null;
		}

		/// <summary>
		/// Has no level context at all. It holds only CherryChange, GoldChange, ActionType and
		/// HarvestCount beyond the shared seven fields.
		/// </summary>
		public class CherryTreeData
		{
			public long? CherryChange = null;
			public long? ActionType = null;
			public long? HarvestCount = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public long? GoldChange = null;
		}

		/// <summary>
		/// Grants are recorded as one long? change per resource: gold, lives, cherries and seven
		/// Igb/Pgb items. PrizeBoxType and PrizeBoxSource sit beside them, and no level or event
		/// context is kept.
		/// </summary>
		public class PrizeBoxData
		{
			public long? GoldChange = null;
			public long? LifeChange = null;
			public long? CherryChange = null;
			public long? IgbArrowChange = null;
			public long? PgbMagicWandChange = null;
			public long? Pgb3MovesChange = null;
			public long? PgbArrowVolleyChange = null;
			public long? IgbSuperCharmStarChange = null;
			public long? IgbCharmBombChange = null;
			public long? IgbSuperVolleyChange = null;
			public long? ActionType = null;
			public long? PrizeBoxType = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public long? PrizeBoxSource;
		}
		
		/// <summary>
		/// Puts granted amounts next to the active flags. CrbColorBombActive and its siblings sit
		/// beside CrbColorBombGrantedCount and the other granted counts, and
		/// UnlimitedLivesGrantedTime sits beside UnlimitedLivesActive, so one payload can report
		/// both. The Crb counts and the lives time are long?, but BuffGrantedTime and
		/// BuffGrantedCount are strings, like BuffActive.
		/// </summary>
		public class GameEventRewardData
		{
			public long? GoldChange = null;
			public long? IgbArrowChange = null;
			public long? PgbMagicWandChange = null;
			public long? Pgb3MovesChange = null;
			public long? PgbArrowVolleyChange = null;
			public long? IgbSuperCharmStarChange = null;
			public long? IgbCharmBombChange = null;
			public long? IgbSuperVolleyChange = null;
			public long? ActionType = null;
			public long? LastLevel = null;
			public long? LastLevelVer = null;
			public long? RewardVariant = null;
			public long? GameEventId = null;
			/// <summary>
			/// Level context here is a Last-prefixed subset with LastLevelPathAttempt. It has no
			/// LastNonCoreGameEventId or LastCoreGameEventId, so code shared with LifeData or
			/// TaleData has to skip those.
			/// </summary>
			public long? LastLevelPathAttempt = null;
			public long? LastLevelPassed = null;
			public string GameEventType = null;
			public long? LastPathId = null;
			public long? CherryChange = null;
			public long? ScrollChange = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? LifeChange = null;
			public long? UnlimitedLivesGrantedTime = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? CrbColorBombGrantedCount = null;
			public long? CrbEnchantmentPotionGrantedCount = null;
			public long? CrbLineClearGrantedCount = null;
			public long? StreakCount = null;
			public long? RewardSource;
			public string BuffActive = null;
			public string BuffGrantedTime = null;
			public string BuffGrantedCount = null;
			public string TempCurrencyBalance;
			public long? TempCurrencyChange;
			public string TournamentSegmentId;
			public long? PreviousLeague;
		}
		
		/// <summary>
		/// Holds only GoldChange and ActionType beyond the shared seven fields.
		/// </summary>
		public class LapsedSpenderData
		{
			public long? GoldChange = null;
			public long? ActionType = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
		}
		
		/// <summary>
		/// Every ad field is a long?: AdType, AdSource, AdNetwork, AdContentLength, AdAccepted,
		/// AdStreak and RewardType. The reward side reuses the granted-count and Buff string fields
		/// from GameEventRewardData, together with CherryChange, LifeChange and GoldChange.
		/// </summary>
		public class AdData
		{
			public long? CherryChange = null;
			public long? ActionType = null;
			public long? AdType = null;
			public long? AdSource = null;
			public long? AdContentLength = null;
			public long? AdAccepted = null;
			public long? Level = null;
			public long? LevelVer = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? CrbColorBombGrantedCount = null;
			public long? CrbEnchantmentPotionGrantedCount = null;
			public long? CrbLineClearGrantedCount = null;
			public long? StreakCount = null;
			public long? GameEventId = null;
			public long? AdStreak = null;
			public string BuffActive = null;
			public string BuffGrantedTime = null;
			public string BuffGrantedCount = null;
			public long? LifeChange = null;
			public long? AdNetwork;
			public long? RewardType;
			public string TempCurrencyBalance;
			public long? GoldChange;
		}
		
		/// <summary>
		/// Quest progress is held as two pairs, GoalsCompleted against TotalGoals and ProgressUnits
		/// against TotalUnits. Nothing here keeps a count within its total or ensures a total is
		/// set. QuestId and QuestsViewed are strings; QuestType, QuestCompleted and
		/// DailyChallengeLevel are long?.
		/// </summary>
		public class QuestData
		{
			public long? GoldChange = null;
			public long? CherryChange = null;
			public long? ActionType = null;
			public long? QuestType = null;
			public long? DailyChallengeLevel = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public long? IgbArrowChange = null;
			public long? PgbMagicWandChange = null;
			public long? Pgb3MovesChange = null;
			public long? PgbArrowVolleyChange = null;
			public long? IgbSuperCharmStarChange = null;
			public long? IgbCharmBombChange = null;
			public long? IgbSuperVolleyChange = null;
			public long? LifeChange = null;
			public long? ScrollChange = null;
			public long? UnlimitedLivesGrantedTime = null;
			public long? CrbColorBombGrantedCount = null;
			public long? CrbLineClearGrantedCount = null;
			public long? CrbEnchantmentPotionGrantedCount = null;
			public string BuffGrantedCount = null;
			public string BuffGrantedTime = null;
			public string QuestId;
			public long? QuestCompleted;
			public long? GoalsCompleted;
			public long? TotalGoals;
			public long? ProgressUnits;
			public long? TotalUnits;
			public string QuestsViewed;
		}

		/// <summary>
		/// Holds only ActionType and PermissionGranted beyond the shared seven fields.
		/// PermissionGranted is a long? rather than a bool.
		/// </summary>
		public class PushNotificationData
		{
			public long? ActionType = null;
			public long? PermissionGranted = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
		}
		
		/// <summary>
		/// FbId is a long? while FirstName, LastName, Email and Gender are plain strings. The class
		/// stores whatever it is handed, with no format checks. RequestsSentApp and
		/// RequestsSentNonApp are separate counters, and the Gift*, Request* and LoginSource fields
		/// are long?.
		/// </summary>
		public class FacebookData
		{
			public long? ActionType = null;
			public long? GiftType = null;
			public long? GiftSource = null;
			public long? RequestType = null;
			public long? RequestSource = null;
			public long? RequestsSentApp = null;
			public long? LoginSource = null;
			public long? FbId = null;
			public string FirstName = null;
			public string LastName = null;
			public string Email = null;
			public long? RequestsSentNonApp = null;
			public long? LifeChange = null;
			public string Gender = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
		}
		
		/// <summary>
		/// One of the few classes with no ActionType. It holds a string CocosId plus the shared
		/// seven fields.
		/// </summary>
		public class AppUpgradeData
		{
			public string CocosId = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
		}
		
		/// <summary>
		/// FtueType is a long? but FeatureType is a string, so the two cannot be filled from the
		/// same kind of value. LevelAtFtue is a plain level number without a version field.
		/// </summary>
		public class FTUEData
		{
			public long? ScrollChange = null;
			public long? ActionType = null;
			public long? FtueType = null;
			public string FeatureType = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? LevelAtFtue = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
		}
		
		/// <summary>
		/// Combines Last-prefixed level context, like LifeData, with TaleId, ChapterId, TaskGroupId
		/// and TaskId, all long?. LoadTime is the only double? here.
		/// </summary>
		public class TaleData
		{
			public long? ScrollChange = null;
			public long? ActionType = null;
			public long? LastLevel = null;
			public long? LastLevelVer = null;
			public long? GamesPlayedOnLastLevel = null;
			public long? LastNonCoreGameEventId = null;
			public long? LastLevelPassed = null;
			public long? TaleId = null;
			public long? TaskGroupId = null;
			public long? TaskId = null;
			public long? LastPathId = null;
			public double? LoadTime = null;
			public long? ChapterId = null;
			public long? UnlimitedLivesActive = null;
			public string LastCoreGameEventId = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public string TournamentSegmentId;
		}
		
		/// <summary>
		/// DownloadTime is a double?, as in ContentDownloadPerformanceData. LastLevel is the only
		/// level field and comes without LastLevelVer.
		/// </summary>
		public class TaleDownloadData
		{
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? ActionType = null;
			public long? TaleId = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? StreakCount = null;
			public double? DownloadTime = null;
			public string BuffActive = null;
			public string TempCurrencyBalance;
			public long? LastLevel;
		}
		
		/// <summary>
		/// Carries a long? Balance next to each of its eleven long? Change fields, for example
		/// GoldChange with GoldBalance and ScrollChange with ScrollBalance. Nothing links a pair,
		/// so each side must be set on its own. TempCurrencyChange is a long?, but its
		/// TempCurrencyBalance partner is a string.
		/// </summary>
		public class LevelPassOfferData
		{
			public long? GoldChange = null;
			public long? IgbArrowChange = null;
			public long? PgbMagicWandChange = null;
			public long? Pgb3MovesChange = null;
			public long? PgbArrowVolleyChange = null;
			public long? IgbSuperCharmStarChange = null;
			public long? IgbCharmBombChange = null;
			public long? IgbSuperVolleyChange = null;
			public long? ActionType = null;
			public long? LastLevel = null;
			public long? LastLevelVer = null;
			public long? LastNonCoreGameEventId = null;
			public long? LastLevelPassed = null;
			public long? LastPathId = null;
			public long? CherryChange = null;
			public long? ScrollChange = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? LifeChange = null;
			public long? UnlimitedLivesGrantedTime = null;
			public long? CrbEnchantmentPotionActive = null;
			public long? CrbColorBombGrantedCount = null;
			public long? CrbEnchantmentPotionGrantedCount = null;
			public long? CrbLineClearGrantedCount = null;
			public long? StreakCount = null;
			/// <summary>
			/// Offer fields start here. MaxOfferCount, OfferId and OfferNumber are long?, while
			/// OfferInfo is a free string.
			/// </summary>
			public long? CompletionStatus;
			public long? MaxOfferCount;
			public long? OfferId;
			public long? OfferNumber;
			public string LastCoreGameEventId;
			public string OfferInfo;
			public long? GamesPlayedOnLastLevel;
			public string ExtraTournamentPointsEarned;
			public long? GoldBalance;
			public long? LifeBalance;
			public long? CherryBalance;
			public long? IgbArrowBalance;
			public long? PgbMagicWandBalance;
			public long? Pgb3MovesBalance;
			public long? PgbArrowVolleyBalance;
			public long? IgbSuperCharmStarBalance;
			public long? IgbCharmBombBalance;
			public long? IgbSuperVolleyBalance;
			public long? ScrollBalance;
			public string BuffActive = null;
			public string BuffGrantedTime = null;
			public string BuffGrantedCount = null;
			public long? AdNetwork;
			public string TempCurrencyBalance;
			public long? TempCurrencyChange;
			/// <summary>
			/// BadgeEvent is a long? here, while LevelData records badges as the strings
			/// BadgesSpawned and BadgesCollected.
			/// </summary>
			public long? BadgeEvent;
			public string TournamentSegmentId;
		}
		
		/// <summary>
		/// The only class without the shared seven fields or an ActionType. It holds two long?
		/// fields, ContentType and ContentPlacement, and two double? timings, DownloadTime and
		/// WaitTime.
		/// </summary>
		public class ContentDownloadPerformanceData
		{
			public long? ContentType = null;
			public long? ContentPlacement = null;
			public double? DownloadTime = null;
			public double? WaitTime = null;
		}
		
		/// <summary>
		/// Two item changes are named differently from most classes: IgbSuperCharmChange and
		/// IgbSuperArrowVolleyChange, where others use IgbSuperCharmStarChange and
		/// IgbSuperVolleyChange. Code copying item changes into or out of this class must map those
		/// two by hand; ActivityRewardData uses the same names as this class.
		/// </summary>
		public class LimitedTimeShopData
		{
			public long? ActionType = null;
			/// <summary>
			/// OfferType is a long? here but a string in ShopViewData, so a value cannot be copied
			/// between the two without conversion.
			/// </summary>
			public long? OfferType = null;
			public long? GameEventId = null;
			public long? TempCurrencyType = null;
			public long? RewardType = null;
			public long? OfferTier = null;
			public long? TradeStreak = null;
			public long? TempCurrencyChange = null;
			public string TempCurrencyBalance = null;
			public long? GoldChange = null;
			public long? LifeChange = null;
			public long? CherryChange = null;
			public long? IgbArrowChange = null;
			public long? PgbMagicWandChange = null;
			public long? Pgb3MovesChange = null;
			public long? PgbArrowVolleyChange = null;
			public long? IgbSuperCharmChange = null;
			public long? IgbCharmBombChange = null;
			public long? IgbSuperArrowVolleyChange = null;
			public long? ScrollChange = null;
			public long? StreakCount = null;
			public long? UnlimitedLivesActive = null;
			public long? CrbColorBombActive = null;
			public long? CrbLineClearActive = null;
			public long? CrbEnchantmentPotionActive = null;
			public string BuffActive = null;
		}

		/// <summary>
		/// Has no ActionType. LeagueChange and PreviousLeague are both long?. Level context is the
		/// Last-prefixed subset without LastNonCoreGameEventId or GamesPlayedOnLastLevel.
		/// </summary>
		public class LeagueData
		{
			public long? LeagueChange = null;
			public long? GameEventId = null;
			public long? LastLevelPassed = null;
			public long? LastLevel = null;
			public long? LastLevelVer = null;
			public long? StreakCount = null;
			public long? UnlimitedLivesActive = null;
			public long? LastPathId = null;
			public string TempCurrencyBalance = null;
			public string BuffActive = null;
			public string TournamentSegmentId;
			public long? PreviousLeague;
			public long? CrbColorBombActive;
			public long? CrbLineClearActive;
			public long? CrbEnchantmentPotionActive;
			public long? GoldChange;
		}
		
		/// <summary>
		/// No field here has an initializer, yet every field still starts null. It holds both
		/// SalePackageId as a long? and PackageId as a string, so the two ids need separate
		/// handling.
		/// </summary>
		public class ActivityRewardData
		{
			public long? RewardSource;
			public long? ActionType;
			public long? GoldChange;
			public long? LifeChange;
			public long? CherryChange;
			public long? IgbArrowChange;
			public long? PgbMagicWandChange;
			public long? Pgb3MovesChange;
			public long? PgbArrowVolleyChange;
			public long? IgbSuperCharmChange;
			public long? IgbCharmBombChange;
			public long? IgbSuperArrowVolleyChange;
			public long? SalePackageId;
			public long? ScrollChange;
			public long? StreakCount;
			public long? UnlimitedLivesActive;
			public string TempCurrencyBalance;
			public string BuffActive;
			public long? CrbColorBombActive;
			public long? CrbLineClearActive;
			public long? CrbEnchantmentPotionActive;
			public string PackageId;
		}
		
		/// <summary>
		/// Holds only ActionType, GameEventId and RewardSource beyond the shared seven fields.
		/// </summary>
		public class RewardPreviewData
		{
			public long? ActionType;
			public long? GameEventId;
			public long? RewardSource;
			public long? StreakCount;
			public long? UnlimitedLivesActive;
			public string TempCurrencyBalance;
			public string BuffActive;
			public long? CrbColorBombActive;
			public long? CrbLineClearActive;
			public long? CrbEnchantmentPotionActive;
		}
		
		/// <summary>
		/// Merges the Last-prefixed level context with the four-slot target block, MovesTaken,
		/// MovesRemaining, PgbUsed and IgbUsed, plus shop fields. MutationId, SegmentId, OfferType
		/// and LastCoreGameEventId are strings, while ShopType, SurfacePoint, SalePackageId and
		/// SalePackageTierId are long?. CherryAvailable and AreYouSure are long? too.
		/// </summary>
		public class ShopViewData
		{
			public long? LastLevel;
			public long? LastLevelVer;
			public long? LastNonCoreGameEventId;
			public long? LastLevelPassed;
			public long? GamesPlayedOnLastLevel;
			public long? LastPathId;
			public long? ActionType;
			public long? ShopType;
			public long? SalePackageId;
			public string MutationId;
			public string SegmentId;
			public long? UnlimitedLivesActive;
			public long? SalePackageTierId;
			public long? CrbColorBombActive;
			public long? CrbLineClearActive;
			public long? SurfacePoint;
			public long? CrbEnchantmentPotionActive;
			public long? StreakCount;
			public string BuffActive;
			public string TempCurrencyBalance;
			public long? CherryAvailable;
			public string OfferType;
			public string LastCoreGameEventId;
			public long? AreYouSure;
			public long? MovesTaken;
			public long? Target1Goal;
			public long? Target2Goal;
			public long? Target3Goal;
			public long? Target4Goal;
			public long? Target1Collected;
			public long? Target2Collected;
			public long? Target3Collected;
			public long? Target4Collected;
			public long? Target1Type;
			public long? Target2Type;
			public long? Target3Type;
			public long? Target4Type;
			public long? Target1StrengthGoal;
			public long? Target2StrengthGoal;
			public long? Target3StrengthGoal;
			public long? Target4StrengthGoal;
			public long? Target1StrengthCollected;
			public long? Target2StrengthCollected;
			public long? Target3StrengthCollected;
			public long? Target4StrengthCollected;
			public long? PgbUsed;
			public long? IgbUsed;
			public string TournamentSegmentId;
			public long? MovesRemaining;
		}
	}
}
