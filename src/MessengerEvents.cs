/// <summary>
/// Holds the string names under which messages are sent and heard through SharedCore.Messenger,
/// grouped into nested classes by area. A listener hears a message only when its string equals the
/// sender's exactly, so the value decides the match, not the member name. Several values differ
/// from their member names in spelling, suffix or prefix. Other files here subscribe with some of
/// these values written as literals, which do not follow edits made here. Most values are const; a
/// few nested classes use static string fields set when the class is initialized.
/// </summary>
public static class MessengerEvents
{
    /// <summary>
    /// Names in the flat form: each value is "MessengerEvents." and the name.
    /// </summary>
    public const string MapOnMapStateRequest = "MessengerEvents.MapOnMapStateRequest";
    public const string MapOnMainMapHidden = "MessengerEvents.MapOnMainMapHidden";
    public const string MapCenterMapToLevel = "MessengerEvents.MapCenterMapToLevel";
    public const string MapShowMapCommand = "MessengerEvents.MapShowMapCommand";
    public const string MapHideMapCommand = "MessengerEvents.MapHideMapCommand";
    public const string MapOnMapShown = "MessengerEvents.MapOnMapShown";
    public const string MapRefreshMapCommand = "MessengerEvents.MapRefreshMapCommand";
    public const string MapRefresh = "MessengerEvents.MapRefresh";
    /// <summary>
    /// The request and its Responce counterpart are two separate strings, and the response keeps
    /// its "_Bool" suffix in the value.
    /// </summary>
    public const string MapIsAllRegionsLoadedRequest = "MessengerEvents.MapIsAllRegionsLoadedRequest";
    public const string MapIsAllRegionsLoadedResponce_Bool = "MessengerEvents.MapIsAllRegionsLoadedResponce_Bool";
    public const string MapEnableMap = "MessengerEvents.MapEnableMap";
    public const string MapDisableMap = "MessengerEvents.MapDisableMap";
    public const string MapShowOpeningDialogs = "MessengerEvents.MapShowOpeningDialogs";
    public const string MapSceduleShowOpeningDialogs = "MessengerEvents.MapSceduleShowOpeningDialogs";
    public const string FirstTryMultiplierOnCachedMultiplierValueChanged = "MessengerEvents.FirstTryMultiplierOnCachedMultiplierValueChanged";
    public const string FirstTryMultiplierOnMultiplierValueChanged = "MessengerEvents.FirstTryMultiplierOnMultiplierValueChanged";
    public const string FirstTryMultiplierUpdateCachedMultiplierRequest = "MessengerEvents.FirstTryMultiplierUpdateCachedMultiplierRequest";
    public const string GameEventsOnLoadedBackToMainMapRegion = "MessengerEvents.GameEventsOnLoadedBackToMainMapRegion";
    public const string RoyalTournamentOnTransitionFromMainMapToRoyalTournamentFinished = "MessengerEvents.RoyalTournamentOnTransitionFromMainMapToRoyalTournamentFinished";

    public class SkinnableEvents
    {
        /// <summary>
        /// Here prefix and name are joined with no separator, giving
        /// "MessengerEvents.SkinnableEventsHideMapCanvas". The const values are written out in full
        /// and do not read _path.
        /// </summary>
        private const string _path = "MessengerEvents.SkinnableEvents";

        /// <summary>
        /// MyTopUi subscribes with this same string as a literal.
        /// </summary>
        public const string HideMapCanvas = "MessengerEvents.SkinnableEventsHideMapCanvas";
    }

    public class CherryTree
    {
        /// <summary>
        /// This prefix ends with a dot, giving values such as
        /// "MessengerEvents.CherryTree.OnCherryHarvested".
        /// </summary>
        private const string _path = "MessengerEvents.CherryTree.";

        public const string OnCherryHarvested = "MessengerEvents.CherryTree.OnCherryHarvested";

        public const string OnCherriesCounterHit = "MessengerEvents.CherryTree.OnCherriesCounterHit";

        public const string RefreshCherryTree = "MessengerEvents.CherryTree.RefreshCherryTree";
    }

    public class GameFlowAssistant
    {
        /// <summary>
        /// These values use the prefix "MessengerEvents.FiniteStateMachine." rather than the class
        /// name.
        /// </summary>
        public const string OnStateChanged_State = "MessengerEvents.FiniteStateMachine.OnStateChanged_State";

        public const string OnStateChangeRequested = "MessengerEvents.FiniteStateMachine.OnStateChangeRequested";

