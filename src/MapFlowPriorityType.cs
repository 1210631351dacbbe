/*
 * Map flow priorities with explicit values in separate bands: 0 to 12 for map effects and
 * tutorials, 90 to 102 for recaps and dialogs, 999 to 1300 around announcements, and 10000 to
 * 10007 for sales and region steps.
 */
using UnityEngine;

public enum MapFlowPriorityType
{
    NewTale = 0,

    MapFXReturnOperations = 1,
    MapFXFlyOperations = 2,
    TalesTutorial = 3,
    QuestTutorial = 4,
    ChallengeTutorial = 5,
    CherryMapTutorial = 6,
    PastDueEvents = 7,
    TournamentScrollFly = 8,
    EventIconUpdate = 9,
    FirstTryTutorial = 10,
    CollectionsMapTutorial = 11,
    NewStyleAvailablePopup = 12,

    TournamentBaseEventRecap = 90,
    RoyalTournamentRecaps = 100,
    LapsedSpenderDialog = 101,
    SendLivesDialog = 102,

    PauseBeforeAnnouncement = 999,

    /// <summary>
    /// Named as an offset, and QuestDialog at 1300 lies 300 above it.
    /// </summary>
    EventsAnnouncementsOffset = 1000,

    QuestDialog = 1300,

    MapSurfacingPointSale = 10000,

    LastLevelDialog = 10001,
    RegionCompleted = 10002,
    RegionTransitionCompleted = 10003,
    ClaudeMapProgressCheck = 10004,
    ReturnToMapOpenLevelStart = 10005,
    EventSaleLaunchPopup = 10006,
    TriggerSaleLaunchPopup = 10007
}
