/*
 * Declares typed static properties over trait paths, grouped into nested classes inside TGTraits.
 * Every getter calls one of the private Get helpers and every setter calls the matching Set helper
 * with the same literal path, so each property goes through the TraitsController with the init
 * check and OverrideIfExists writes. The helper chosen fixes the stored type: long? for counts and
 * ids, double? for fractional values, bool? for flags, string for text and System.DateTime? for
 * dates. Outside the first class, each path starts with its class name and a dot.
 */
using JetBrains.Annotations;
using SyleRex.TG.General.Traits;

namespace SyleRex.TG
{
	public static partial class TGTraits
	{
		            /// <summary>
		            /// Unlike the other groups, these paths start with a dollar sign and a Profile
		            /// or Device prefix instead of the class name; only the literal decides which
		            /// trait is touched.
		            /// </summary>
		            public static class CharmKingExtensions
            {
                /// <summary>
                /// Setting 250 calls SetInt("$Profile.TotalFriends", 250), which after the init
                /// check reaches SetIntTrait with OverrideIfExists; before initialization the write
                /// does nothing and a read gives null.
                /// </summary>
                public static long? TotalFriends
                {
                    // UsedImplicitly is placed on each accessor, so every getter and setter is
                    // marked separately for JetBrains analyzers.
                    [UsedImplicitly] get { return GetInt("$Profile.TotalFriends"); }
                    [UsedImplicitly] set { SetInt("$Profile.TotalFriends", value); }
                }
                /// <summary>
                /// Gender is free text: no value is checked here, and null is passed straight on to
                /// SetStringTrait.
                /// </summary>
                public static string Gender
                {
                    [UsedImplicitly] get { return GetString("$Profile.Gender"); }
                    [UsedImplicitly] set { SetString("$Profile.Gender", value); }
                }
                public static string Country
                {
                    // Country sits under the $Device prefix while its neighbours use $Profile, so
                    // it is keyed apart from them even though it shares this class.
                    [UsedImplicitly] get { return GetString("$Device.Country"); }
                    [UsedImplicitly] set { SetString("$Device.Country", value); }
                }
            }
                            /// <summary>
                            /// Per-player progress and counters under the GameActivity. prefix;
                            /// most are long? counts or ids, mixed with bool? flags, double? rates
                            /// and one date.
                            /// </summary>
                            public static class GameActivity
            {
                /// <summary>
                /// The path string appears twice, once in each accessor; renaming one without the
                /// other makes reads and writes hit different traits.
                /// </summary>
                public static long? TotalStarsEarned_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.TotalStarsEarned_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.TotalStarsEarned_Player", value); }
                }
                /// <summary>
                /// TotalGamesPlayed and TotalGamesPlayed_Player are separate paths, so writing one
                /// leaves the other unchanged.
                /// </summary>
                public static long? TotalGamesPlayed
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.TotalGamesPlayed"); }
                    [UsedImplicitly] set { SetInt("GameActivity.TotalGamesPlayed", value); }
                }
                public static long? TotalGamesPlayed_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.TotalGamesPlayed_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.TotalGamesPlayed_Player", value); }
                }
                /// <summary>
                /// Stored as long?, so assigning an int level such as 42 widens to 42L before
                /// SetInt receives it.
                /// </summary>
                public static long? HighestLevel_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.HighestLevel_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.HighestLevel_Player", value); }
                }
                /// <summary>
                /// Flags are bool?, so there are three states: true, false and null, and null is
                /// also what a failed init check returns.
                /// </summary>
                public static bool? AtEndOfContent_Player
                {
                    [UsedImplicitly] get { return GetBool("GameActivity.AtEndOfContent_Player"); }
                    [UsedImplicitly] set { SetBool("GameActivity.AtEndOfContent_Player", value); }
                }
                public static long? LastLevelPlayed_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.LastLevelPlayed_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.LastLevelPlayed_Player", value); }
                }
                /// <summary>
                /// The 7- and 14-day game counts are stored as assigned; this class does not
                /// compute them from other traits.
                /// </summary>
                public static long? GamesPlayedLast7Days_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.GamesPlayedLast7Days_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.GamesPlayedLast7Days_Player", value); }
                }
                public static long? GamesPlayedLast14Days_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.GamesPlayedLast14Days_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.GamesPlayedLast14Days_Player", value); }
                }
                /// <summary>
                /// Uses the double helpers, so a value like 2.5 keeps its fractional part;
                /// switching to GetInt would change which typed controller method serves this path.
                /// </summary>
                public static double? GamesPerSession_Player
                {
                    [UsedImplicitly] get { return GetDouble("GameActivity.GamesPerSession_Player"); }
                    [UsedImplicitly] set { SetDouble("GameActivity.GamesPerSession_Player", value); }
                }
                /// <summary>
                /// GamesPerDay_Player is a double? like GamesPerSession_Player, and neither is
                /// derived from the game counts in this class.
                /// </summary>
                public static double? GamesPerDay_Player
                {
                    [UsedImplicitly] get { return GetDouble("GameActivity.GamesPerDay_Player"); }
                    [UsedImplicitly] set { SetDouble("GameActivity.GamesPerDay_Player", value); }
                }
                public static long? GamesAtHighestLevel_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.GamesAtHighestLevel_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.GamesAtHighestLevel_Player", value); }
                }
                /// <summary>
                /// Written as System.DateTime? because this file has no using directive for System.
                /// </summary>
                public static System.DateTime? EndOfContentReachedDate_Player
                {
                    [UsedImplicitly] get { return GetDateTime("GameActivity.EndOfContentReachedDate_Player"); }
                    [UsedImplicitly] set { SetDateTime("GameActivity.EndOfContentReachedDate_Player", value); }
                }
                public static long? DaysAtHighestLevel_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.DaysAtHighestLevel_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.DaysAtHighestLevel_Player", value); }
                }
                /// <summary>
                /// The three Current…Id properties are independent long? paths, and nothing here
                /// keeps them consistent with one another, so a caller changing one must update the
                /// others itself.
                /// </summary>
                public static long? CurrentTaleId_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.CurrentTaleId_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.CurrentTaleId_Player", value); }
                }
                public static long? CurrentChapterId_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.CurrentChapterId_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.CurrentChapterId_Player", value); }
                }
                public static long? CurrentTaskId_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.CurrentTaskId_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.CurrentTaskId_Player", value); }
                }
                public static bool? TaleActive_Player
                {
                    [UsedImplicitly] get { return GetBool("GameActivity.TaleActive_Player"); }
                    [UsedImplicitly] set { SetBool("GameActivity.TaleActive_Player", value); }
                }
                /// <summary>
                /// DailyAdView has no _Player suffix, unlike most paths in this group; the literal
                /// must stay exact, suffix included, to reach the same trait.
                /// </summary>
                public static long? DailyAdView
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.DailyAdView"); }
                    [UsedImplicitly] set { SetInt("GameActivity.DailyAdView", value); }
                }
                /// <summary>
                /// Stored as a plain long?; no enumeration is offered here, so callers pass the
                /// numeric status directly.
                /// </summary>
                public static long? TournamentLeagueStatus_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.TournamentLeagueStatus_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.TournamentLeagueStatus_Player", value); }
                }
                /// <summary>
                /// HighestLevelFails_Player and FirstLevelFailed_Player are plain long? traits, and
                /// assigning either has no effect on HighestLevel_Player.
                /// </summary>
                public static long? HighestLevelFails_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.HighestLevelFails_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.HighestLevelFails_Player", value); }
                }
                public static long? FirstLevelFailed_Player
                {
                    [UsedImplicitly] get { return GetInt("GameActivity.FirstLevelFailed_Player"); }
                    [UsedImplicitly] set { SetInt("GameActivity.FirstLevelFailed_Player", value); }
                }
            }
                            /// <summary>
                            /// Counters and balances under the Economy. prefix; every one goes
                            /// through the long? helpers, so fractional amounts cannot be kept
                            /// here.
                            /// </summary>
                            public static class Economy
            {
                /// <summary>
                /// Each item pairs a …UseCount_Player path with a …Balance path; they are separate
                /// traits, so setting one never updates the other.
                /// </summary>
                public static long? PGBMagicWandUseCount_Player
                {
                    [UsedImplicitly] get { return GetInt("Economy.PGBMagicWandUseCount_Player"); }
                    [UsedImplicitly] set { SetInt("Economy.PGBMagicWandUseCount_Player", value); }
                }
                /// <summary>
                /// Every write replaces the stored value because SetInt uses OverrideIfExists: to
                /// add 5 to a balance of 20, read 20, add 5 and assign 25.
                /// </summary>
                public static long? PGBMagicWandBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.PGBMagicWandBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.PGBMagicWandBalance", value); }
                }
                public static long? PGBArrowVolleyUseCount_Player
                {
                    [UsedImplicitly] get { return GetInt("Economy.PGBArrowVolleyUseCount_Player"); }
                    [UsedImplicitly] set { SetInt("Economy.PGBArrowVolleyUseCount_Player", value); }
                }
                public static long? PGBArrowVolleyBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.PGBArrowVolleyBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.PGBArrowVolleyBalance", value); }
                }
                public static long? PGB3MovesUseCount_Player
                {
                    [UsedImplicitly] get { return GetInt("Economy.PGB3MovesUseCount_Player"); }
                    [UsedImplicitly] set { SetInt("Economy.PGB3MovesUseCount_Player", value); }
                }
                public static long? PGB3MovesBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.PGB3MovesBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.PGB3MovesBalance", value); }
                }
                /// <summary>
                /// MovesCurrencyUse, LivesCurrencyUse and BoostsCurrencyUse have no _Player suffix,
                /// unlike the use counts above them.
                /// </summary>
                public static long? MovesCurrencyUse
                {
                    [UsedImplicitly] get { return GetInt("Economy.MovesCurrencyUse"); }
                    [UsedImplicitly] set { SetInt("Economy.MovesCurrencyUse", value); }
                }
                public static long? LivesCurrencyUse
                {
                    [UsedImplicitly] get { return GetInt("Economy.LivesCurrencyUse"); }
                    [UsedImplicitly] set { SetInt("Economy.LivesCurrencyUse", value); }
                }
                public static long? IGBSuperCharmStarUseCount_Player
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBSuperCharmStarUseCount_Player"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBSuperCharmStarUseCount_Player", value); }
                }
                public static long? IGBSuperCharmStarBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBSuperCharmStarBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBSuperCharmStarBalance", value); }
                }
                public static long? IGBCharmBombUseCount_Player
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBCharmBombUseCount_Player"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBCharmBombUseCount_Player", value); }
                }
                public static long? IGBCharmBombBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBCharmBombBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBCharmBombBalance", value); }
                }
                public static long? IGBSuperVolleyUseCount_Player
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBSuperVolleyUseCount_Player"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBSuperVolleyUseCount_Player", value); }
                }
                public static long? IGBSuperVolleyBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBSuperVolleyBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBSuperVolleyBalance", value); }
                }
                public static long? IGBArrowUseCount_Player
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBArrowUseCount_Player"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBArrowUseCount_Player", value); }
                }
                public static long? IGBArrowBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.IGBArrowBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.IGBArrowBalance", value); }
                }
                /// <summary>
                /// Assigning null forwards null to SetIntTrait, and the controller decides what
                /// that does to the stored balance.
                /// </summary>
                public static long? GoldBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.GoldBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.GoldBalance", value); }
                }
                /// <summary>
                /// GoldBalance and the balances after it have no paired use-count path in this
                /// class.
                /// </summary>
                public static long? CherryBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.CherryBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.CherryBalance", value); }
                }
                public static long? BoostsCurrencyUse
                {
                    [UsedImplicitly] get { return GetInt("Economy.BoostsCurrencyUse"); }
                    [UsedImplicitly] set { SetInt("Economy.BoostsCurrencyUse", value); }
                }
                public static long? LifeBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.LifeBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.LifeBalance", value); }
                }
                public static long? ScrollBalance
                {
                    [UsedImplicitly] get { return GetInt("Economy.ScrollBalance"); }
                    [UsedImplicitly] set { SetInt("Economy.ScrollBalance", value); }
                }
            }
                            /// <summary>
                            /// Player settings and attributes under PlayerProfile.; the group mixes
                            /// bool? switches, double? scores and amounts, string install fields
                            /// and one long? count.
                            /// </summary>
                            public static class PlayerProfile
            {
                /// <summary>
                /// SessionsPlayedD3_Player is a long? count under the profile prefix, kept apart
                /// from the GameEngagement session counts.
                /// </summary>
                public static long? SessionsPlayedD3_Player
                {
                    [UsedImplicitly] get { return GetInt("PlayerProfile.SessionsPlayedD3_Player"); }
                    [UsedImplicitly] set { SetInt("PlayerProfile.SessionsPlayedD3_Player", value); }
                }
                /// <summary>
                /// PlayTasteBuds and AdEligible are nullable flags; a null from the getter can come
                /// from the failed init check as well as from the controller.
                /// </summary>
                public static bool? PlayTasteBuds
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.PlayTasteBuds"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.PlayTasteBuds", value); }
                }
                public static bool? AdEligible
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.AdEligible"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.AdEligible", value); }
                }
                /// <summary>
                /// SoundFXEnabled, MusicEnabled and AlertsEnabled are independent nullable flags,
                /// and each reads null before initialization, not false.
                /// </summary>
                public static bool? SoundFXEnabled
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.SoundFXEnabled"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.SoundFXEnabled", value); }
                }
                public static bool? MusicEnabled
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.MusicEnabled"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.MusicEnabled", value); }
                }
                public static bool? AlertsEnabled
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.AlertsEnabled"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.AlertsEnabled", value); }
                }
                /// <summary>
                /// A score such as 0.73 keeps its fractional part because the double helpers are
                /// used.
                /// </summary>
                public static double? PayerModelScore
                {
                    [UsedImplicitly] get { return GetDouble("PlayerProfile.PayerModelScore"); }
                    [UsedImplicitly] set { SetDouble("PlayerProfile.PayerModelScore", value); }
                }
                /// <summary>
                /// StarterPackPaid and StarterPackPaid_Player differ only by suffix yet name two
                /// traits; the same holds for the two StarterPackPaidAmount properties below.
                /// </summary>
                public static bool? StarterPackPaid
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.StarterPackPaid"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.StarterPackPaid", value); }
                }
                public static bool? StarterPackPaid_Player
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.StarterPackPaid_Player"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.StarterPackPaid_Player", value); }
                }
                public static double? StarterPackPaidAmount
                {
                    [UsedImplicitly] get { return GetDouble("PlayerProfile.StarterPackPaidAmount"); }
                    [UsedImplicitly] set { SetDouble("PlayerProfile.StarterPackPaidAmount", value); }
                }
                public static double? StarterPackPaidAmount_Player
                {
                    [UsedImplicitly] get { return GetDouble("PlayerProfile.StarterPackPaidAmount_Player"); }
                    [UsedImplicitly] set { SetDouble("PlayerProfile.StarterPackPaidAmount_Player", value); }
                }
                /// <summary>
                /// Install fields are strings passed through unchanged, null included.
                /// </summary>
                public static string InstallNetwork
                {
                    [UsedImplicitly] get { return GetString("PlayerProfile.InstallNetwork"); }
                    [UsedImplicitly] set { SetString("PlayerProfile.InstallNetwork", value); }
                }
                public static string InstallCampaign
                {
                    [UsedImplicitly] get { return GetString("PlayerProfile.InstallCampaign"); }
                    [UsedImplicitly] set { SetString("PlayerProfile.InstallCampaign", value); }
                }
                public static string InstallCreative
                {
                    [UsedImplicitly] get { return GetString("PlayerProfile.InstallCreative"); }
                    [UsedImplicitly] set { SetString("PlayerProfile.InstallCreative", value); }
                }
                /// <summary>
                /// BadgesEnabled, like the other switches in this group, passes null on unchanged
                /// when assigned null.
                /// </summary>
                public static bool? BadgesEnabled
                {
                    [UsedImplicitly] get { return GetBool("PlayerProfile.BadgesEnabled"); }
                    [UsedImplicitly] set { SetBool("PlayerProfile.BadgesEnabled", value); }
                }
            }
                            /// <summary>
                            /// A single timing value under Debugging.; double? keeps fractions, so
                            /// 1.25 is passed on as 1.25 rather than truncated.
                            /// </summary>
                            public static class Debugging
            {
                public static double? LoadTime
                {
                    [UsedImplicitly] get { return GetDouble("Debugging.LoadTime"); }
                    [UsedImplicitly] set { SetDouble("Debugging.LoadTime", value); }
                }
            }
                            /// <summary>
                            /// Session and day counters under GameEngagement., stored as traits
                            /// through the TraitsController; nothing here ties them to
                            /// TGTelemetry's similarly named counters.
                            /// </summary>
                            public static class GameEngagement
            {
                /// <summary>
                /// Read before initialization, these give null, while TGTelemetry's own counters
                /// give zero in the same case.
                /// </summary>
                public static long? TotalSessionsPlayed_Player
                {
                    [UsedImplicitly] get { return GetInt("GameEngagement.TotalSessionsPlayed_Player"); }
                    [UsedImplicitly] set { SetInt("GameEngagement.TotalSessionsPlayed_Player", value); }
                }
                public static long? TotalDaysPlayed_Player
                {
                    [UsedImplicitly] get { return GetInt("GameEngagement.TotalDaysPlayed_Player"); }
                    [UsedImplicitly] set { SetInt("GameEngagement.TotalDaysPlayed_Player", value); }
                }
                /// <summary>
                /// The 7- and 14-day window counts are separate long? traits; nothing here checks
                /// that the 7-day value stays at or below the 14-day value.
                /// </summary>
                public static long? SessionsPlayedLast7Days_Player
                {
                    [UsedImplicitly] get { return GetInt("GameEngagement.SessionsPlayedLast7Days_Player"); }
                    [UsedImplicitly] set { SetInt("GameEngagement.SessionsPlayedLast7Days_Player", value); }
                }
                public static long? SessionsPlayedLast14Days_Player
                {
                    [UsedImplicitly] get { return GetInt("GameEngagement.SessionsPlayedLast14Days_Player"); }
                    [UsedImplicitly] set { SetInt("GameEngagement.SessionsPlayedLast14Days_Player", value); }
                }
                /// <summary>
                /// SessionsPerDay_Player uses the double helpers, so 1.5 sessions per day is kept,
                /// while the counts around it are long?.
                /// </summary>
                public static double? SessionsPerDay_Player
                {
                    [UsedImplicitly] get { return GetDouble("GameEngagement.SessionsPerDay_Player"); }
                    [UsedImplicitly] set { SetDouble("GameEngagement.SessionsPerDay_Player", value); }
                }
                /// <summary>
                /// LastActiveAt_Player is the only date in this group; its nullable DateTime lets
                /// null reach SetDateTimeTrait.
                /// </summary>
                public static System.DateTime? LastActiveAt_Player
                {
                    [UsedImplicitly] get { return GetDateTime("GameEngagement.LastActiveAt_Player"); }
                    [UsedImplicitly] set { SetDateTime("GameEngagement.LastActiveAt_Player", value); }
                }
                public static long? DaysPlayedLast7Days_Player
                {
                    [UsedImplicitly] get { return GetInt("GameEngagement.DaysPlayedLast7Days_Player"); }
                    [UsedImplicitly] set { SetInt("GameEngagement.DaysPlayedLast7Days_Player", value); }
                }
                public static long? DaysPlayedLast14Days_Player
                {
                    [UsedImplicitly] get { return GetInt("GameEngagement.DaysPlayedLast14Days_Player"); }
                    [UsedImplicitly] set { SetInt("GameEngagement.DaysPlayedLast14Days_Player", value); }
                }
                /// <summary>
                /// LevelReplayAdOpportunity is a long? count without the _Player suffix, and its
                /// literal must match exactly to reach the same trait.
                /// </summary>
                public static long? LevelReplayAdOpportunity
                {
                    [UsedImplicitly] get { return GetInt("GameEngagement.LevelReplayAdOpportunity"); }
                    [UsedImplicitly] set { SetInt("GameEngagement.LevelReplayAdOpportunity", value); }
                }
            }
                            /// <summary>
                            /// Payment totals under CustomPayments.: amounts use double? and counts
                            /// use long?, each in its own trait.
                            /// </summary>
                            public static class CustomPayments
            {
                /// <summary>
                /// Amount and count are separate paths, and each write replaces the stored value,
                /// so taking a total from 10.00 to 14.99 means reading it, adding 4.99 and
                /// assigning 14.99; the count is updated by its own assignment.
                /// </summary>
                public static double? TotalAmountPaidShopBundles
                {
                    [UsedImplicitly] get { return GetDouble("CustomPayments.TotalAmountPaidShopBundles"); }
                    [UsedImplicitly] set { SetDouble("CustomPayments.TotalAmountPaidShopBundles", value); }
                }
                /// <summary>
                /// Counts use long?, so assigning 3 payments passes 3L to SetInt.
                /// </summary>
                public static long? TotalPaymentCountShopBundles
                {
                    [UsedImplicitly] get { return GetInt("CustomPayments.TotalPaymentCountShopBundles"); }
                    [UsedImplicitly] set { SetInt("CustomPayments.TotalPaymentCountShopBundles", value); }
                }
                /// <summary>
                /// The gold shop amount and count mirror the bundle pair above, each under its own
                /// path.
                /// </summary>
                public static double? TotalAmountPaidShopGold
                {
                    [UsedImplicitly] get { return GetDouble("CustomPayments.TotalAmountPaidShopGold"); }
                    [UsedImplicitly] set { SetDouble("CustomPayments.TotalAmountPaidShopGold", value); }
                }
                public static long? TotalPaymentCountShopGold
                {
                    [UsedImplicitly] get { return GetInt("CustomPayments.TotalPaymentCountShopGold"); }
                    [UsedImplicitly] set { SetInt("CustomPayments.TotalPaymentCountShopGold", value); }
                }
            }
            	}
}