        public const string CurrentStateRequested = "MessengerEvents.FiniteStateMachine.CurrentStateRequested";

        public const string CurrentStateResponce_State = "MessengerEvents.FiniteStateMachine.CurrentStateResponce_State";
    }

    public class MainMapState
    {
        private const string _path = "MessengerEvents.MainMapState";

        public const string OnMapStateRequest = "MessengerEvents.MainMapStateOnMapStateRequest";

        /// <summary>
        /// LevelUpChallengeEventIcon subscribes with this value as a literal to refresh itself on
        /// entering the main map.
        /// </summary>
        public const string OnMainMapStateEntered = "MessengerEvents.MainMapStateOnMainMapStateEntered";

        /// <summary>
        /// The value ends at "AddOperation"; the "_FlowOperationBase" of the member name is not
        /// part of the string.
        /// </summary>
        public const string AddOperation_FlowOperationBase = "MessengerEvents.MainMapStateAddOperation";

        public const string CancelFlowQueue = "MessengerEvents.MainMapStateCancelFlowQueue";

        public const string OnFirstLoadToMainMapState = "MessengerEvents.MainMapStateOnFirstLoadToMainMapState";

        public const string SceduleDialogsForAppLaunch = "MessengerEvents.MainMapStateSceduleDialogsForAppLaunch";

        public const string SceduleDialogsForMapProgression = "MessengerEvents.MainMapStateSceduleDialogsForMapProgression";

        public const string SceduleMapOperations = "MessengerEvents.MainMapStateSceduleMapOperations";

        public const string OnRegionCompleted = "MessengerEvents.MainMapStateOnRegionCompleted";

        public const string OnRegionTransition = "MessengerEvents.MainMapStateOnRegionTransition";
    }

    public class GoldShop
    {
        private const string _path = "MessengerEvents.GoldShop";

        public const string DisableGoldShopScrolling = "MessengerEvents.GoldShopDisableGoldShopScrolling";

        public const string EnableGoldShopScrolling = "MessengerEvents.GoldShopEnableGoldShopScrolling";

        public const string SetCherryModuleAsFirst = "MessengerEvents.GoldShopSetCherryModuleAsFirst";

        public const string SetCherryModuleNotFirst = "MessengerEvents.GoldShopSetCherryModuleNotFirst";

        public const string RefreshShopLayout = "MessengerEvents.GoldShopRefreshShopLayout";

        public const string RemoveShopItem = "MessengerEvents.GoldShopRemoveShopItem";

        public const string OnAutoCloseAfterSuccess = "MessengerEvents.GoldShopOnAutoCloseAfterSuccess";

        public const string OnIAPsuccessPurchaseOperation = "MessengerEvents.GoldShopOnIAPsuccessPurchaseOperation";
    }

    public class RegionNodes
    {
        /// <summary>
        /// These values start with "RegionNodes." and carry no "MessengerEvents." prefix.
        /// </summary>
        public const string OnRegionNodeIconsRequested = "RegionNodes.OnRegionNodeIconsRequested";

        public const string OnRegionNodeObjectsRequested = "RegionNodes.OnRegionNodeObjectsRequested";

        public const string OnRegionNodeObjectsResponse_ListRegionNodes = "RegionNodes.OnRegionNodeObjectsResponse_ListRegionNodes";
    }

    public static class RegionTopBanner
    {
        /// <summary>
        /// Static fields are initialized in textual order, so _path must stay above the fields
        /// built from it. Moved below them, it would still be null during concatenation and each
        /// value would be the bare name alone.
        /// </summary>
        private static string _path = "MessengerEvents.RegionTopBanner";

        /// <summary>
        /// Evaluates to "MessengerEvents.RegionTopBannerSetRegionTopBanerToCurrent", with no dot
        /// between prefix and name.
        /// </summary>
        public static string SetRegionTopBanerToCurrent = _path + "SetRegionTopBanerToCurrent";
    }

    public static class ButtonToogleMapBase
    {
        private static string _path = "MessengerEvents.ButtonToogleMapBase";

        /// <summary>
        /// Becomes "MessengerEvents.ButtonToogleMapBaseUpdateCallouts". As a static field rather
        /// than a const, it cannot serve as a switch case label or an attribute argument.
        /// </summary>
        public static string UpdateCallouts = _path + "UpdateCallouts";

        public static string OnMainMapButtonToogledOn = _path + "OnMainMapButtonToogledOn";

