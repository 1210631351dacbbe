/*
 * Shows one announcement dialog per limited-time event type, one at a time, coordinated by the
 * static IsShowing flag. The coroutine overloads wait for any current announcement, start their
 * own and then yield until its completion callback fires. ShowEventAnnouncement sets IsShowing,
 * wraps the caller's callback so it also clears the flag, and dispatches by event type to the
 * matching dialog. A missing event or an unhandled type completes immediately.
 */
using System.Collections;
using ApiCommunication;
using SharedCore;
using UnityEngine;

public class EventAnnouncementsManager
{
    public static bool IsShowing { get; private set; }
    
    /// <summary>
    /// Yields once per frame, first while another announcement is showing and then until this one's
    /// callback clears the wait flag.
    /// </summary>
    public static IEnumerator ShowEventAnnouncementWhileActive(LimitedTimeEventAssistant.EventBase eventToDisplay)
    {
        // One announcement at a time: the map's opening dialogs and its flow's show the same ones.
        while (IsShowing) yield return null;
        bool wait = true;
        ShowEventAnnouncement(eventToDisplay, () =>
        {
            wait = false;
        });

        while (wait)
        {
            yield return null;
        }
    }

    public static IEnumerator ShowEventAnnouncementWhileActive(LimitedTimeEventAssistant.EventType eventType)
    {
        // One announcement at a time: the map's opening dialogs and its flow's show the same ones.
        while (IsShowing) yield return null;
        bool wait = true;
        ShowEventAnnouncement(eventType, () =>
        {
            wait = false;
        });

        while (wait)
        {
            yield return null;
        }
    }

    /// <summary>
    /// With no active event of the type, the error is logged and the callback runs directly,
    /// without IsShowing ever being set.
    /// </summary>
    public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventType eventType, System.Action onComplete = null)
    {
        LimitedTimeEventAssistant.EventBase currentEvent = LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(eventType);
        if (currentEvent == null)
        {
            Debug.LogError($" ShowEventAnnouncement missing event of type {eventType}" +
                           $"Can't show announcement");
            onComplete?.Invoke();
            return;
        }

        ShowEventAnnouncement(currentEvent, onComplete);
    }

    /// <summary>
    /// IsShowing is set before the null check so the wrapped callback clears it on every path. Each
    /// dialog must invoke its callback, otherwise IsShowing stays true and every waiting coroutine
    /// stalls.
    /// </summary>
    public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventBase currentEvent, System.Action onCompleteBase)
    {
        IsShowing = true;
        System.Action onComplete = () =>
        {
            if (onCompleteBase != null)
            {
                onCompleteBase();
            }
            IsShowing = false;
        };

        

        if (currentEvent == null)
        {
            Debug.LogError(" currentEvent == null. Can't show announcement");
            onComplete?.Invoke();
            return;
        }

        switch (currentEvent.GetEventType())
        {
            case LimitedTimeEventAssistant.EventType.StarChallenge:
                StarChallengeDialog.Show(currentEvent as ChallengeEvent, onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.TreasureHunt:
                TreasureHuntDialog.Show(currentEvent as ChallengeEvent, onComplete);
                break;
            // The charm bracelet dialog receives only the callback, not the event.
            case LimitedTimeEventAssistant.EventType.CharmBracelet:
                CharmBraceletChallengeDialog.Show(onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.LevelUpChallenge:
                LevelUpChallengeDialog.Show(currentEvent as ChallengeEvent, onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.KingsChallenge:
                ShowKingsChallengeAnnouncement(currentEvent, onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.CloudyClimb:
                ShowCloudyClimbAnnouncement(currentEvent, onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.SkinnableLimitedTimeLevelEvent:
                SLTLEAnnouncementDialog.ShowEventAnnouncement(onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb:
                SCCAnnouncementDialog.ShowEventAnnouncement(onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.RoyalTournamentEvent:
                RoyalTournamentEventPopup.ShowEventAnnouncement(onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.StarTournamentEvent:
                StarTournamentEventPopup.ShowEventAnnouncement(onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent:
                MagicMatchTournamentEventPopup.ShowEventAnnouncement(onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.BadgeCollectionTournament:
                BadgeCollectionTournamentEventPopup.ShowEventAnnouncement(onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.SunshineStreak:
                SunshineStreakDialog.Show(currentEvent as ChallengeEvent, onComplete);
                break;
            case LimitedTimeEventAssistant.EventType.TravelingTrader:
                TravelingTraderEvent.ShowEventAnnouncement(onComplete);
                break;
            // Types with no dialog complete at once, which also clears IsShowing.
            default:
                onComplete?.Invoke();
                break;
        }
    }

    /// <summary>
    /// A completed event shows the generic completed dialog by name; otherwise the announcement
    /// dialog is shown. currentEvent must be non-null here.
    /// </summary>
    public static void ShowKingsChallengeAnnouncement(LimitedTimeEventAssistant.EventBase currentEvent, System.Action onComplete)
    {
        if (currentEvent.IsEventCompleted())
        {
            UIAssistant.Instance.ShowDialog("LTLECompletedDialog", onComplete);
        }
        else
        {
            KingsChallengeAnnouncementDialog.ShowEventAnnouncement(currentEvent, onComplete);
        }
    }

    /// <summary>
    /// Same split as the kings challenge announcement, using the cloudy climb dialogs.
    /// </summary>
    public static void ShowCloudyClimbAnnouncement(LimitedTimeEventAssistant.EventBase currentEvent, System.Action onComplete)
    {
        if (currentEvent.IsEventCompleted())
        {
            UIAssistant.Instance.ShowDialog("CloudyClimbCompletedDialog", onComplete);
        }
        else
        {
            CloudyClimbAnnouncementDialog.ShowEventAnnouncement(currentEvent, onComplete);
        }
    }
}
