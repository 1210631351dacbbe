/*
 * Dialog that hides itself by its registered name, whichever of its two buttons is pressed.
 */
using System.Collections;
using I2.Loc;
using SharedCore;
using UnityEngine;

public class StayTunedDialog : DialogPanel
{
    public void OnCloseButtonClick()
    {
        UIAssistant.Instance.HideDialog("StayTunedDialog");
    }

    public void OnLetsGoButtonClick()
    {
        // Reuses the close handler, so the main button only hides the dialog.
        OnCloseButtonClick();
    }

    IEnumerator DoOnLetsGoButtonClickRoutine()
    {
        Debug.LogError("Obsolete Method call");
        yield break;
    }
}