        public static string OnMainMapButtonToogledOff = _path + "OnMainMapButtonToogledOff";

        /// <summary>
        /// The built value ends in "RegisterButtonClickPredicate", without the "_FuncBool" of the
        /// member name.
        /// </summary>
        public static string RegisterButtonClickPredicate_FuncBool = _path + "RegisterButtonClickPredicate";

        public static string RemoveButtonClickPredicate = _path + "RemoveButtonClickPredicate";
    }

    public class TalesManager
    {
        /// <summary>
        /// These are writable static fields, not constants, and the three share no common prefix.
        /// </summary>
        public static string OnGoToTaleGameplayRequested = "TalesManager.OnGoToTaleGameplayRequested";

        /// <summary>
        /// The value is "OnGoToTalesHubRequested.OnStateChanged", which does not start with the
        /// class name.
        /// </summary>
        public static string OnGoToTalesHubRequested = "OnGoToTalesHubRequested.OnStateChanged";

        public static string RequestEarnMoreScrollsTaleMapFlow = "RequestEarnMoreScrollsTaleMapFlow";
    }

    public class ControlAssistant
    {
        private const string _path = "MessengerEvents.ControlAssistant";

        public const string LockMapButtonInput = "MessengerEvents.ControlAssistantLockMapButtonInput";

        /// <summary>
        /// The bottom-bar pair are static fields while the map-button pair are const, though all
        /// four are written out in full.
        /// </summary>
        public static string LockBottomBarInput = "MessengerEvents.ControlAssistantLockBottomBarInput";

        public const string UnlockMapButtonInput = "MessengerEvents.ControlAssistantUnlockMapButtonInput";

        public static string UnlockBottomBarInput = "MessengerEvents.ControlAssistantUnlockBottomBarInput";

        /// <summary>
        /// These three values use a different prefix from the rest of this class.
        /// </summary>
        public const string AndroidBackButtonPressed = "CharmKing.AndroidBackButtonPressed";

        public const string BackButtonUiShown = "CharmKing.BackButtonUiShown";

        public const string BackButtonUiHidden = "CharmKing.BackButtonUiHidden";
    }

    public class SessionAssistant
    {
        public static string SessionAssistantExitRequst = "MessengerEvents.SessionAssistant.SessionAssistantExitRequst";
    }

    public class GameFlow
    {
        public static string RoyalTournamentLoadRequest = "MessengerEvents.GameFlow.RoyalTournamentLoadRequest";

        public static string SCCEMapLoadReguest = "MessengerEvents.GameFlow.SCCEMapLoadReguest";

        public static string SLTLEMapLoadReguest = "MessengerEvents.GameFlow.SLTLEMapLoadReguest";

        public static string LTLEMapLoadReguest = "MessengerEvents.GameFlow.LTLEMapLoadReguest";

        public static string OnLoadIntoMainMapRequest = "MessengerEvents.GameFlow.OnLoadIntoMainMapRequest";

        /// <summary>
        /// The value ends in "OnStartLevelButtonClicked", not in the member name.
        /// </summary>
        public static string OnLevelLoadRequest = "MessengerEvents.GameFlow.OnStartLevelButtonClicked";
    }

    public class UIAssistant
    {
        /// <summary>
        /// With this prefix and no separator, the value is
        /// "MessengerEventsCancelScheduledScreensForGameStart". Inside MessengerEvents, the simple
        /// name UIAssistant means this nested class, so any other type of that name must be
        /// qualified here.
        /// </summary>
        private const string _path = "MessengerEvents";

        public const string CancelScheduledScreensForGameStart = "MessengerEventsCancelScheduledScreensForGameStart";
    }

    public static class DockedEventIcons
    {
        private const string _path = "MessengerEvents.DockedEventIcons";

        /// <summary>
        /// The value's middle reads "_InjectableIcon_" where the member name has
        /// "_InjectableIconBase_".
        /// </summary>
        public const string AddDockedEventIcon_InjectableIconBase_DockedIconsSide = "MessengerEvents.DockedEventIconsAddDockedEventIcon_InjectableIcon_DockedIconsSide";

        public const string RemoveDockedEventIcon_InjectableIconBase = "MessengerEvents.DockedEventIconsRemoveDockedEventIcon_InjectableIconBase";

        public const string UpdateDockedEventIcons = "MessengerEvents.DockedEventIconsUpdateDockedEventIcons";

        public const string ShowDockedEventIcon_InjectableIconBase = "MessengerEvents.DockedEventIconsShowDockedEventIcon_InjectableIconBase";

