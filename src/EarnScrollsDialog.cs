/*
 * Dialog with two buttons: one hides the dialog by its registered name, the other plays a click
 * and broadcasts the request for the earn-more-scrolls flow.
 */
using I2.Loc;
using SharedCore;
using UnityEngine;

public class EarnScrollsDialog : DialogPanel
{
    public void OnCloseButtonClick()
    {
        UIAssistant.Instance.HideDialog("EarnScrollsDialog");
    }

    public void OnLetsGoButtonClick()
    {
        AudioAssistant.Shot("UIButton", 1f, 30);
        Messenger.Broadcast(MessengerEvents.TalesManager.RequestEarnMoreScrollsTaleMapFlow);
    }
}
