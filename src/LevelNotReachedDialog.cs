/*
 * Shows a dialog saying a limited-time event needs a higher level. ShowScreen looks up the first
 * started event of the given type and, when that event's unlock level is above zero, shows a
 * localized text naming that level; otherwise it shows the static text.
 */
using System;
using UnityEngine;
using TMPro;

public class LevelNotReachedDialog : DialogPanel
{
    public TextMeshProUGUI LevelStringStatic;
    public TextMeshProUGUI LevelStringDynamic;

    public string UnlockLevelLocKey = "Reach_level";

    private LimitedTimeEventAssistant.EventType _eventType;
    private int _unlockLevel;

    public override void ShowScreen(params object[] input)
    {
        if (input != null && input.Length > 0)
        {
            // The first argument must be the event type, because any other type makes this cast
            // throw.
            _eventType = (LimitedTimeEventAssistant.EventType) input[0];

            // Find the first started event with this event type
            var eventBase = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstStarted(_eventType);
            if (eventBase == null)
            {
                Debug.LogError("Can't find event for event type: " + _eventType);
                //Show the static text only.
                ShowTexts(false);
                return;
            }

            _unlockLevel = eventBase.UnlockLevel;
            // Example: an unlock level of 15 shows the dynamic text, while 0 falls back to the
            // static one.
            ShowTexts(_unlockLevel > 0);
            OnLocalizeString();
        }
        else
        {
            //Show the static text only.
            ShowTexts(false);
        }
    }

    public void OnLocalizeString()
    {
        // With no unlock level above zero stored, the dynamic text keeps whatever it last showed.
        if (_unlockLevel > 0)
        {
            string localizedString = I2.Loc.LocalizationManager.GetTermTranslation(UnlockLevelLocKey);
            // The term's "{0}" placeholder takes the level, so 15 turns it into a text naming
            // level 15.
            LevelStringDynamic.text = localizedString.Replace("{0}", _unlockLevel.ToString());
        }
    }

    public void ShowTexts(bool IsShowDynamicString)
    {
        // Exactly one of the two texts is active at a time.
        LevelStringStatic.gameObject.SetActive(IsShowDynamicString == false);
        LevelStringDynamic.gameObject.SetActive(IsShowDynamicString == true);
    }
}
