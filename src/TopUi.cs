#region Header

using UnityEngine;
using SharedCore;

#endregion

/// <summary>
/// Top bar for the event map that sends the player back to the main map, from its button or from
/// the Escape key. It destroys itself when a level starts early or the main map opens, listening
/// only while enabled.
/// </summary>
public class TopUi : MonoBehaviour
{
    private void OnEnable()
    {
        Messenger.AddListener(SessionAssistantEvents.OnLevelStartedEarlyEvent, DestroyTopUI);
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, DestroyTopUI);
    }

    private void OnDisable()
    {
        // Removes exactly the listeners added in OnEnable, so a disabled or destroyed bar gets no
        // more messages.
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStartedEarlyEvent, DestroyTopUI);
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, DestroyTopUI);
    }

    void DestroyTopUI()
    {
        Destroy(gameObject);
    }

    public void OnBackToMapButton()
    {
        Log.Message("OnBackToMapButton pressed");
        // While map input is locked the press is dropped with no sound or broadcast.
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            Log.Message("OnBackToMapButton pressed, but input is locked) ignoring");
            return;
        }
        AudioAssistant.Shot("UIButton");
        Messenger.Broadcast("MessengerEvents.MainMapStateOnMapStateRequest");
    }

    void Update()
    {
        // Escape is also how Unity reports the Android back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // "none" stands in when nothing is open, so the name checks below still pass.
            var topDialogName = "none";
            var topPopupName = "none";

            if (UIAssistant.Instance.CurrentDialog != null)
            {
                topDialogName = UIAssistant.Instance.CurrentDialog.Name.ToLower();
            }

            if (UIAssistant.Instance.CurrentPopup != null)
            {
                topPopupName = UIAssistant.Instance.CurrentPopup.Name.ToLower();
            }

            Log.Message("Droid ESC back button. top Dialog = " + topDialogName + "   popup = " + topPopupName);

            // Names are lowercased substrings, so any dialog whose name contains "startlevel" or
            // "genericreward", or popup with "prizebox" or "genericreward", blocks the back
            // action.
            if (!topDialogName.Contains("startlevel")
                && !topDialogName.Contains("genericreward")
                && !topPopupName.Contains("prizebox")
                && !topPopupName.Contains("genericreward")
            )
            {
                OnBackToMapButton();
            }
        }
    }
}