        public const string HideDockedEventIcon_InjectableIconBase = "MessengerEvents.DockedEventIconsHideDockedEventIcon_InjectableIconBase";

        public const string HideAllDockedEventIcons_ListInjectableIconBase = "MessengerEvents.DockedEventIconsHideAllDockedEventIcons_ListInjectableIconBase";

        public const string OnRequestForDockedEventIcons = "MessengerEvents.DockedEventIconsOnRequestForDockedEventIcons";
    }

    public static class FlyingTarget
    {
        private const string _path = "MessengerEvents.FlyingTarget";

        /// <summary>
        /// Here the value keeps the "_string_transform" suffix of the member name.
        /// </summary>
        public const string AddFlyingTarget_string_transform = "MessengerEvents.FlyingTargetAddFlyingTarget_string_transform";
    }

    public static class GameEvents
    {
        private const string _path = "MessengerEvents.GameEvents";

        public const string OnEventMapHidden = "MessengerEvents.GameEventsOnEventMapHidden";

        public const string OnEventMapExit = "MessengerEvents.GameEventsOnEventMapExit";

        /// <summary>
        /// The value ends in "LoadedIntoEventMap", without "Message".
        /// </summary>
        public const string LoadedIntoEventMapMessage = "MessengerEvents.GameEventsLoadedIntoEventMap";

        /// <summary>
        /// Unlike its siblings, this value puts a dot between the class part and the name.
        /// </summary>
        public const string OnLevelLoadingStarted = "MessengerEvents.GameEvents.OnLevelLoadingStarted";
    }

    public static class Gameplay
    {
        private const string _path = "MessengerEvents.Gameplay";

        public const string LoadLevel = "MessengerEvents.GameplayLoadLevel";
    }

    public static class LevelUpChallengeEvent
    {
        private const string _path = "MessengerEvents.LevelUpChallengeEvent";

        /// <summary>
        /// LevelUpChallengeEventIcon subscribes with this value as a literal.
        /// </summary>
        public const string RefreshEventIcon = "MessengerEvents.LevelUpChallengeEventRefreshEventIcon";
    }

    public static class Map
    {
        private const string _path = "MessengerEvents.Map";

        public const string UpdatePlayerAvatarLevelToCurrent = "MessengerEvents.MapUpdatePlayerAvatarLevelToCurrent";

        public const string PlayAvatarProgression = "MessengerEvents.MapPlayAvatarProgression";

        public const string CancelAvatarProgression = "MessengerEvents.MapCancelAvatarProgression";

        /// <summary>
        /// The value is "MessengerEvents.MapStarsEarned"; the "_Int_Int" of the member name is not
        /// in it.
        /// </summary>
        public const string StarsEarned_Int_Int = "MessengerEvents.MapStarsEarned";
    }

    public static class MapCamera
    {
        /// <summary>
        /// Ends with a dot, so every value here has the form "MessengerEvents.MapCamera." plus a
        /// name.
        /// </summary>
        private const string _prefix = "MessengerEvents.MapCamera.";

        public const string CameraReferenceRequest = "MessengerEvents.MapCamera.CameraReferenceRequest";

        /// <summary>
        /// This and SetCamera_Vector3 keep their suffix in the value, while
        /// MoveCameraInstantlyToPosition_Vector3 and SetPanTargetPosition_Vector3 do not.
        /// </summary>
        public const string CameraReferenceResponce_Camera = "MessengerEvents.MapCamera.CameraReferenceResponce_Camera";

        public const string SetCamera_Vector3 = "MessengerEvents.MapCamera.SetCamera_Vector3";

        /// <summary>
        /// The value's spelling differs from the member name, so a literal subscriber must copy the
        /// value, not the name.
        /// </summary>
        public const string AddCinematicTarget = "MessengerEvents.MapCamera.AddCiematicTarget";

        public const string MoveCameraInstantlyToPosition_Vector3 = "MessengerEvents.MapCamera.MoveCameraInstantlyToPosition";

        public const string SetPanTargetPosition_Vector3 = "MessengerEvents.MapCamera.SetPanTargetPosition";

        public const string PlayCinematics = "MessengerEvents.MapCamera.PlayCinematics";

        public const string StopCinematics = "MessengerEvents.MapCamera.StopCinematics";

        public const string EnablePan = "MessengerEvents.MapCamera.EnablePan";

        public const string ResumeCinematics = "MessengerEvents.MapCamera.ResumeCinematics";

