/*
 * A DialogButton whose trigger, back key included, invokes the button's own onClick instead of
 * closing the page, and only when CanClick allows it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogButtonSelfClick : DialogButton 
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

            // With no button, nothing happens and the cooldown is left as it is.
            if (button != null)
            {
                button.onClick.Invoke();

                if (backOutDelay > ControlAssistant.BackTimeOut)
                {
                    ControlAssistant.BackTimeOut = backOutDelay;
                }
            }
        }
    }
}
