/*
 * Places the cloudy-climb button on the main map. DoSetup finds the first active event of this
 * type, loads its bundled button prefab once, and instantiates that prefab once as a child. The
 * setup runs again on every go-to-main-map message, and IsClickable gates clicks on input lock,
 * ads and the unlock level.
 */
using SharedCore;
using UnityEngine;

public class SCCmapButton : GameEventButtonMapUI
{
	#region Instance variables
	private SCCeventData SkinnedEventData;
	public const string OnFXRequested = "SCCMapButton.OnFXRequested";
	private GameObject CalloutFX;

	private Animation anim;

	private GameObject mapButton;
	private GameObject mapButtonPrefab;

	private SkinnableCloudyClimbEvent SCCevent;
	#endregion




	#region Unity Event Handlers
	public void OnEnable()
	{
		Messenger.AddListener("SCCMapButtonPressed", OnSCCMapButtonPressed);
		Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, DoSetup);
		Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnMaxLevelStarted);
		DoSetup();
		// The Animation is fetched only when a button already exists by the time OnEnable has run
		// setup.
		if (mapButton)
			anim = mapButton.GetComponent<Animation>();
	}

	public void OnDisable()
	{
		Messenger.RemoveListener("SCCMapButtonPressed", OnSCCMapButtonPressed);
		Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, DoSetup);
		Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnMaxLevelStarted);
	}
	#endregion


	public void DoSetup()
	{
		SCCevent =
			MonoService<LimitedTimeEventAssistant>.Instance
				.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb) as
				SkinnableCloudyClimbEvent;

		// With no active event, any button created earlier is left as it is.
		if (SCCevent == null)
		{
			Log.Message("SCCmapButton checking for SCCevent, none available.");
			return;
		}

		SetupSCC();
	}
	private void OnMaxLevelStarted() { }


	public void SetupSCC()
	{
		// The event data is cached from the first event that provides it, and later events don't
		// replace it.
		if (SkinnedEventData == null && SCCevent.SkinnedSccData != null)
		{
			SkinnedEventData = SCCevent.SkinnedSccData;
		}
		if (SkinnedEventData == null)
		{
			Log.Message("SCCmapButton missing SCCevent.SkinnedEventData, quitting Setup");
			return;
		}

		if (mapButtonPrefab == null)
		{
			var prefabReference = SkinnedEventData.MyBundledButtonPrefab;
			mapButtonPrefab =
				ContentAssistant.main.LoadResource(prefabReference) as GameObject;
		}



		// The button is created only once, so repeated DoSetup calls don't duplicate it.
		if (mapButton == null)
		{
			if (mapButtonPrefab == null)
			{
				Log.Message("SCCmapButton missing buttonPrefab, quitting Setup");
				return;
			}
			Vector3 gopos = gameObject.transform.position;
			mapButton = (GameObject)Instantiate(mapButtonPrefab, gopos, Quaternion.identity);
			if (mapButton != null)
			{
				// Parented after spawning at this object's world position, then given unit local
				// scale so the parent's scale doesn't shrink or grow it.
				mapButton.transform.parent = this.transform;
				mapButton.transform.localScale = Vector3.one;
			}
		}

	}





	public void OnSCCMapButtonPressed()
	{
		Log.Message("OnSCCMapButtonPressed  ! try to open event prefab");
	}

	public override bool IsClickable()
	{
		// The checks run in order, and only the unlock-level failure shows a dialog.
		if (ControlAssistant.IsMapButtonInputLocked)
		{
			Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, IsMapButtonInputLocked");

			return false;
		}
		if (AdService.watchingAdNow)
		{
			Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, watchingAdNow");

			return false;
		}

		// Example: with UnlockLevel 20 and CurrentLevel 15, the not-reached dialog gets 19 and the
		// click is refused.
		if (Event.UnlockLevel > ApiManager.Instance.CurrentLevel)
		{
			Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, feature locked");
			UIAssistant.Instance.ShowDialog(
				EventLevelNotReachedDialogName,
				EventType,
				Event.UnlockLevel - 1
			);
			return false;
		}

		return true;
	}
}
