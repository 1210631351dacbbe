/// <summary>
/// Maps code names to the string names of screens and dialogs, so callers can use a constant
/// instead of a literal. Several names differ from their values. LoadingScreen is "Loading",
/// LastLevelDialog is "LastLevelPN_Dialog", TalesStayTuned is "StayTunedDialog", SunshineStreak is
/// "StreakEventPopup", and OopsNoVideoDialogName is "AdsUnavailable". The Badge tournament values
/// start with "PirateTourn". SuccessScreenName is "EndLevelPassedDialog" and
/// TournamentSuccessScreenName is "RoyalTournamentEndPassed". Because these are const, their values
/// are compiled into callers, so code in other assemblies keeps an old value until it is rebuilt.
/// </summary>
public static class UIAssistantScreens
{
	public const string MapUI = "MapUI";

	public const string QuestDialog = "QuestDialog";

    public const string Field = "Field";

    public const string LoadingScreen = "Loading";
	public const string MainMenuBottomBar = "MainMenuBottomBar";
	public const string MainMenuTopBar = "MainMenuTopBar";
	public const string TalesHub = "TalesHub";
	public const string TalesScreenshoot = "TalesScreenshoot";
	public const string LoadingTales = "LoadingTales";
	public const string LastLevelDialog = "LastLevelPN_Dialog";
	public const string TalesStayTuned = "StayTunedDialog";
	public const string SunshineStreak = "StreakEventPopup";
    public const string SunshineStreakToast = "SunshineStreakToast";
    public const string SunshineStreakAreYouSurePopup = "SunshineStreakAreYouSurePopup";
    public const string StarTournamentRewardPreview = "StarTournamentRewardPreview";
	public const string MagicMatchAnnouncement = "MagicMatchAnnouncement";
	public const string MagicMatchEventPopup = "MagicMatchEventPopup";
	public const string MagicMatchTournamentRewardPreview = "MagicMatchTournamentRewardPreview";
	public const string MagicMatchRewardPopup = "MagicMatchRewardPopup";
	public const string MagicMatchTournamentLeaderboardRecap = "MagicMatchTournamentLeaderboardRecap";
	public const string BadgeTournAnnouncement = "PirateTournAnnouncement";
	public const string BadgeTournEventPopup = "PirateTournEventPopup";
	public const string BadgeCollectionTournamentRewardPreview = "PirateTournTournamentRewardPreview";
	public const string BadgeTournRewardPopup = "PirateTournRewardPopup";
	public const string BadgeCollectionTournamentLeaderboardRecap = "PirateTournLeaderboardRecap";
	public const string RewardedVideoWatch = "RewardedVideoWatchDialog";
    public const string OopsNoVideoDialogName = "AdsUnavailable";
    public const string GenericRewardPreview = "GenericRewardPreviewPopup";
	public const string DripInfoDialog = "DripInfoDialog";
	public const string LoadingMap = "LoadingMap";
	public const string SuccessScreenName = "EndLevelPassedDialog";
	public const string TournamentSuccessScreenName = "RoyalTournamentEndPassed";
	public const string QuitGameDialog = "QuitGameDialog";
    public const string CloudyClimbAnnouncementPopup = "CloudyClimbAnnouncementPopup";

	public const string LTLEAnnouncementPopup = "LTLEAnnouncementPopup";

	public const string SCCannounceDialog = "SCCannounceDialog";

	public const string SLTLEannounceDialog = "SLTLEannounceDialog";

    public const string EventLevelNotReachedDialogName = "EventLevelNotReachedDialog";
    public const string RegionListDialog = "RegionListDialog";
    public const string StartLevelDialog = "StartLevelDialog";

    public const string LevelUpChallengeRewardPreviewName = "LevelUpChallengeRewardPreview";

    public const string UpdateForced = "UpdateForced";
	public const string UpdateOptional = "UpdateOptional";
}
