using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The parts of CharmKing that reach the game's modules: their start after login, the initial
/// boosts, tutorials, the store and the Facebook-gated dialogs.
/// </summary>
public partial class CharmKing
{
    /// <summary>
    /// Called with the profile of each level passed.
    /// </summary>
    public static Action<LevelProfile> OnLevelPassedDetailed = delegate { };

    /// <summary>
    /// Starts the modules that need the logged-in backend; called by ApiManager once it is.
    /// </summary>
    public static void InitModules()
    {
        MonoSingleton<SessionsDaysPlanningTracking>.Instance.Init(false);
        LocalNotificationManager.Init();
        OutOfMovesRvAssistant.Initialize();
        if (_levelPassOffers == null && Instance.LevelPassOfferData != null)
        {
            _levelPassOffers = new LevelPassOfferDisplayClient(Instance.LevelPassOfferData);
            _levelPassOffers.Init();
        }
        IsGameReady = true;
    }

    /// <summary>
    /// The data of the offers shown at a passed level's end (the scene's); InitModules starts their
    /// client, which lives as long as the game.
    /// </summary>
    public LevelPassOfferDisplayClientData LevelPassOfferData;
    private static LevelPassOfferDisplayClient _levelPassOffers;

    /// <summary>
    /// Gives each boost the configured initial quantity the first time the player has the item.
    /// </summary>
    public static void CheckInitialBoosts()
    {
        if (!ApiManager.IsInit)
            return;
        foreach (Boost.Type type in Boost.availableIGBs.Concat(Boost.availablePGBs))
        {
            string id = Boost.GetID(type);
            if (!MonoSingleton<ApiManager>.Instance.IsItemExists(id))
                MonoSingleton<ApiManager>.Instance.SetItemQuantity(id, MonoSingleton<JALDATIX.Config>.Instance.GetBoostData(type).initial_quantity);
        }
    }

    /// <summary>
    /// Marks the tutorial of every boost whose unlock level the player has passed as seen.
    /// </summary>
    public void UpdateBoostTutorialStates()
    {
        int currentLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        foreach (Boost.Type type in Boost.availableIGBs.Concat(Boost.availablePGBs))
        {
            if (currentLevel > MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel(type) && !Game3Utility.GetIsBoostTutorialDisplayed(type))
                Game3Utility.SetIsBoostTutorialDisplayed(type, true, false);
        }
        MonoSingleton<ApiManager>.Instance.SaveLocal();
    }

    public bool inTutorial()
    {
        return TutorialHelper.IsShowingTutorial
               || (MonoSingleton<CherryTree>.HasInstance() && MonoSingleton<CherryTree>.Instance.IsInTutorial)
               || (MonoSingleton<TalesTutorials>.HasInstance() && MonoSingleton<TalesTutorials>.Instance.IsActive);
    }

    /// <summary>
    /// Opens the gold store, noting where the player opened it from.
    /// </summary>
    public void OpenStore(InAppPurchaseEventMonitor.SurfacePoint surfacePoint)
    {
        SharedCore.Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, (int)surfacePoint);
        UIAssistant.main.ShowDialog("GetGoldDialog", surfacePoint);
    }

    /// <summary>
    /// Opens a dialog that needs Facebook friends (the send-lives dialog when no name is given)
    /// once the backend is reached and the player is signed in to Facebook (signing in from
    /// signInSource if needed). onOpened runs after the dialog is shown.
    /// </summary>
    public void OpenFBFriendRequiredDialog(string dialogName, int signInSource, Action onOpened)
    {
        UIAssistant.main.DoBackendReachabilityPagesFlow(serverTime =>
        {
            UIAssistant.main.ShowDialog(string.IsNullOrEmpty(dialogName) ? "SendLivesDialog" : dialogName);
            if (onOpened != null)
                onOpened();
        }, null, true, true, signInSource);
    }
}
