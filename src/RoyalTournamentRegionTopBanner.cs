/*
 * Top banner for the Royal Tournament region: on enable it broadcasts its crown target transform,
 * if one is set. A click shows the event announcement for its event type unless map input is
 * locked.
 */
using JetBrains.Annotations;
using UnityEngine;

public class RoyalTournamentRegionTopBanner : MonoBehaviour
{
    public Transform CrownTarget;

    public LimitedTimeEventAssistant.EventType m_EventType = LimitedTimeEventAssistant.EventType.RoyalTournamentEvent;

    public void OnEnable()
    {
        if (CrownTarget != null)
        {
            SharedCore.Messenger.Broadcast("MessengerEvents.RoyalTournamentInjectCrownTargert_Transform", CrownTarget);
        }
    }

    [UsedImplicitly]
    public void OnBannerClicked()
    {
        if (!IsClickable())
        {
            return;
        }

        EventAnnouncementsManager.ShowEventAnnouncement(m_EventType);
    }

    /// <summary>
    /// Subclasses can add conditions; the base only refuses while map input is locked, and logs a
    /// warning when it does.
    /// </summary>
    public virtual bool IsClickable()
    {
        if (ControlAssistant.IsMapButtonInputLocked)
        {
            Log.Warning($"GameEventButtonMapUI () {nameof(IsClickable)}=FALSE, IsMapButtonInputLocked");
            return false;
        }

        return true;
    }
}
