/*
 * A DialogButton whose trigger, for a click or the back key alike, invokes the button's onClick
 * instead of closing the page, and only when UIAssistant.CanClick allows it. A refused back press
 * does nothing, unlike in the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Dialog button doTriggerClick() that will allow EventMap to open while dialog is open.
/// </summary>
public class DialogButtonEventMap : DialogButton
{
    public override void doTriggerClick(bool droidBackBut = false)
    {
        float backOutDelay = 1.5f;
        if (androidBackCooldown > 0f)
        {
            backOutDelay = androidBackCooldown;
        }

        bool canClickTest = UIAssistant.CanClick(DialogName, InteractionType);

        if (canClickTest)
        {
            UIAssistant.Click(DialogName, InteractionType);

            button.onClick.Invoke();

            // Raises the shared back cooldown after the click, as the base class does.
            if (backOutDelay > ControlAssistant.BackTimeOut)
            {
                ControlAssistant.BackTimeOut = backOutDelay;
            }
        }
    }
}
