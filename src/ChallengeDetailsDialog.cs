/*
 * Dialog whose Go button runs a one-shot static callback and then closes itself. Its name can be
 * overridden for an event. Both static values are cleared whenever an instance is disabled.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using SharedCore;
using Object = UnityEngine.Object;

public class ChallengeDetailsDialog : DialogPanel
{
    public static Action OnGoButtonClicked;
    [SerializeField] DialogButton GoButton;

    public static string EventOverrideDialogName;
    private const string defaultDialogName = "ChallengeDetailsDialog";

    public static string DetailsDialogName
    {
        get
        {
	        // A null or empty override falls back to ChallengeDetailsDialog.
	        return string.IsNullOrEmpty(EventOverrideDialogName) ? defaultDialogName : EventOverrideDialogName;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing here stops a callback or override name from carrying over to the next time the
        // dialog opens.
        OnGoButtonClicked = null;
		EventOverrideDialogName = string.Empty;
    }

    public const string CheckForEventOverrideDialogMsg = "CheckForEventOverrideDialogMsg";

    [UsedImplicitly]
    public void OnGoButtonClick()
    {
        if (OnGoButtonClicked != null)
        {
            OnGoButtonClicked();
            // Cleared after running, so a repeated click does not invoke the callback again.
            OnGoButtonClicked = null;

        }

        if (GoButton != null)
        {
            GoButton.CloseDialog();
        }
    }

    /// <summary>
    /// Broadcasts the override check; the override name is cleared again only in OnDisable.
    /// </summary>
    public static void CheckForEventOverrideDialog()
    {
        Messenger.Broadcast(CheckForEventOverrideDialogMsg);
    }
}
