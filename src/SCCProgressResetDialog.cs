/*
 * Reset-progress popup that keeps the close callback handed to ShowScreen and runs it after hiding
 * itself.
 */
using System;
using UnityEngine;
using I2.Loc;
using TMPro;

public class SCCProgressResetDialog : SkinnableDialogParams
{

    public const string DialogName = "SCCresetProgressPopup";
    private Action _onClosed;

    public void CloseDialog()
    {
        UIAssistant.Instance.HideDialog(DialogName, false, true);
        if (_onClosed != null)
        {
            _onClosed.Invoke();
            // Cleared after the call, so a second CloseDialog hides the popup again without
            // re-running the callback.
            _onClosed = null;
        }
    }

    public override void ShowScreen(params object[] input)
    {
        if (input.Length > 0)
        {
            _onClosed = input[0] as Action;
        }

    }
}
