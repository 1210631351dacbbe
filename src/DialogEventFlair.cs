/*
 * On enable, scans the active limited-time events for the first one that is unlocked, is not a
 * completed challenge, applies to the main level and has its type in one of the two association
 * lists. If it is in the icon list, that type's sprite is loaded from Resources into every flair
 * image. All addendum objects are then shown or hidden depending on whether a match was found. An
 * empty FlairAddendum exits at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogEventFlair : MonoBehaviour
{
    public GameObject[] FlairAddendum;

    public UnityEngine.UI.Image[] FlairImages;
    public TextMeshProUGUI FlairText;

    /// <summary>
    /// Pairs an event type with a string: a Resources sprite path in EventFlairIcons and a term in
    /// EventLocalizationTerms.
    /// </summary>
    [System.Serializable]
    public class EventTypeStringAssociation
    {
        public LimitedTimeEventAssistant.EventType EventType;
        public string String;
    }

    public EventTypeStringAssociation[] EventFlairIcons = new EventTypeStringAssociation[0];
    public EventTypeStringAssociation[] EventLocalizationTerms = new EventTypeStringAssociation[0];

    private void OnEnable()
    {
        if (FlairAddendum.Length <= 0)
        {
            return;
        }

        bool hasSpecialActiveEvent = false;
        var events = MonoService<LimitedTimeEventAssistant>.Instance.GetCurrentActiveEvents();
        foreach (var evt in events)
        {
            if (evt != null)
            {
                // Completed challenge events are skipped.
                var challengeEvent = evt as ChallengeEvent;
                if (challengeEvent != null && challengeEvent.IsEventCompleted())
                {
                    continue;
                }
            }
            // Locked events are logged and skipped.
            if (MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(evt) == false)
            {
                UnityEngine.Debug.Log("[DialogEventFlair] Skipping flair for locked event type: " + evt.GetType() + " Id: " + evt.Id);
                continue;
            }
            if (evt != null && evt.AppliesToLevel(LevelProfile.Main))
            {
                LimitedTimeEventAssistant.EventType type = evt.GetEventType();
                if (EventLocalizationTerms != null && FlairText)
                {
                    for (int i = 0; i < EventLocalizationTerms.Length; i++)
                    {
                        FlairText.text = "NEEDS LOCALIZATION!!";
                        // A type found only in the term list still counts as a match and shows the
                        // addendum objects without changing the sprite.
                        if (EventLocalizationTerms[i].EventType == type)
                        {
                            hasSpecialActiveEvent = true;
                            break;
                        }
                    }
                }
                if (EventFlairIcons != null)
                {
                    for (int i = 0; i < EventFlairIcons.Length; i++)
                    {
                        if (EventFlairIcons[i].EventType == type)
                        {
                            hasSpecialActiveEvent = true;
                            Sprite newFlair = Resources.Load<Sprite>(EventFlairIcons[i].String);
                            // A missing resource leaves the current sprites in place but still
                            // counts as a match.
                            if (newFlair)
                            {
                                for (int j = 0; j < FlairImages.Length; j++)
                                {
                                    FlairImages[j].sprite = newFlair;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // Stops at the first matching event, so the order of the active event list decides
            // which flair is shown.
            if (hasSpecialActiveEvent)
            {
                break;
            }
        }

        for (int i = 0; i < FlairAddendum.Length; i++)
        {
            if (FlairAddendum[i] != null)
            {
                FlairAddendum[i].SetActive(hasSpecialActiveEvent);
            }
        }
    }
}