        public const string EnableCamera = "MessengerEvents.MapCamera.EnableCamera";

        public const string EnableMapScroll = "MessengerEvents.MapCamera.EnableMapScroll";

        public const string DisablePan = "MessengerEvents.MapCamera.DisablePan";

        public const string DisableMapScroll = "MessengerEvents.MapCamera.DisableMapScroll";

        public const string PauseCinematics = "MessengerEvents.MapCamera.PauseCinematics";

        public const string DisableCamera = "MessengerEvents.MapCamera.DisableCamera";

        public const string OnCameraPostMove = "MessengerEvents.MapCamera.OnCameraPostMove";
    }

    public static class MapFXOperations
    {
        /// <summary>
        /// This group uses the prefix "MessageEvents." rather than "MessengerEvents.".
        /// </summary>
        private const string _path = "MessageEvents.MapFXOperations";

        public const string OnPostLevelTargetRequest = "MessageEvents.MapFXOperationsOnPostLevelTargetRequest";

        public const string OnPostLevelTargetResponce_IPostLevelFlowStarTarget = "MessageEvents.MapFXOperationsOnPostLevelTargetResponce_IPostLevelFlowStarTarget";

        /// <summary>
        /// As with AddCinematicTarget, the value's spelling differs from the member name.
        /// </summary>
        public const string OnStarStartsFly = "MessageEvents.MapFXOperationsOnStatStartsFly";
    }

    public static class OIP
    {
        /// <summary>
        /// Bare names with no prefix at all.
        /// </summary>
        public const string ShowOIPCommand = "ShowOIPCommand";

        public const string HideOIPCommand = "HideOIPCommand";
    }

    public static class OffPathRegionBaseState
    {
        /// <summary>
        /// The member names repeat those in GameEvents, but the values carry this class's prefix,
        /// so they are distinct messages. Name the class when using them.
        /// </summary>
        private const string _path = "MessengerEvents.OffPathRegionBaseState";

        public const string OnEventMapHidden = "MessengerEvents.OffPathRegionBaseStateOnEventMapHidden";

        public const string OnEventMapExit = "MessengerEvents.OffPathRegionBaseStateOnEventMapExit";

        public const string LoadedIntoEventMapMessage = "MessengerEvents.OffPathRegionBaseStateLoadedIntoEventMap";
    }

    public static class RegionNode
    {
        /// <summary>
        /// RegionNode and RegionNodes are separate classes with different values.
        /// </summary>
        public const string OnNodeHit_int = "RegionNode.OnNodeHit_int";
    }

    public static class RoyalTournament
    {
        public const string OnRoyalTournamentExpired = "MessengerEvents.RoyalTournamentOnRoyalTournamentExpired";

        public const string AddOperation_FlowOperationBase = "MessengerEvents.RoyalTournamentAddOperation";

        public const string SceduleRoyalTournamentOperations = "MessengerEvents.RoyalTournamentSceduleRoyalTournamentOperations";

        public const string CancelFlowQueue = "MessengerEvents.RoyalTournamentCancelFlowQueue";

        private const string _path = "MessengerEvents.RoyalTournament";

        /// <summary>
        /// The value ends in "GoToTournamentsImmidiately_Bool" and differs from
        /// GoToTournamentsImmidiately only by that suffix, so the two are separate messages.
        /// </summary>
        public const string GoToTournamentsRegionAndShowPopup_Bool = "MessengerEvents.RoyalTournamentGoToTournamentsImmidiately_Bool";

        public const string GoToTournamentsImmidiately = "MessengerEvents.RoyalTournamentGoToTournamentsImmidiately";

        public const string InjectCrownTargert_Transform = "MessengerEvents.RoyalTournamentInjectCrownTargert_Transform";
    }

    public static class SCC
    {
        /// <summary>
        /// SCC and SLTLE both declare LoadMap_EventBase with different values, so the enclosing
        /// class decides which message is meant.
        /// </summary>
        public const string LoadMap_EventBase = "MessengerEvents.SCC.GoToMapRequested";
    }

    public static class SLTLE
    {
        public const string LoadMap_EventBase = "MessengerEvents.SLTLE.GoToMapRequested";
    }

    public static class UI
    {
        private const string _path = "MessengerEvents.UI";

        /// <summary>
        /// Joined without a dot: "MessengerEvents.UIOnMapUIShown".
        /// </summary>
        public const string OnMapUIShown = "MessengerEvents.UIOnMapUIShown";
    }
}
