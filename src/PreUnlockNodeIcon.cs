/*
 * Switches a map node icon between its locked and unlocked objects. It compares the current level
 * with the unlock level of the first started event of EventType. The locked label shows a
 * localized term with {0} replaced by that level. The Localize component calls
 * OnLocalizeLockedText on each localization, so the number is put back in.
 */
using SharedCore;
using UnityEngine;

public class PreUnlockNodeIcon : MonoBehaviour
{
    public LimitedTimeEventAssistant.EventType EventType;
    public GameObject LockedObject;
    public GameObject UnlockedObject;
    public TMPro.TextMeshProUGUI LockedLabel;
    public string LockedLocKey = "Level_Number";
    private string _cachedLocText;

    [SerializeField] private I2.Loc.Localize _localizeText;

    private void Awake()
    {
        // Without an assigned component, it falls back to the first one under LockedLabel,
        // inactive ones included, and logs a warning.
        if (_localizeText == null)
        {
            _localizeText = LockedLabel.GetComponentInChildren<I2.Loc.Localize>(true);
            Log.Warning("Please assign localizeText component for nodeIcon: " + name);
        }

        if (_localizeText)
        {
            I2.Loc.EventCallback callback = new I2.Loc.EventCallback()
            {
                Target = this,
                MethodName = nameof(OnLocalizeLockedText)
            };
            _localizeText.LocalizeCallBack = callback;
        }
    }

    private void OnEnable()
    {
        LimitedTimeEventAssistant.EventBase eventBase =
            LimitedTimeEventAssistant.Instance.GetFirstStarted(EventType);

        // With no started event of this type, neither object is toggled.
        if (eventBase == null)
        {
            Debug.LogError("Can't find event for eventType: " + EventType);
            return;
        }

        int currentLevel = ApiManager.Instance.CurrentLevel;
        bool eventUnlocked = currentLevel >= eventBase.UnlockLevel;

        if (LockedObject)
        {
            LockedObject.SetActive(!eventUnlocked);
            OnLocalizeLockedText();
        }

        if (UnlockedObject)
        {
            UnlockedObject.SetActive(eventUnlocked);
        }
    }

    public void OnLocalizeLockedText()
    {
        LimitedTimeEventAssistant.EventBase eventBase =
            LimitedTimeEventAssistant.Instance.GetFirstStarted(EventType);

        if (eventBase != null)
        {
            // Example: a translation reading "Level {0}" with unlock level 12 becomes "Level 12".
            _cachedLocText = I2.Loc.LocalizationManager.GetTermTranslation(LockedLocKey)
                .Replace("{0}", eventBase.UnlockLevel.ToString());
            LockedLabel.text = _cachedLocText;
        }
    }
}
