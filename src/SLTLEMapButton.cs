/*
 * Map entry button for the active skinnable limited-time level event. On enable, and whenever the
 * main map is shown, it looks up the first active event of that type and reads its skin data. It
 * then loads the bundled button prefab and instantiates it once as a child. Listeners added in
 * OnEnable are removed in OnDisable. IsClickable refuses clicks while map input is locked, while
 * an ad is playing, or while the player is below the event's unlock level; in that last case it
 * also shows the not-reached dialog.
 */
using Messenger = SharedCore.Messenger;
using static LTLE;
using UnityEngine;

public class SLTLEMapButton : GameEventButtonMapUI
{

    /// <summary>
    /// These are cached across DoSetup calls, so the skin data, the loaded prefab and the spawned
    /// button are each resolved at most once.
    /// </summary>
    SLTLEventData SkinnedEventData;
    GameObject CalloutFX;
    Animation anim;
    GameObject mapButton;
    GameObject mapButtonPrefab;

    public const string OnFXRequested = "SLTLEMapButton.OnFXRequested";

    SkinnableLimitedTimeLevelEvent SLTLEevent;

    public void OnEnable()
    {
        SharedCore.Messenger.AddListener("SLTLEMapButtonPressed", OnSLTLEMapButtonPressed);
        SharedCore.Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, DoSetup);
        SharedCore.Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnMaxLevelStarted);
        DoSetup();
    }

    public void OnDisable()
    {
        SharedCore.Messenger.RemoveListener("SLTLEMapButtonPressed", OnSLTLEMapButtonPressed);
        SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, DoSetup);
        SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnMaxLevelStarted);
    }


    /// <summary>
    /// The active event is looked up again on every call. When none exists, setup stops and the
    /// cached objects are left as they are.
    /// </summary>
    public void DoSetup()
    {
        SLTLEevent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent) as SkinnableLimitedTimeLevelEvent;


        if (SLTLEevent == null)
        {
            Log.Message("SLTLEmapButton checking for SLTLEevent, none available.");
            return;
        }

        SetupSLTLE();
    }

    void OnMaxLevelStarted()
    {
    }

    /// <summary>
    /// Expects SLTLEevent to be set, which DoSetup ensures. If loading the prefab fails, the cached
    /// prefab stays null and the next DoSetup tries again.
    /// </summary>
    public void SetupSLTLE()
    {
        if (SkinnedEventData == null)
        {
            if (SLTLEevent.SkinnedData != null)
            {
                SkinnedEventData = (SLTLEventData)SLTLEevent.SkinnedData;
            }

        }


        if (SkinnedEventData == null)
        {
            Log.Message("SCCmapButton missing SCCevent.SkinnedEventData, quitting Setup");
            return;
        }

        if (mapButtonPrefab == null)
        {
            var bundledMapButtonPrefab = SkinnedEventData.MyBundledButtonPrefab;
            // The `as GameObject` cast gives null when the loaded resource is not a GameObject,
            // and the null check below then stops setup.
            mapButtonPrefab = ContentAssistant.main.LoadResource(bundledMapButtonPrefab) as GameObject;
        }

        if (null == mapButton)
        {

            if (mapButtonPrefab == null)
            {
                Log.Message("SLTLEmapButton missing buttonPrefab, quitting Setup");
                return;
            }

            var pos = this.gameObject.transform.position;
            // Spawned at this object's world position and then parented. The parent assignment
            // keeps that world position, and the scale is reset to one.
            mapButton = Instantiate(mapButtonPrefab, pos, Quaternion.identity) as GameObject;

            if (mapButton != null)
            {
                mapButton.transform.parent = transform;
                mapButton.transform.localScale = Vector3.one;

                // anim stays null when the spawned prefab has no Animation component.
                anim = mapButton.GetComponent<Animation>();
            }
        }
    }

    public void OnSLTLEMapButtonPressed()
    {
        Log.Message("OnSLTLEMapButtonPressed  ! try to open event prefab");
    }


    public override bool IsClickable()
    {
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, IsMapButtonInputLocked");
            return false;
        }

        if (SharedCore.AdService.watchingAdNow)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, watchingAdNow");
            return false;
        }

        // Example: UnlockLevel 10 and CurrentLevel 7 refuse the click and show
        // EventLevelNotReachedDialogName with 9 as its argument.
        if (Event.UnlockLevel > MonoSingleton<ApiManager>.Instance.CurrentLevel)
        {
            Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, feature locked");

            UIAssistant.Instance.ShowDialog(EventLevelNotReachedDialogName, EventType, Event.UnlockLevel - 1);
            return false;
        }

        return true;
    }
}
